/*
 * Lists the entries of a directory tree stored in the image. Each directory holds a binary tree of
 * variable-length records. Parse reads a record's left and right child links and walks the left
 * subtree first. It then records the entry, descends into it if it is a subdirectory and recursion
 * is on, and finally walks the right subtree, giving an in-order walk. Results go to
 * ListFilesEntry and ListFoldersEntry, which each Scan call replaces; the reader is opened for the
 * call and closed in finally.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BRASANIALib.IO;
using System.IO;

namespace BRASANIALib.BRASANIA
{
    public class BRASANIAScan
    {
        private BRASANIAVolumeDescriptor _VolDesc;
        private BRASANIAReader _Reader;

        /// <summary>
        /// Entries whose attributes lack the DirectoryA bit, in walk order.
        /// </summary>
        public List<BRASANIAEntry> ListFilesEntry;
        public List<BRASANIAEntry> ListFoldersEntry;

        private bool _Recursive;

        public BRASANIAScan(BRASANIAVolumeDescriptor VolDesc)
        {
            _VolDesc = VolDesc;
        }

        public void Scan(bool Recursive = true)
        {
            ListFilesEntry = new List<BRASANIAEntry>();
            ListFoldersEntry = new List<BRASANIAEntry>();

            _Recursive = Recursive;

            switch(_VolDesc.InputType){
                case BRASANIAInputType.Local:

                    _Reader = new BRASANIABinaryReader(File.OpenRead(_VolDesc.Path), Endian.Little);
                    
                    break;
            }

            try
            {
                // Starts at the root directory's sector with the path '/', which becomes the Path
                // of each top-level entry.
                Parse(_VolDesc.RootDirSector, 0, "/");
            }
            finally
            {
                _Reader.Close();
            }
        }
        /// <summary>
        /// Lists the contents of a folder entry returned by an earlier scan, opening the image file
        /// directly whatever the InputType.
        /// </summary>
        public void Scan(BRASANIAEntry entry, bool Recursive = true)
        {
            ListFilesEntry = new List<BRASANIAEntry>();
            ListFoldersEntry = new List<BRASANIAEntry>();

            _Recursive = Recursive;

            _Reader = new BRASANIABinaryReader(File.OpenRead(_VolDesc.Path), Endian.Little);
            
            try
            {
                Parse(entry.Sector, 0, entry.Path + entry.Name + "/");
            }
            finally
            {
                _Reader.Close();
            }
        }

        private void Parse(long Sector, long Offset, string Path)
        {
            long tmpPosition = 0;

            // Offset is a byte position inside the directory's data; child links are stored in
            // 4-byte units, so a Left value of 3 points 12 bytes in.
            _Reader.Seek(((Sector * _VolDesc.SectorSize) + _VolDesc.RootOffset + Offset), SeekOrigin.Begin);

            UInt16 Left = _Reader.ReadUInt16();
            UInt16 Right = _Reader.ReadUInt16();

            // The position is saved and restored around each recursive call, because the child
            // seeks the shared reader elsewhere.
            if (Left != 0)
            {
                tmpPosition = _Reader.Position;
                Parse(Sector, (Left * 4), Path);
                _Reader.Seek(tmpPosition, SeekOrigin.Begin);
            }

            BRASANIAEntry tmpEntry = new BRASANIAEntry();

            // Record layout after the two links: 4-byte sector, 4-byte size, one attribute byte,
            // one name-length byte, then that many UTF-8 name bytes.
            tmpEntry.Sector = _Reader.ReadUInt32();
            tmpEntry.Size = _Reader.ReadUInt32();
            tmpEntry.Attr = (BRASANIAAttributes)_Reader.ReadByte();

            byte sizeFilename = _Reader.ReadByte();

            tmpEntry.Name = Encoding.UTF8.GetString(_Reader.ReadBytes(sizeFilename));
            tmpEntry.Path = Path;

            // A record whose attribute and name length are both 0xFF counts as an empty slot:
            // nothing is recorded and its right link is not followed.
            if (tmpEntry.Attr == BRASANIAAttributes.Bad && sizeFilename == 0xFF)
                return;

            // Only the DirectoryA bit decides folder versus file; DirectoryB (0x90) also contains
            // that bit.
            if ((tmpEntry.Attr & BRASANIAAttributes.DirectoryA) == BRASANIAAttributes.DirectoryA)
            {
                ListFoldersEntry.Add(tmpEntry);
                if (_Recursive)
                {
                    tmpPosition = _Reader.Position;
                    // The child's path is the parent's path plus its name and '/'.
                    Parse(tmpEntry.Sector, 0, Path + tmpEntry.Name + "/");
                    _Reader.Seek(tmpPosition, SeekOrigin.Begin);
                }
            }
            else
                ListFilesEntry.Add(tmpEntry);

            if (Right != 0)
            {
                tmpPosition = _Reader.Position;
                Parse(Sector, (Right * 4), Path);
                _Reader.Seek(tmpPosition, SeekOrigin.Begin);
            }
        }
    }
}
