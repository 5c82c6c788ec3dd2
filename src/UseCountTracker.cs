/*
 * A serializable per-object use counter: Increment adds one, Reset sets it to zero, and the
 * UseCount property marked Persist reads and writes the same field.
 */
using Common;
using System;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class UseCountTracker : ObjectDataClassAdapter
    {
        [SerializeField]
        private int useCount;
        public void Increment()
        {
            useCount++;
        }

        public void Reset()
        {
            useCount = 0;
        }

        [Persist]
        public int UseCount
        {
            get
            {
                return useCount;
            }
            set
            {
                useCount = value;
            }
        }
    }
}
