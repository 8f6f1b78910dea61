/*
 * Keeps a value of T in memory only in masked, scattered form. The value is XORed with a random
 * mask and stored in one of several noise-filled byte buffers; the buffer count and the index of
 * the real buffer are themselves stored XORed with a second random key. A checksum equal to the
 * mask XOR every buffer is checked before each read or write and recomputed after each write.
 * Bytes altered outside SetValue therefore make access throw, unless the XOR of all buffers stays
 * the same.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ZenriTo
{
    public abstract class MemoryScrambler<T>
    {
        /// <summary>
        /// Holds 4 to 7 buffers of the subclass's size. Only the buffer at the real offset holds
        /// the masked value; the rest are random noise.
        /// </summary>
        private byte[][] _memorySpace = null;

        /// <summary>
        /// The mask XOR all buffers; it must be refreshed after any change to _memorySpace.
        /// </summary>
        private byte[] _checksum = null;

        private byte[] _mask = null;

        /// <summary>
        /// Its inverse is the XOR key for _spaceConsumed and _realOffset, so neither is stored as
        /// its plain number.
        /// </summary>
        private uint _sizeMask;

        private uint _spaceConsumed;

		private uint _realOffset;

        // 一時計算領域

        private byte[] _tempMemory = null;

        protected abstract void ConvertBuffer(T val, ref byte[] buff);
        protected abstract T ConvertValue(byte[] buff);
        protected abstract byte[] Allocate();

        protected abstract T Add(T left, T right);

        protected abstract T Sub(T left, T right);

        protected abstract T Mul(T left, T right);

        protected abstract T Div(T left, T right);

        public MemoryScrambler()
        {
            // The mask must exist before any MaskBuffer call, and _sizeMask must be set before
            // SetSpaceConsumed stores the buffer count.
            _mask = Allocate();

            GetRandomValue(ref _mask);

			// サイズがバレない様にマスク
			_sizeMask = (uint)UnityEngine.Random.Range(0f, uint.MaxValue);
			uint spaceConsumed = (uint)UnityEngine.Random.Range(4, 8);
            SetSpaceConsumed(spaceConsumed);

            _memorySpace = new byte[spaceConsumed][];
            for (uint i = 0; i < spaceConsumed; ++i)
            {
                _memorySpace[i] = Allocate();
                GetRandomValue(ref _memorySpace[i]);
            }

            // These are allocated before UpdateChecksum and SetValue run, because both use them as
            // scratch space and as the reference checksum.
            _tempMemory = Allocate();

            _checksum = Allocate();

            // 初期状態の計算
            UpdateChecksum();

            // The offset is set before SetValue because SetValue reads the current value there. If
            // the noise at slot 0 already unmasks to default(T), SetValue returns early, and the
            // value is default(T) anyway.
            SetRealOffset(0);
            SetValue(default(T));
        }

        /// <summary>
        /// Only the value is copied; this() gives the copy its own masks, buffer count and layout.
        /// </summary>
        public MemoryScrambler(MemoryScrambler<T> rhs)
        : this()
        {
            SetValue(rhs.GetValue());
        }

        private byte[] GetEmptyBuff()
        {
            return Allocate();
        }

        private void GetRandomValue(ref byte[] value)
        {
            for (uint i = 0; i < value.Length; ++i)
            {
                value[i] = (byte)UnityEngine.Random.Range(0, byte.MaxValue);
            }
        }

        /// <summary>
        /// Starts from the mask and XORs in every buffer byte by byte. For one-byte buffers, mask
        /// 0x0F with buffers 0x01, 0x02, 0x04 and 0x08 gives 0x00.
        /// </summary>
        private void GetChecksum(ref byte[] result)
        {
			Array.Copy(_mask, result, result.Length);

            uint spaceConsumed = GetSpaceConsumed();
            for (uint i = 0; i < spaceConsumed; ++i)
            {
                byte[] s = _memorySpace[i];
                for (uint j = 0; j < result.Length; ++j)
                {
                    result[j] = (byte)(result[j] ^ s[j]);
                }
            }
        }

        /// <summary>
        /// The checksum is recomputed into _tempMemory, overwriting whatever it held, and compared
        /// with the stored one byte by byte.
        /// </summary>
        private bool ValidateChecksum()
        {
            byte[] current = _checksum;
            byte[] chk = _tempMemory;
            GetChecksum(ref chk);

            for (uint i = 0; i < chk.Length; ++i)
            {
                if (chk[i] != current[i])
                {
                    return false;
                }
            }

            return true;
        }

        private void UpdateChecksum()
        {
            GetChecksum(ref _checksum);
        }

        /// <summary>
        /// XOR is its own inverse, so MaskBuffer both masks plain bytes and unmasks stored ones;
        /// the result goes into _tempMemory instead of a new array.
        /// </summary>
        private T MaskValue(byte[] val)
        {
            // ガベコレを防ぐためTempを使う。強制的にコピーチックになる。
            MaskBuffer(val, ref _tempMemory);
            return ConvertValue(_tempMemory);
        }

        private void MaskBuffer(byte[] val, ref byte[] maskedVal)
        {
            Array.Copy(val, maskedVal, val.Length);

            byte[] mask = _mask;
            for (uint i = 0; i < maskedVal.Length; ++i)
            {
                maskedVal[i] = (byte) (maskedVal[i] ^ mask[i]);
            }
        }

        private void SetSpaceConsumed(uint val)
        {
            // Stored as val XOR NOT _sizeMask and read back with the same XOR. With _sizeMask
            // 0x0000000F, 5 is stored as 0xFFFFFFF5, and 0xFFFFFFF5 XOR 0xFFFFFFF0 gives 5 again.
            _spaceConsumed = ~_sizeMask ^ val;
        }

        private uint GetSpaceConsumed()
        {
            return _spaceConsumed ^ ~_sizeMask;
        }

        private void SetRealOffset(uint val)
        {
            _realOffset = ~_sizeMask ^ val;
        }

        private uint GetRealOffset()
        {
            return _realOffset ^ ~_sizeMask;
        }

        public void SetValue(T val)
        {
            if (!ValidateChecksum())
            {
                throw new UnityException("チェックサムに異常が発生");
            }

            T cv = MaskValue(_memorySpace[GetRealOffset()]);

            // 値が同一かどうか
            if (EqualityComparer<T>.Default.Equals(val, cv))
            {
                // An unchanged value keeps the current layout, so the checksum needs no update.
                return;
            }

			// Random buffers are refilled with noise before the write, so the old value can be
			// erased while the new slot, written afterwards, is never overwritten.
			uint randomArea = (uint)UnityEngine.Random.Range(4, 8);
            for (uint i = 0; i < randomArea; ++i)
            {
                // 利用可能メモリ内に収める
				uint random = (uint)UnityEngine.Random.Range(0, (int)GetSpaceConsumed() - 1);
                GetRandomValue(ref _memorySpace[random]);
            }

			// Each change moves the value to a freshly chosen buffer. ConvertBuffer puts the plain
			// bytes into _tempMemory, and MaskBuffer masks them into that slot.
			uint realOffset = (uint)UnityEngine.Random.Range(0, (int)GetSpaceConsumed() - 1);
            SetRealOffset(realOffset);
            ConvertBuffer(val, ref _tempMemory);
            MaskBuffer(_tempMemory, ref _memorySpace[realOffset]);

            // Needed because both the noise and the new slot changed the XOR of all buffers;
            // without it the next validation throws.
            UpdateChecksum();
        }

        public T GetValue()
        {
            if (!ValidateChecksum())
            {
                throw new UnityException("チェックサムに異常が発生");
            }

            return MaskValue(_memorySpace[GetRealOffset()]);
        }

        /// <summary>
        /// Write-only; reading goes through GetValue or the implicit conversion to T.
        /// </summary>
        public T value
        {
            set
            {
                SetValue(value);
            }
        }

        public override string ToString()
        {
            return GetValue().ToString();
        }

        /// <summary>
        /// Each operator turns its scrambler operands into T through the implicit conversion, which
        /// validates the checksum. It returns a plain T from the subclass's method and updates no
        /// scrambler.
        /// </summary>
        static public T operator +(MemoryScrambler<T> left, T right)
        {
            return left.Add(left, right);
        }

        static public T operator +(T left, MemoryScrambler<T> right)
        {
            return right.Add(left, right);
        }

        static public T operator +(MemoryScrambler<T> left, MemoryScrambler<T> right)
        {
            return left.Add(left, right);
        }

        static public T operator -(MemoryScrambler<T> left, T right)
        {
            return left.Sub(left, right);
        }

        static public T operator -(T left, MemoryScrambler<T> right)
        {
            return right.Sub(left, right);
        }

        static public T operator -(MemoryScrambler<T> left, MemoryScrambler<T> right)
        {
            return left.Sub(left, right);
        }

        static public T operator *(MemoryScrambler<T> left, T right)
        {
            return left.Mul(left, right);
        }

        static public T operator *(T left, MemoryScrambler<T> right)
        {
            return right.Mul(left, right);
        }

        static public T operator *(MemoryScrambler<T> left, MemoryScrambler<T> right)
        {
            return left.Mul(left, right);
        }

        static public T operator /(MemoryScrambler<T> left, T right)
        {
            return left.Div(left, right);
        }

        static public T operator /(T left, MemoryScrambler<T> right)
        {
            return right.Div(left, right);
        }

        static public T operator /(MemoryScrambler<T> left, MemoryScrambler<T> right)
        {
            return left.Div(left, right);
        }

        /// <summary>
        /// A null scrambler converts to default(T) instead of throwing.
        /// </summary>
        static public implicit operator T(MemoryScrambler<T> val)
        {
            if (val == null)
            {
                return default(T);
            }
            return val.GetValue();
        }
    }
}
