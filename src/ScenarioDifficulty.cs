/*
 * Fixed set of three scenario difficulties, each a name paired with an integer value from 1 to 3.
 * Lookups by name or by value scan the ALL array in order. When nothing matches, they raise an
 * assertion and return Nothing. Equality and hashing use only the integer value.
 */
using System;
using Common;
using UnityEngine;

namespace Game
{
    public readonly struct ScenarioDifficulty : IEquatable<ScenarioDifficulty>
    {
        public static readonly ScenarioDifficulty EASY = new ScenarioDifficulty("Easy", 1);
        public static readonly ScenarioDifficulty MEDIUM = new ScenarioDifficulty("Medium", 2);
        public static readonly ScenarioDifficulty HARD = new ScenarioDifficulty("Hard", 3);

        /// <summary>
        /// Both converters search this array, so a difficulty that is not listed here can never be
        /// returned by them.
        /// </summary>
        public static readonly ScenarioDifficulty[] ALL = new[] { EASY, MEDIUM, HARD };

        public readonly string name;
        public readonly int value;

        public static Maybe<ScenarioDifficulty> ConvertFromName(string name)
        {
            for (var i = 0; i < ALL.Length; i++)
            {
                if (ALL[i].name.EqualsFast(name))
                    return new Maybe<ScenarioDifficulty>(ALL[i]);
            }

            // Reached only when no name matched; after the assertion, the caller receives Nothing.
            Assertion.Assert(false, "Can't convert to ScenarioDifficulty: " + name);
            return Maybe<ScenarioDifficulty>.Nothing;
        }

        public static Maybe<ScenarioDifficulty> ConvertFromValue(int value)
        {
            for (var i = 0; i < ALL.Length; i++)
            {
                // For example, ConvertFromValue(2) returns MEDIUM, while 0 or 4 fall through to
                // the assertion.
                if (ALL[i].value == value)
                    return new Maybe<ScenarioDifficulty>(ALL[i]);
            }

            Assertion.Assert(false, "Can't convert from value: " + value);
            return Maybe<ScenarioDifficulty>.Nothing;
        }

        public ScenarioDifficulty(string name, int value)
        {
            this.name = name;
            this.value = value;
        }

        public bool Equals(ScenarioDifficulty other)
        {
            // Names are ignored, so two instances with the same value but different names compare
            // equal.
            return this.value == other.value;
        }

        public override bool Equals(object obj)
        {
            // Null and boxed values of any other type give false.
            if (obj is ScenarioDifficulty)
            {
                var other = (ScenarioDifficulty) obj;
                return Equals(other);
            }

            return false;
        }

        public override int GetHashCode()
        {
            return this.value;
        }

        public static bool operator ==(ScenarioDifficulty left, ScenarioDifficulty right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(ScenarioDifficulty left, ScenarioDifficulty right)
        {
            return !left.Equals(right);
        }
    }
}
