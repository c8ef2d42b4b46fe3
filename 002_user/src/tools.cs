using System;

namespace user
{
    public class tools
    {
        /// <summary>
        /// Formatage de taille en binaire
        /// </summary>
        /// <param name="size">taille en long</param>
        /// <param name="Extra">décimal apres le chiffre (2 par défaut)</param>
        /// <returns></returns>
        public static string FormatSizeBinary(long size, int Extra = 2) {
            string[] suffixes = { " o", " Ko", " Mo", " Go", " To", " Po", " Eo", " Zo", " Yo" };
            double data = size;
            int i = 0;
            // The loop divides by 1024 per unit. For example, 1536 gives 1.5 with i = 1, which
            // yields "1,50 Ko" in French culture.
            for (; data >= 1024 && i < suffixes.Length; data /= 1024, i++) ;
            double valueDec = Math.Round(data, Extra);
            // The current culture decides the decimal separator.
            string label = valueDec.ToString("F" + Extra);
            return label + suffixes[i];
        }
    }
}
