using System;

namespace GoapBrain
{
    /// <summary>
    /// A condition's number in its domain. Two ids made apart are the same key when their numbers
    /// are the same.
    /// </summary>
    public readonly struct ConditionId : IEquatable<ConditionId>
    {
        public ConditionId(int value)
        {
            Value = value;
        }

        public int Value { get; }

        public bool Equals(ConditionId other)
        {
            return Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return obj is ConditionId other && Equals(other);
        }

        public override int GetHashCode()
        {
            return Value;
        }
    }
}
