namespace BRASANIALib.BRASANIA
{
    /// <summary>
    /// Prepare opens an output file only for Local.
    /// </summary>
    public enum BRASANIAOutputType : byte
    {
        Local = 0,
        FTP = 1
    }
}
