// Stand-in for the Unity Mathematics package: the two-component integer vector.
using System;

namespace Unity.Mathematics
{
    public struct int2 : IEquatable<int2>
    {
        public int x;
        public int y;

        public int2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public bool Equals(int2 other) => x == other.x && y == other.y;
        public override bool Equals(object obj) => obj is int2 other && Equals(other);
        /// <summary>
        /// Unlike Unity's math.hash, HashCode.Combine here varies between processes.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => $"int2({x}, {y})";
    }
}
