/*
 * Converts numbers between the host's byte order and a fixed big- or little-endian order, as used
 * for network data. Each public method checks BitConverter.IsLittleEndian and either returns the
 * value unchanged or passes it to a private swapByteOrder overload that reverses its bytes.
 * Reversing twice restores the value, so the same call converts host to wire order and wire back
 * to host.
 */
using System;

namespace LuaFramework {
    public class Converter {
        /// <summary>
        /// 获取大端值
        /// </summary>
        public static int GetBigEndian(int value) {
            // On a little-endian host big-endian needs a swap, so 0x12345678 comes back as
            // 0x78563412; a big-endian host already holds that order.
            if (BitConverter.IsLittleEndian) {
                return swapByteOrder(value);
            }
            return value;
        }

        /// <summary>
        /// 获取大端值
        /// </summary>
        public static UInt16 GetBigEndian(UInt16 value) {
            if (BitConverter.IsLittleEndian) {
                return swapByteOrder(value);
            }
            return value;
        }

        /// <summary>
        /// 获取大端值
        /// </summary>
        public static uint GetBigEndian(uint value) {
            if (BitConverter.IsLittleEndian) {
                return swapByteOrder(value);
            }
            return value;
        }

        /// <summary>
        /// 获取大端值
        /// </summary>
        public static long GetBigEndian(long value) {
            if (BitConverter.IsLittleEndian) {
                return swapByteOrder(value);
            }
            return value;
        }

        /// <summary>
        /// 获取大端值
        /// </summary>
        public static double GetBigEndian(double value) {
            if (BitConverter.IsLittleEndian) {
                return swapByteOrder(value);
            }
            return value;
        }

        /// <summary>
        /// 获取大端值
        /// </summary>
        public static float GetBigEndian(float value) {
            if (BitConverter.IsLittleEndian) {
                byte[] buffer = BitConverter.GetBytes(value);
                Array.Reverse(buffer, 0, buffer.Length);
                return BitConverter.ToSingle(buffer, 0);
            }
            return value;
        }

        /// <summary>
        /// 获取小端值
        /// </summary>
        public static int GetLittleEndian(int value) {
            // Mirror of the big-endian methods: no work on little-endian hosts, and a swap only on
            // big-endian ones.
            if (BitConverter.IsLittleEndian) {
                return value;
            }
            return swapByteOrder(value);
        }

        /// <summary>
        /// 获取小端值
        /// </summary>
        public static uint GetLittleEndian(uint value) {
            if (BitConverter.IsLittleEndian) {
                return value;
            }
            return swapByteOrder(value);
        }

        /// <summary>
        /// 获取小端值
        /// </summary>
        public static UInt16 GetLittleEndian(UInt16 value) {
            if (BitConverter.IsLittleEndian) {
                return value;
            }
            return swapByteOrder(value);
        }

        /// <summary>
        /// 获取小端值
        /// </summary>
        public static double GetLittleEndian(double value) {
            if (BitConverter.IsLittleEndian) {
                return value;
            }
            return swapByteOrder(value);
        }

        private static int swapByteOrder(int value) {
            // Each term moves one byte to its mirrored position and masks it. Tracing 0x12345678:
            // >>24 masked 0xFF gives 0x12, >>8 masked 0xFF00 gives 0x3400, <<8 masked 0xFF0000
            // gives 0x560000, and <<24 masked with -16777216 (0xFF000000) gives 0x78000000, which
            // ORed together make 0x78563412. The masks on the right shifts matter for negative
            // values, because an arithmetic shift fills with sign bits.
            int b1 = (255 & (value >> 0x18)) |
                    ((65280 & (value >> 8)) |
                    ((16711680 & (value << 8)) |
                    (-16777216 & (value << 0x18))));
            return b1;
        }

        private static long swapByteOrder(long value) {
            // Working on ulong makes the right shifts logical, so no sign bits leak in. The eight
            // masks each keep one byte lane after a shift of 56, 40, 24 or 8 bits.
            ulong b = (ulong)value;
            ulong c = (((((((255UL & (b >> 0x38)) | (65280UL & (b >> 40))) |
                          (16711680UL & (b >> 0x18))) |
                          (4278190080UL & (b >> 8))) | (1095216660480UL & (b << 8))) |
                          (280375465082880UL & (b << 0x18))) | (71776119061217280UL & (b << 40))) |
                          (18374686479671623680UL & (b << 0x38));
            return (long)c;
        }

        private static ushort swapByteOrder(ushort value) {
            // The ushort is promoted to int for the shifts. For example, 0x1234 gives 0x12 from
            // >>8 and 0x3400 from <<8 masked with 0xFF00, so the cast result is 0x3412.
            return (ushort)(255 & (value >> 8) | (65280 & (value << 8)));
        }

        private static uint swapByteOrder(uint value) {
            uint b1 = (255U & (value >> 0x18)) |
                    ((65280U & (value >> 8)) |
                    ((16711680U & (value << 8)) |
                    (4278190080U & (value << 0x18))));
            return b1;
        }

        private static double swapByteOrder(double value) {
            // A double cannot be bit-shifted, so its eight bytes from GetBytes, which come in host
            // order, are reversed and read back.
            byte[] buffer = BitConverter.GetBytes(value);
            Array.Reverse(buffer, 0, buffer.Length);
            return BitConverter.ToDouble(buffer, 0);
        }
    }
}
