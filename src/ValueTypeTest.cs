/*
 * Shows struct copy semantics: a by-value mutation leaves the caller's copy unchanged, a ref
 * mutation changes it, and Update boxes a struct by passing it as ValueType each frame.
 */
using UnityEngine;

namespace Game
{
	public class ValueTypeTest : MonoBehaviour
	{
		private TestStruct instance = new TestStruct("Dana", 1, 2, 3);

		private void Awake()
		{
			var test = new TestStruct("Dana", 1, 2, 3);

			NoRefMutation(test);

			// Logs 1, since NoRefMutation added 5 only to its own copy.
			Debug.Log("NonRef X: " + test.X);

			RefMutation(ref test);

			// Logs 6, since RefMutation changed the caller's struct in place.
			Debug.Log("Ref X: " + test.X);
		}

		private void NoRefMutation(TestStruct test)
		{
			test.X += 5;
		}

		private void RefMutation(ref TestStruct test)
		{
			test.X += 5;
		}

		private void TestCast(System.ValueType v)
		{
		}

		private void Update()
		{
			TestCast(instance);
		}

		private struct TestStruct
		{
			private readonly string name;
			private int x;
			private readonly int y;
			private readonly int z;


			public TestStruct(string name, int x, int y, int z)
			{
				this.name = name;
				this.x = x;
				this.y = y;
				this.z = z;
			}

			public string Name => name;

			public int X
			{
				get => x;
				set => x = value;
			}

			public int Y => y;

			public int Z => z;
		}
	}
}
