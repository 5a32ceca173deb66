/*
 * Hash variant that HashValue.Create returns in 64-bit processes. Both halves start at 5381, and
 * each step computes h*33 xor data, one char or 32-bit word at a time, alternating between _hash1
 * and _hash2.
 */
using System;

namespace DataObjects
{
    public class HashValue64 : HashValue
    {
        /// <summary>
        /// Walks the chars until it meets a zero char, so an embedded '\0' ends hashing early. Char
        /// 0 goes to _hash1, char 1 to _hash2, and so on.
        /// </summary>
        public unsafe override void AddString(string val)
        {
            _len += val.Length;            
            fixed (char* c = val)
            {
                int n;
                for (char* ptr = c;
                    (n = *ptr) != 0; 
                    ptr += 2)
                {
                    _hash1 = ((_hash1 << 5) + _hash1) ^ n;
                    n = *(ptr + 1);
                    if (n == 0)
                        break;
                    _hash2 = ((_hash2 << 5) + _hash2) ^ n;                    
                }                
            }
        }

        public override void AddDecimal(decimal val)
        {
            int[] bits = decimal.GetBits(val);
            _hash1 = ((_hash1 << 5) + _hash1) ^ bits[0];
            _hash2 = ((_hash2 << 5) + _hash2) ^ bits[2];
            _len += 4;
        }

        protected override void BeginHash()
        {
            _hash1 = 5381;
            _hash2 = _hash1;
        }

        public override void AddDateTime(DateTime val)
        {
            long ticks = val.Ticks;
            _hash1 = (((_hash1 << 5) + _hash1) ^ (int)(ticks));
            _hash2 = (((_hash2 << 5) + _hash2) ^ (int)(ticks >> 32));
            _len += 2;
        }
    }
}
