/*
 * Declares the byte-order choice and the abstract read, seek and position interface used by
 * scanning, descriptor parsing and extraction, so they need only a seekable source.
 */
using System;

namespace BRASANIALib.IO
{
    /// <summary>
    /// Byte order applied to multi-byte reads and writes.
    /// </summary>
    public enum Endian : ushort
    {
        Big,
        Little
    }

    /// <summary>
    /// Seek and Position must agree, because Scan saves Position and seeks back to it after each
    /// recursive walk.
    /// </summary>
    public abstract class BRASANIAReader
    {
        public abstract int Read(byte[] buffer, int index, int count);
        public abstract byte ReadByte();
        public abstract byte[] ReadBytes(int count);
        public abstract Int16 ReadInt16();
        public abstract Int32 ReadInt32();
        public abstract Int64 ReadInt64();
        public abstract UInt16 ReadUInt16();
        public abstract UInt32 ReadUInt32();
        public abstract UInt64 ReadUInt64();

        public abstract void Close();
        public abstract Int64 Seek(Int64 offset, System.IO.SeekOrigin origin);
        public abstract Endian endian { get; set; }
        public abstract Int64 Length { get; }
        public abstract Int64 Position { get; }
    }
}
