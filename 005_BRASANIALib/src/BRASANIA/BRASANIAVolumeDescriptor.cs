/*
 * Opens an image, finds its volume descriptor and reads the root directory location that Scan and
 * Extract depend on. The identifier is looked for at sector 0x20 under three candidate base
 * offsets taken from BRASANIAType. The first match fixes xType and RootOffset, which every later
 * seek adds in. When no offset matches, isXbox is false and the location fields stay zero. The
 * reader is closed before the constructor returns.
 */
using System;
using System.Text;
using BRASANIALib.IO;
using System.IO;

namespace BRASANIALib.BRASANIA
{
    public class BRASANIAVolumeDescriptor
    {
        private const string IDENTIFIER = "MICROSOFT*XBOX*MEDIA";
        /// <summary>
        /// Sector that holds the descriptor; multiplied by SECTOR_SIZE it gives byte 0x10000.
        /// </summary>
        private const UInt16 MEDIA_OFFSET = 0x20;
        private const UInt16 SECTOR_SIZE = 0x800;

        public byte[] Identifier;
        public UInt32 RootDirSector;
        public UInt32 RootDirSize;
        public byte[] ImageCreationTime;

        public UInt32 SectorSize;
        /// <summary>
        /// Byte offset of the volume's start within the image, equal to the matched BRASANIAType
        /// value.
        /// </summary>
        public UInt32 RootOffset;

        public UInt64 VolumeSize;
        public UInt32 VolumeSectors;

        public BRASANIAType xType;
        public string MediaID;

        public string Path;
        
        public BRASANIAInputType InputType;
        private BRASANIAReader _Reader;

        public bool isXbox;

        public BRASANIAVolumeDescriptor(string Path, BRASANIAInputType InputType)
        {
            switch (InputType)
            {
                case BRASANIAInputType.Local:

                    _Reader = new BRASANIABinaryReader(File.OpenRead(Path), Endian.Little);

                    break;
            }
            
            // Stays Unknown until a probe matches; RootOffset is set only after a match.
            xType = BRASANIAType.Unknown;
            SectorSize = SECTOR_SIZE;
            
            this.Path = Path;
            MediaID = "XBOX";

            this.InputType = InputType;

            isXbox = true;

            try
            {
                _Reader.Seek(MEDIA_OFFSET * SectorSize, SeekOrigin.Begin);
                if (Encoding.UTF8.GetString(_Reader.ReadBytes(IDENTIFIER.Length)) == IDENTIFIER)
                    xType = BRASANIAType.BRASANIA;
                else
                {
                    // Each probe adds one candidate base offset to 0x10000 and compares the bytes
                    // found there, read as UTF-8 text, with the identifier.
                    _Reader.Seek((MEDIA_OFFSET * SectorSize) + (UInt32)BRASANIAType.BRASANIA2, SeekOrigin.Begin);
                    if (Encoding.UTF8.GetString(_Reader.ReadBytes(IDENTIFIER.Length)) == IDENTIFIER)
                        xType = BRASANIAType.BRASANIA2;
                    else
                    {
                        _Reader.Seek((MEDIA_OFFSET * SectorSize) + (UInt32)BRASANIAType.BRASANIA3, SeekOrigin.Begin);
                        if (Encoding.UTF8.GetString(_Reader.ReadBytes(IDENTIFIER.Length)) == IDENTIFIER)
                            xType = BRASANIAType.BRASANIA3;
                    }
                }

                if (xType != BRASANIAType.Unknown)
                {
                    // The enum value doubles as the offset; e.g. BRASANIA2 puts the descriptor at
                    // 0x0FD90000 + 0x10000 = 0x0FDA0000.
                    RootOffset = (UInt32)xType;

                    _Reader.Seek(MEDIA_OFFSET * SectorSize + RootOffset, SeekOrigin.Begin);

                    // Layout: identifier bytes, then a 4-byte root directory sector, a 4-byte root
                    // directory size and 8 bytes of creation time.
                    Identifier = _Reader.ReadBytes(IDENTIFIER.Length);
                    RootDirSector = _Reader.ReadUInt32();
                    RootDirSize = _Reader.ReadUInt32();
                    ImageCreationTime = _Reader.ReadBytes(0x08);

                    // Compute Volume Size
                    VolumeSize = (UInt64)_Reader.Length - RootOffset;
                    // Counts whole sectors from RootOffset to the end of the file; a partial
                    // trailing sector is dropped.
                    VolumeSectors = (UInt32)(VolumeSize / SectorSize);
                }
                else
                    isXbox = false;
            }
            finally
            {
                // Runs even when a read throws, so the file is never left open.
                _Reader.Close();
            }
        }
    }
}
