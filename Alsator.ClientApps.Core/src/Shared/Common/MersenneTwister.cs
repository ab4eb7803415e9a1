/*
 * The constructor expands the seed into the 624-word state and leaves the index at 624, so the
 * first draw regenerates the whole state. NextUInt then tempers one word per draw and regenerates
 * the state again after every 624 draws, and Next scales the 32-bit result into a range.
 */
namespace Shared.Common
{
    /// <summary>
    /// MT19937 pseudo-random generator; the same seed gives the same sequence on every platform.
    /// </summary>
    public class MersenneTwister
    {
        private const int N = 624;
        private const int M = 397;
        private const uint MatrixA = 0x9908b0df;
        private const uint UpperMask = 0x80000000;
        private const uint LowerMask = 0x7fffffff;

        private readonly uint[] _mt = new uint[N];
        private int _mti;

        public MersenneTwister(uint seed)
        {
            _mt[0] = seed;
            for (_mti = 1; _mti < N; _mti++)
            {
                _mt[_mti] = 1812433253u * (_mt[_mti - 1] ^ (_mt[_mti - 1] >> 30)) + (uint)_mti;
            }
        }

        /// <summary>
        /// Returns a number from 0 up to, not including, maxValue.
        /// </summary>
        public int Next(int maxValue)
        {
            ArgumentValidation.CheckNotNegative(maxValue, "maxValue");
            // Multiplying by 1/2^32 maps the draw into [0, 1) before scaling: 2147483648 with
            // maxValue 10 gives 5, the largest draw gives 9, and maxValue 0 always gives 0.
            return (int)(NextUInt() * (1.0 / 4294967296.0) * maxValue);
        }

        private uint NextUInt()
        {
            uint y;
            if (_mti >= N)
            {
                int kk;
                // Indices wrap around the state: the first 227 words mix with the word 397 ahead,
                // the next ones with the word 227 behind, and the last word with word 0.
                for (kk = 0; kk < N - M; kk++)
                {
                    y = (_mt[kk] & UpperMask) | (_mt[kk + 1] & LowerMask);
                    _mt[kk] = _mt[kk + M] ^ (y >> 1) ^ ((y & 1) * MatrixA);
                }
                for (; kk < N - 1; kk++)
                {
                    y = (_mt[kk] & UpperMask) | (_mt[kk + 1] & LowerMask);
                    _mt[kk] = _mt[kk + (M - N)] ^ (y >> 1) ^ ((y & 1) * MatrixA);
                }
                y = (_mt[N - 1] & UpperMask) | (_mt[0] & LowerMask);
                _mt[N - 1] = _mt[M - 1] ^ (y >> 1) ^ ((y & 1) * MatrixA);
                _mti = 0;
            }

            y = _mt[_mti++];
            y ^= y >> 11;
            y ^= (y << 7) & 0x9d2c5680;
            y ^= (y << 15) & 0xefc60000;
            y ^= y >> 18;
            return y;
        }
    }
}
