/*
 * Plain struct with public int, bool and long fields and no behaviour.
 */
using UnityEngine;

namespace Game
{
    struct MyStruct
    {
        public int Int;
        public bool Bool;
        public long Long;
    }
}
