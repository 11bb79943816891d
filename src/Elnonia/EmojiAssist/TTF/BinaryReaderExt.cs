/*
 * Extension methods that move a BinaryReader's stream position and read big-endian font integers,
 * reversing the bytes before BitConverter decodes them.
 */
using System.IO;
using System;


namespace Elnonia.EmojiAssist.TTF
{
    public static class BinaryReaderExt
    {
        /// <summary>
        /// Sets an absolute stream position, so callers add table start offsets themselves.
        /// </summary>
        public static void Seek(this BinaryReader self, UInt32 position)
        {
            var baseStream = self.BaseStream;
            baseStream.Position = position;
        }

        /// <summary>
        /// Casts the 64-bit stream position to int, so positions must stay within int range.
        /// </summary>
        public static int GetPosition(this BinaryReader self)
        {
            return (int)self.BaseStream.Position;
        }

        /// <summary>
        /// Advances by reading and discarding up to nbytes; near the end of the stream it stops
        /// early without an error.
        /// </summary>
        public static void Skip(this BinaryReader self, int nbytes)
        {
            byte[] t = self.ReadBytes(nbytes);
        }

        /// <summary>
        /// The reversal is unconditional, which matches big-endian file order only on little-endian
        /// hosts; e.g. file bytes 00 01 become 01 00 and decode to 1. If fewer bytes remain than
        /// needed, BitConverter throws.
        /// </summary>
        public static Int16 ReadInt16BE(this BinaryReader self)
        {
            byte[] bytes = self.ReadBytes(2);//reversed...
            Array.Reverse(bytes);
            return BitConverter.ToInt16(bytes, 0);
        }

        public static UInt16 ReadUInt16BE(this BinaryReader self)
        {
            byte[] bytes = self.ReadBytes(2);//reversed...
            Array.Reverse(bytes);
            return BitConverter.ToUInt16(bytes, 0);
        }

        public static Int32 ReadInt32BE(this BinaryReader self)
        {
            byte[] bytes = self.ReadBytes(4);//reversed...
            Array.Reverse(bytes);
            return BitConverter.ToInt32(bytes, 0);
        }

        public static UInt32 ReadUInt32BE(this BinaryReader self)
        {
            byte[] bytes = self.ReadBytes(4);//reversed...
            Array.Reverse(bytes);
            return BitConverter.ToUInt32(bytes, 0);
        }

        /// <summary>
        /// Returns the raw 32 bits of the fixed-point value without splitting it into integer and
        /// fraction.
        /// </summary>
        public static UInt32 ReadFixedBE(this BinaryReader self)
        {
            byte[] bytes = self.ReadBytes(4);//reversed...
            Array.Reverse(bytes);
            return BitConverter.ToUInt32(bytes, 0);
        }

        /// <summary>
        /// Reads 32 bits, the same as ReadUInt32BE.
        /// </summary>
        public static UInt32 ReadULongBE(this BinaryReader self)
        {
            byte[] bytes = self.ReadBytes(4);//reversed...
            Array.Reverse(bytes);
            return BitConverter.ToUInt32(bytes, 0);
        }

        public static Int64 ReadInt64BE(this BinaryReader self)
        {
            byte[] bytes = self.ReadBytes(8);//reversed...
            Array.Reverse(bytes);
            return BitConverter.ToInt64(bytes, 0);
        }

        public static UInt64 ReadUInt64BE(this BinaryReader self)
        {
            byte[] bytes = self.ReadBytes(8);//reversed...
            Array.Reverse(bytes);
            return BitConverter.ToUInt64(bytes, 0);
        }
    }

}
