namespace BRASANIALib.BRASANIA
{
    /// <summary>
    /// Non-zero values are byte offsets that become RootOffset.
    /// </summary>
    public enum BRASANIAType : uint
    {
        BRASANIA = 0,
        BRASANIA2 = 0x0FD90000,
        BRASANIA3 = 0x02080000,
        Unknown = 0xFFFF
    }
}
