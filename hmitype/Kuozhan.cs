using System;
using System.Text;

namespace hmitype
{
    /// <summary>
    /// Byte array helpers for building strings to compare.
    /// </summary>
    public static class Kuozhan
    {
        public static byte[] GetbytesASCII(string str)
        {
            return Encoding.ASCII.GetBytes(str);
        }
        /// <summary>
        /// The string's ASCII bytes in exactly lenth bytes, cut or padded with zeros.
        /// </summary>
        public static byte[] GetbytesASCII(string str, int lenth)
        {
            byte[] buf = new byte[lenth];
            byte[] cha = GetbytesASCII(str);
            Array.Copy(cha, buf, Math.Min(cha.Length, lenth));
            return buf;
        }
        public static byte[] Gethebingbytes(byte[] b1, byte[] b2)
        {
            byte[] buf = new byte[b1.Length + b2.Length];
            b1.CopyTo(buf, 0);
            b2.CopyTo(buf, b1.Length);
            return buf;
        }
    }
}
