/*
 * Fills three collections of the same count with random integers from 1 to 1000 (an array of class
 * instances, an array of TestStruct values and an unmanaged block of TestStruct-sized slots), then
 * each frame writes every value's square root into its result field, so the three memory layouts
 * do identical work side by side.
 */
using Common;
using UnityEngine;

namespace Game {
  public class TestClass {
    public int value;
    public float result;
    public string something = "hehe";
  }

  public class DataLocalityTest : MonoBehaviour {
    [SerializeField]
    private int count = 10;
    private TestClass[] classes;
    private TestStruct[] structs;
    private UnmanagedArray unmanagedStructs;

    private unsafe void Awake() {
      classes = new TestClass[count];
      for (int i = 0; i < count; i++) {
        classes[i] = new TestClass();
        classes[i].value = Random.Range(1, 1001);
      }
      structs = new TestStruct[count];
      for (int i = 0; i < count; i++) {
        structs[i] = new TestStruct() {
          value = Random.Range(1, 1001)
        };
      }
      // Each slot is sizeof(TestStruct) bytes; indexing yields an address that is cast to a
      // TestStruct pointer and written in place.
      unmanagedStructs = new UnmanagedArray(count, sizeof(TestStruct));
      for (int i = 0; i < count; i++) {
        int random = Random.Range(1, 1001);
        TestStruct* structRef = (TestStruct*)unmanagedStructs[i];
        *structRef = new TestStruct() {
          value = random
        };
      }
    }

    void OnDestroy() {
    }

    private void Update() {
      UpdateClasses();
      UpdateStructs();
      UpdateUnmanagedStructs();
    }

    private void UpdateClasses() {
      for (int i = 0; i < classes.Length; i++) {
        classes[i].result = Mathf.Sqrt(classes[i].value);
      }
    }

    private void UpdateStructs() {
      for (int i = 0; i < structs.Length; i++) {
        // Reading the array element gives a copy, so the changed copy has to be stored back or the
        // result would be lost.
        TestStruct lValue = structs[i];
        lValue.result = Mathf.Sqrt(lValue.value);
        structs[i] = lValue;
      }
    }

    private unsafe void UpdateUnmanagedStructs() {
      for (int i = 0; i < unmanagedStructs.Length; i++) {
        TestStruct* structRef = (TestStruct*)unmanagedStructs[i];
        // Writing through the pointer changes the stored struct directly, so no copy or write-back
        // is needed.
        structRef->result = Mathf.Sqrt(structRef->value);
      }
    }
  }
}
