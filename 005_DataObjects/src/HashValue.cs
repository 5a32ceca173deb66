/*
 * Accumulates a running integer hash over strings, decimals and DateTimes in two halves, _hash1
 * and _hash2, which subclasses seed in BeginHash and mix in the Add methods. Value combines them
 * as _hash1 + _hash2 * 1566083941 only when _len shows data added since the last read; otherwise
 * it returns the stored result. Create picks the 32-bit or 64-bit variant from the pointer size.
 */
using System;

namespace DataObjects
{
    public abstract class HashValue
    {
        protected int _hash1, _hash2, _hash, _len;
        protected short _lastData;
        protected HashValue()
        {
            BeginHash();
        }
        protected abstract void BeginHash();
        public abstract void AddString(string val);
        public abstract void AddDecimal(decimal val);
        public abstract void AddDateTime(DateTime val);
        /// <summary>
        /// Dispatches on the exact runtime type. Values of any other type leave the hash unchanged,
        /// and a null argument throws from GetType.
        /// </summary>
        public void AddObject(object val)
        {
            var t = val.GetType();
            if (t == typeof(string))
                AddString((string)val);
            else
                if (t == typeof(decimal))
                AddDecimal((decimal)val);
            else
                    if (t == typeof(DateTime))
                AddDateTime((DateTime)val);            
        }
        private void EndHash()
        {
            _hash = _hash1 + (_hash2 * 1566083941);
            _len = 0;
        }
        public int Value
        {
            get
            {
                if (_len > 0)
                    EndHash();
                return _hash;
            }
        }
        public static HashValue Create()
        {
            if (IntPtr.Size == 4)
                return new HashValue32();
            else
                return new HashValue64();
        }
    }
    public class HashValue32 : HashValue
    {
        protected override void BeginHash()
        {
            // Seeds both halves with 5381 * 65537 = 352654597, which puts 5381 in both 16-bit
            // halves of the int.
            _hash1 = (5381 << 16) + 5381;
            _hash2 = _hash1;
        }

        /// <summary>
        /// Reads the chars as 32-bit words of two chars each and mixes them into _hash1 and _hash2
        /// in turn with h*33 + (h &gt;&gt; 27) xor word. For a 5-char string the second pass stops
        /// after updating _hash1.
        /// </summary>
        public unsafe override void AddString(string val)
        {
            _len += val.Length;
            fixed (char* lub = val)
            {
                int* lpInt = (int*)lub;
                int len = val.Length;
                while (len > 0)
                {
                    _hash1 = (((_hash1 << 5) + _hash1) + (_hash1 >> 27)) ^ *(lpInt + 0);
                    if (len <= 2)
                        break;

                    _hash2 = (((_hash2 << 5) + _hash2) + (_hash2 >> 27)) ^ *(lpInt + 1);
                    lpInt += 2;
                    len -= 4;
                }
            }
        }

        public override void AddDecimal(decimal val)
        {
            int[] bits = decimal.GetBits(val);
            _hash1 = (((_hash1 << 5) + _hash1) + (_hash1 >> 27)) ^ bits[0];
            _hash2 = (((_hash2 << 5) + _hash2) + (_hash2 >> 27)) ^ bits[1];
            _hash1 = (((_hash1 << 5) + _hash1) + (_hash1 >> 27)) ^ bits[2];
            _hash2 = (((_hash2 << 5) + _hash2) + (_hash2 >> 27)) ^ bits[3];
            _len += 4;
        }

        public override void AddDateTime(DateTime val)
        {
            long ticks = val.Ticks;
            // The low 32 bits of Ticks go to _hash1 and the high 32 bits to _hash2.
            _hash1 = (((_hash1 << 5) + _hash1) + (_hash1 >> 27)) ^ ((int)ticks);
            _hash2 = (((_hash2 << 5) + _hash2) + (_hash2 >> 27)) ^ ((int)(ticks >> 32));            
            _len += 2;
        }
    }
}
