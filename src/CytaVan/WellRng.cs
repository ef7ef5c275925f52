/*
 * Static pseudo-random generator over a sixteen-word state shared by every caller; WELLINIT only
 * moves the starting position, and each WELLRNG512 call rewrites two state words and returns the
 * second.
 */
using System;

namespace CytaVan
{
    public class WellRng
    {
        const int WELLRNG512_TB_NUM = 16;

        private static uint _index = 0;
        private static uint[] _state = new uint[]{ 414664567, 2282248934, 4279200368, 1711684554, 2405801727, 4167216745, 1634467795, 376229701, 3608007406, 1308918612, 956543938, 2808555105, 1231636301, 1047427035, 2932959818, 3654703836 };

        /// <summary>
        /// Picks a start position with System.Random; the state words themselves are not reseeded.
        /// </summary>
        public static void WELLINIT()
        {
            Random rnd = new Random();
            _index = (uint)rnd.Next(0, WELLRNG512_TB_NUM);
        }

        public static uint WELLRNG512()
        {
            uint r = _state[_index];

            uint y = _state[((_index + 13) & 15)];
            uint v0 = r ^ y ^ ((r << 16) ^ (y << 15));

            y = _state[(_index + 9) & 15];
            y ^= ((y >> 11));

            r = _state[_index] = v0 ^ y;
            uint z = (r << 5) & 0xda442d20;
            z ^= r;

            // Adding 15 under the & 15 mask steps the position back by one, wrapping 0 to 15.
            _index = (_index + 15) & 15;
            r = _state[_index];
            _state[_index] = (r ^ v0 ^ z ^ ((r << 2) ^ (v0 << 18)) ^ (y << 28));

            return _state[_index];
        }
    }
}
