/*
 * Turns raw device bytes, laid out as 16-bit registers, into .NET numbers and text. Every numeric
 * getter takes these steps in order. It copies 2, 4 or 8 bytes from source at start.
 * GetBytesFromByteArray rearranges them from the given DataFormat into big-endian ABCD order.
 * ToMachineOrder then reverses them on a little-endian machine, so BitConverter reads them in
 * native order. The classes keep no state, and each call works on its own copy, so the source
 * array is never changed.
 */
using System;
using System.Text;

namespace QuaviRix
{
    /// <summary>
    /// 字节顺序：ABCD为寄存器顺序（大端），BADC为每个字内字节交换，CDAB为字交换，DCBA为全部字节反转
    /// </summary>
    public enum DataFormat
    {
        ABCD,
        BADC,
        CDAB,
        DCBA
    }

    /// <summary>
    /// 字节数组转换
    /// </summary>
    public class ByteArrayLib
    {
        /// <summary>
        /// 截取字节数组
        /// </summary>
        public static byte[] GetByteArrayFromByteArray(byte[] source, int start, int length)
        {
            // Array.Copy throws when start or length is negative or when start + length runs past
            // the end of source, so every getter needs its full 2, 4 or 8 bytes in range.
            byte[] result = new byte[length];
            Array.Copy(source, start, result, 0, length);
            return result;
        }

        /// <summary>
        /// 按字节顺序排列：结果为ABCD（大端）顺序；每种顺序的排列是其自身的逆
        /// </summary>
        private static byte[] GetBytesFromByteArray(byte[] source, int start, int length, DataFormat format)
        {
            byte[] bytes = GetByteArrayFromByteArray(source, start, length);
            // This swaps the two bytes inside each register, so B A D C becomes A B C D; for DCBA
            // this first step turns D C B A into C D A B for the word step below.
            if (format == DataFormat.BADC || format == DataFormat.DCBA)
            {
                for (int i = 0; i + 1 < length; i += 2)
                {
                    byte b = bytes[i];
                    bytes[i] = bytes[i + 1];
                    bytes[i + 1] = b;
                }
            }
            if (format == DataFormat.CDAB || format == DataFormat.DCBA)
            {
                // The words are read from a copy because moving them in place would overwrite
                // words not yet moved. Word k is taken from word n-1-k: for 4 bytes C D A B gives
                // A B C D, and for 8 bytes the four words come back reversed. With 2 bytes there
                // is only one word, so CDAB changes nothing and DCBA acts as BADC.
                byte[] words = (byte[])bytes.Clone();
                for (int i = 0; i + 1 < length; i += 2)
                {
                    bytes[i] = words[length - 2 - i];
                    bytes[i + 1] = words[length - 1 - i];
                }
            }
            return bytes;
        }

        public static byte[] Get2BytesFromByteArray(byte[] source, int start, DataFormat format)
        {
            return GetBytesFromByteArray(source, start, 2, format);
        }

        public static byte[] Get4BytesFromByteArray(byte[] source, int start, DataFormat format)
        {
            return GetBytesFromByteArray(source, start, 4, format);
        }

        public static byte[] Get8BytesFromByteArray(byte[] source, int start, DataFormat format)
        {
            return GetBytesFromByteArray(source, start, 8, format);
        }

        /// <summary>
        /// 大端字节转为BitConverter所用的本机顺序
        /// </summary>
        internal static byte[] ToMachineOrder(byte[] bigEndian)
        {
            if (BitConverter.IsLittleEndian)
            {
                // This reverses in place and returns the same array, which is why callers hand it
                // the fresh copy made by the getters.
                Array.Reverse(bigEndian);
            }
            return bigEndian;
        }
    }

    public class BitLib
    {
        /// <summary>
        /// 取字节中的一位，offset为0到7
        /// </summary>
        public static bool GetBitFromByte(byte value, int offset)
        {
            // For offset 8 to 31 the mask lies above the byte's eight bits, so the result is
            // false.
            return (value & (1 << offset)) != 0;
        }
    }

    public class ShortLib
    {
        public static short GetShortFromByteArray(byte[] source, int start, DataFormat format)
        {
            return BitConverter.ToInt16(ByteArrayLib.ToMachineOrder(ByteArrayLib.Get2BytesFromByteArray(source, start, format)), 0);
        }
    }

    public class UShortLib
    {
        public static ushort GetUShortFromByteArray(byte[] source, int start, DataFormat format)
        {
            return BitConverter.ToUInt16(ByteArrayLib.ToMachineOrder(ByteArrayLib.Get2BytesFromByteArray(source, start, format)), 0);
        }
    }

    public class IntLib
    {
        public static int GetIntFromByteArray(byte[] source, int start, DataFormat format)
        {
            // Example with CDAB: source bytes 00 02 00 01 become 00 01 00 02 after the word swap,
            // giving 0x00010002 = 65538.
            return BitConverter.ToInt32(ByteArrayLib.ToMachineOrder(ByteArrayLib.Get4BytesFromByteArray(source, start, format)), 0);
        }
    }

    public class UIntLib
    {
        public static uint GetUIntFromByteArray(byte[] source, int start, DataFormat format)
        {
            return BitConverter.ToUInt32(ByteArrayLib.ToMachineOrder(ByteArrayLib.Get4BytesFromByteArray(source, start, format)), 0);
        }
    }

    public class FloatLib
    {
        public static float GetFloatFromByteArray(byte[] source, int start, DataFormat format)
        {
            // This takes the same path as the integers: ABCD bytes 3F 80 00 00 decode to 1.0f.
            return BitConverter.ToSingle(ByteArrayLib.ToMachineOrder(ByteArrayLib.Get4BytesFromByteArray(source, start, format)), 0);
        }
    }

    public class LongLib
    {
        public static long GetLongFromByteArray(byte[] source, int start, DataFormat format)
        {
            return BitConverter.ToInt64(ByteArrayLib.ToMachineOrder(ByteArrayLib.Get8BytesFromByteArray(source, start, format)), 0);
        }
    }

    public class ULongLib
    {
        public static ulong GetULongFromByteArray(byte[] source, int start, DataFormat format)
        {
            return BitConverter.ToUInt64(ByteArrayLib.ToMachineOrder(ByteArrayLib.Get8BytesFromByteArray(source, start, format)), 0);
        }
    }

    public class DoubleLib
    {
        public static double GetDoubleFromByteArray(byte[] source, int start, DataFormat format)
        {
            return BitConverter.ToDouble(ByteArrayLib.ToMachineOrder(ByteArrayLib.Get8BytesFromByteArray(source, start, format)), 0);
        }
    }

    public class StringLib
    {
        public static string GetStringFromByteArrayByEncoding(byte[] source, int start, int count, Encoding encoding)
        {
            // No DataFormat applies to text: the bytes are decoded in the order they stand in
            // source.
            return encoding.GetString(source, start, count);
        }
    }
}
