/*
 * Supplies MemoryScrambler with the int-specific pieces: a four-byte buffer, conversion between an
 * int and its bytes, and plain int arithmetic used by the operators.
 */
using UnityEngine;
using System;

namespace ZenriTo
{
    public class IntMemoryScrambler : MemoryScrambler<int>
    {
        public IntMemoryScrambler() : base()
        {
        }

        protected override byte[] Allocate()
        {
            // intだから
            return new byte[4];
        }

        protected override void ConvertBuffer(int val, ref byte[] bytes)
        {
            // Writes the lowest byte first, so 0x01020304 becomes {0x04, 0x03, 0x02, 0x01}.
            for (int i = 0; i < bytes.Length; ++i)
            {
                bytes[i] = (byte)(val >> (i * 8));
            }
        }

        protected override int ConvertValue(byte[] buff)
        {
            return BitConverter.ToInt32(buff, 0);
        }

        /// <summary>
        /// These receive already-unmasked values; in an unchecked context overflow wraps, and Div
        /// throws DivideByZeroException when right is 0.
        /// </summary>
        protected override int Add(int left, int right)
        {
            return left + right;
        }

        protected override int Sub(int left, int right)
        {
            return left - right;
        }

        protected override int Mul(int left, int right)
        {
            return left * right;
        }

        protected override int Div(int left, int right)
        {
            return left / right;
        }
    }
}
