/*
 * Implements BRASANIAWriter over a BinaryWriter with a selectable byte order. Integer writes turn
 * the value into bytes with BitConverter and pass them through Write(byte[]), which reverses them
 * in Big order. Single bytes are written unchanged. Extract uses it with Little order to copy
 * entry data.
 */
using System;
using System.Linq;
using System.IO;

namespace BRASANIALib.IO
{
    class BRASANIABinaryWriter : BRASANIAWriter
    {
        private Endian mEndian;
        private BinaryWriter mWriter;

        public BRASANIABinaryWriter(Stream StreamOutput, Endian endian = Endian.Little)
        {
            mWriter = new BinaryWriter(StreamOutput);
            mEndian = endian;
        }

        public override void Write(byte[] buffer, int index, int count)
        {
            if (mEndian == Endian.Big)
            {
                // In Big order this copies just the requested slice, reversed, and writes it from
                // index 0, leaving the caller's array untouched.
                buffer = buffer.Skip(index).Take(count).Reverse().ToArray();
                index = 0;
            }

            mWriter.Write(buffer, index, count);
        }
        public override void Write(byte Value)
        {
            mWriter.Write(Value);
        }
        public override void Write(byte[] Value)
        {
            // Reverses a new copy, so the caller's array keeps its order.
            if (mEndian == Endian.Big)
                Value = Value.Reverse().ToArray();
            mWriter.Write(Value);
        }
        public override void Write(Int16 Value)
        {
            // Routed through Write(byte[]) so the byte order setting applies to every integer
            // overload.
            Write(BitConverter.GetBytes(Value));
        }
        public override void Write(Int32 Value)
        {
            Write(BitConverter.GetBytes(Value));
        }
        public override void Write(Int64 Value)
        {
            Write(BitConverter.GetBytes(Value));
        }
        public override void Write(UInt16 Value)
        {
            Write(BitConverter.GetBytes(Value));
        }
        public override void Write(UInt32 Value)
        {
            Write(BitConverter.GetBytes(Value));
        }
        public override void Write(UInt64 Value)
        {
            Write(BitConverter.GetBytes(Value));
        }
        public override void Close()
        {
            // Closing the BinaryWriter flushes it and closes the output stream.
            mWriter.Close();
        }
        public override Endian endian
        {
            get { return mEndian; }
            set { mEndian = value; }
        }
    }


}
