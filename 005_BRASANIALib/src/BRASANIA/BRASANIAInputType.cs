namespace BRASANIALib.BRASANIA
{
    /// <summary>
    /// Selects how the image is opened. Readers are created only for Local.
    /// </summary>
    public enum BRASANIAInputType : byte
    {
        Local = 0,
        FTP = 1,
        DVD = 2
    }
}
