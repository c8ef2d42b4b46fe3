/*
 * Wraps a BinaryReader to implement BRASANIAReader with a selectable byte order. Every multi-byte
 * integer read goes through ReadBytes, which reverses the bytes in Big order, and BitConverter
 * then decodes them. Seek, Length and Position pass straight through to the underlying stream.
 */
using System;
using System.IO;

namespace BRASANIALib.IO
{
    internal class BRASANIABinaryReader : BRASANIAReader
    {
        private Endian mEndian;
        private BinaryReader mReader;

        /// <summary>
        /// Byte counts of 16-, 32- and 64-bit values.
        /// </summary>
        private const ushort WORD = 2;
        private const ushort DWORD = 4;
        private const ushort QWORD = 8;

        public BRASANIABinaryReader(Stream streamInput, Endian endian = Endian.Little)
        {
            mReader = new BinaryReader(streamInput);
            mEndian = endian;
        }

        public override int Read(byte[] buffer, int index, int count)
        {
            int data = mReader.Read(buffer, index, count);
            // Reverses only the bytes actually read, which may be fewer than count near the end of
            // the stream.
            if(mEndian == Endian.Big)
                Array.Reverse(buffer, index, data);
            return data;
        }
        public override byte ReadByte()
        {
            return mReader.ReadByte();
        }
        public override byte[] ReadBytes(int count)
        {
            byte[] arrByte = mReader.ReadBytes(count);
            // In Big order the whole returned array is reversed, which turns an integer's bytes
            // around before BitConverter decodes them.
            if (mEndian == Endian.Big)
                Array.Reverse(arrByte);
            return arrByte;
        }
        public override Int16 ReadInt16()
        {
            // Goes through ReadBytes so the byte order applies; a short read at the end of the
            // stream makes BitConverter throw.
            return BitConverter.ToInt16(ReadBytes(WORD), 0);
        }
        public override Int32 ReadInt32()
        {
            return BitConverter.ToInt32(ReadBytes(DWORD), 0);
        }
        public override Int64 ReadInt64()
        {
            return BitConverter.ToInt64(ReadBytes(QWORD), 0);
        }
        public override UInt16 ReadUInt16()
        {
            return BitConverter.ToUInt16(ReadBytes(WORD), 0);
        }
        public override UInt32 ReadUInt32()
        {
            return BitConverter.ToUInt32(ReadBytes(DWORD), 0);
        }
        public override UInt64 ReadUInt64()
        {
            return BitConverter.ToUInt64(ReadBytes(QWORD), 0);
        }

        /// <summary>
        /// Closing the BinaryReader also closes the stream it wraps.
        /// </summary>
        public override void Close()
        {
            mReader.Close();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return mReader.BaseStream.Seek(offset, origin);
        }
        public override long Length
        {
            get { return mReader.BaseStream.Length; }
        }
        public override long Position
        {
            get { return mReader.BaseStream.Position; }
        }
        /// <summary>
        /// Changing the order affects only reads made afterwards.
        /// </summary>
        public override Endian endian
        {
            get { return mEndian; }
            set { mEndian = value; }
        }
    }
}
