/*
 * Abstract output interface through which extraction writes entry data; each integer overload
 * writes its bytes in the order set by endian.
 */
using System;

namespace BRASANIALib.IO
{
    public abstract class BRASANIAWriter
    {
        public abstract void Write(byte[] buffer, int index, int count);
        public abstract void Write(byte Value);
        public abstract void Write(byte[] Value);
        public abstract void Write(Int16 Value);
        public abstract void Write(Int32 Value);
        public abstract void Write(Int64 Value);

        public abstract void Write(UInt16 Value);
        public abstract void Write(UInt32 Value);
        public abstract void Write(UInt64 Value);

        /// <summary>
        /// Must release the underlying output, because Extract's Close relies on it to finish each
        /// file.
        /// </summary>
        public abstract void Close();

        public abstract Endian endian { get; set; }

    }
}
