/*
 * Plain struct pairing a public int value with a float result.
 */
using UnityEngine;

namespace Game
{
    public struct TestStruct
    {
        public int value;
        public float result;
    }
}
