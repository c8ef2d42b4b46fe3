/*
 * Copies one entry at a time out of the image into a local file, in chunks. The constructor opens
 * the image. Prepare must then be called for each entry to reset the counters, create the output
 * file and seek the reader to the entry's data. Extract is called repeatedly, each call copying up
 * to BUFFER bytes, until it returns false. Close releases the per-entry writer and CloseReader
 * releases the image, while the public counters let a caller report progress between calls.
 */
using BRASANIALib.IO;
using System.IO;

namespace BRASANIALib.BRASANIA
{
    public class BRASANIAExtract
    {
        /// <summary>
        /// 1,310,720 bytes: the chunk size for each Extract call and also the buffer size of the
        /// output file stream.
        /// </summary>
        private const int BUFFER = 1024 * 1024 + 256 * 1024;

        private BRASANIAVolumeDescriptor _VolDesc;
        private BRASANIAOutputType _outType;
        private BRASANIAWriter _Writer;
        private BRASANIAReader _Reader;

        /// <summary>
        /// Bytes of the current entry copied so far; Prepare resets it to zero.
        /// </summary>
        public long bytesWrote { get; set; }
        public long entrySize { get; set; }
        public string entryName { get; set; }
        /// <summary>
        /// Size of the last chunk copied, so a caller can report progress after each call.
        /// </summary>
        public int bufferCurrent { get; set; }

        public BRASANIAExtract(BRASANIAVolumeDescriptor VolDesc, BRASANIAOutputType outType)
        {
            _VolDesc = VolDesc;
            _outType = outType;

            switch (VolDesc.InputType)
            {
                case BRASANIAInputType.Local:

                    // Only Local input opens a reader here; for other input types _Reader stays
                    // null.
                    _Reader = new BRASANIABinaryReader(File.OpenRead(_VolDesc.Path), Endian.Little);

                    break;
            }
        }

        public bool Extract()
        {
            // Copies a full chunk while at least BUFFER bytes remain, otherwise just the
            // remainder; e.g. a 3,000,000-byte entry is copied as 1,310,720, then 1,310,720, then
            // 378,560 bytes.
            if (entrySize - bytesWrote >= BUFFER)
            {
                _Writer.Write(_Reader.ReadBytes(BUFFER));
                bytesWrote += BUFFER;
                bufferCurrent = BUFFER;
            }
            else
            {
                int lastBuffer = (int)(entrySize - bytesWrote);
                _Writer.Write(_Reader.ReadBytes(lastBuffer));
                bytesWrote += lastBuffer;
                bufferCurrent = lastBuffer;
            }

            // Returns true while bytes remain, so the caller keeps looping; the reader position
            // carries over from call to call, so each chunk follows the last without a seek.
            if (bytesWrote >= entrySize)
                return false;
            else
                return true;
        }
        public void Prepare(BRASANIAEntry entry, string outDir)
        {
            entrySize = entry.Size;
            entryName = entry.Name;
            bytesWrote = 0;

            switch (_outType)
            {
                case BRASANIAOutputType.Local:
                    // Entry paths from Scan start and end with '/', so plain concatenation gives
                    // outDir/dir/name.
                    string dirPath = outDir + entry.Path;
                    string filePath = outDir + entry.Path + entry.Name;
                    string root = System.IO.Path.GetFullPath(outDir + "/");
                    // Both paths are resolved and must start with the resolved output root, so
                    // names containing '..' cannot place files outside outDir; the separator
                    // appended to the directory lets the root directory itself pass the prefix
                    // test.
                    if (!IsInside(root, System.IO.Path.GetFullPath(dirPath) + System.IO.Path.DirectorySeparatorChar) ||
                        !IsInside(root, System.IO.Path.GetFullPath(filePath)))
                        throw new IOException("Entry path lies outside the output directory: " + entry.Path + entry.Name);
                    // Errors here are swallowed; if the directory is still missing, File.Create
                    // below fails instead.
                    try
                    {
                        Directory.CreateDirectory(dirPath);
                    }
                    catch { }
                    _Writer = new BRASANIABinaryWriter(File.Create(filePath, BUFFER, FileOptions.SequentialScan), Endian.Little);
                    break;

            }


            // Entry data starts at sector × SectorSize past RootOffset; e.g. sector 100 with
            // 0x800-byte sectors and a RootOffset of 0 seeks to byte 204,800. The cast to long
            // keeps the product from wrapping in 32 bits.
            _Reader.Seek(((long)entry.Sector * _VolDesc.SectorSize + _VolDesc.RootOffset), SeekOrigin.Begin);
        }
        /// <summary>
        /// Case-insensitive prefix test; a separator is appended to root first so that a sibling
        /// such as '/out2' does not match '/out'.
        /// </summary>
        private static bool IsInside(string root, string fullPath)
        {
            if (root.Length == 0 || (root[root.Length - 1] != System.IO.Path.DirectorySeparatorChar && root[root.Length - 1] != System.IO.Path.AltDirectorySeparatorChar))
                root += System.IO.Path.DirectorySeparatorChar;
            return fullPath.StartsWith(root, System.StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Any error is ignored, including the case where no writer was ever created.
        /// </summary>
        public void Close()
        {
            try
            {
                _Writer.Close();
            }
            catch { }
        }
        public void CloseReader()
        {
            try
            {
                _Reader.Close();
            }
            catch { }
        }
    }
}
