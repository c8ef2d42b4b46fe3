/*
 * Flag values for an entry's attribute byte; Scan tests the DirectoryA bit and the Bad value.
 */
namespace BRASANIALib.BRASANIA
{
    public enum BRASANIAAttributes : byte
    {
        Archive = 0x20,
        DirectoryA = 0x10,
        DirectoryB = 0x90,
        Hidden = 0x02,
        Normal = 0x80,
        ReadOnly = 0x01,
        System = 0x04,
        Bad = 0xFF
    }
}
