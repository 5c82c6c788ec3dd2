// Stand-in for the Unity Mathematics package: the xorshift random number generator, a value type
// that carries its state.
using System;

namespace Unity.Mathematics
{
    /// <summary>A 32-bit xorshift generator; a zero seed would give only zeros.</summary>
    public struct Random
    {
        private uint state;

        public Random(uint seed)
        {
            state = seed;
            NextState();
        }

        /// <summary>A number from min (included) to max (excluded).</summary>
        public float NextFloat(float min, float max)
        {
            // The top 23 bits of the state as the mantissa of a float in [1, 2).
            float unit = BitConverter.Int32BitsToSingle((int)(0x3f800000 | (NextState() >> 9))) - 1f;
            return unit * (max - min) + min;
        }

        /// <summary>A number from min (included) to max (excluded).</summary>
        public int NextInt(int min, int max)
        {
            return min + (int)(NextState() % (uint)(max - min));
        }

        private uint NextState()
        {
            uint current = state;
            state ^= state << 13;
            state ^= state >> 17;
            state ^= state << 5;
            return current;
        }
    }
}
