/*
 * One parsed directory record: data start sector, byte size, name, parent path and attributes.
 */
using System;

namespace BRASANIALib.BRASANIA
{
    public struct BRASANIAEntry
    {
        public UInt32 Sector;
        public Int64 Size;
        public string Name;
        public string Path;
        public BRASANIAAttributes Attr;
    }
}
