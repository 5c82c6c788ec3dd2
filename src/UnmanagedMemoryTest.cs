/*
 * On Awake, allocates unmanaged memory sized for a struct, writes and then updates its fields
 * through a pointer, and logs them.
 */
using Common;
using UnityEngine;

namespace Game
{
	public class UnmanagedMemoryTest : MonoBehaviour
	{
		private unsafe void Awake()
		{
			var pointer = (MyStruct*) UnmanagedMemory.Alloc(sizeof(MyStruct));
			*pointer = new MyStruct
			{
				Int = 123,
				Bool = true,
				Long = 456
			};

			(*pointer).Int = 555;

			Debug.Log((*pointer).Int + ", " + (*pointer).Bool + ", " + (*pointer).Long);
		}

		private void OnDestroy()
		{
		}
	}
}
