/*
 * Queries in Start for the GameObject provided against TestRequest, sending fixed parameters, and
 * logs the result's name; TestRequest is a read-only request carrying an int and a string.
 */
using Common;
using UnityEngine;

namespace Game {
  public class QueryManagerTestRequestor : MonoBehaviour {
    private void Start() {
      // Running in Start lets providers that register in Awake, such as QueryManagerTestProvider,
      // be in place first.
      var result = QueryManager.Query<TestRequest, GameObject>(new TestRequest(77, "Hello Query Manager"));
      Debug.Log("result: " + result.gameObject.name);
    }
  }

  public class TestRequest : QueryRequest {
    private readonly int intParam;
    private readonly string stringParam;

    public TestRequest(int intParam, string stringParam) {
      this.intParam = intParam;
      this.stringParam = stringParam;
    }

    public int IntParam {
      get { return intParam; }
    }

    public string StringParam {
      get { return stringParam; }
    }
  }
}
