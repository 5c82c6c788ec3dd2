/*
 * Registers in Awake a provider that answers TestRequest queries with this component's GameObject
 * and logs the request's two parameters on each query.
 */
using Common;
using UnityEngine;

namespace Game {
  public class QueryManagerTestProvider : MonoBehaviour {
    private void Awake() {
      QueryManager.RegisterProvider<TestRequest, GameObject>(TestProvider);
    }

    private GameObject TestProvider(TestRequest request) {
      UnityEngine.Debug.Log("intParam: " + request.IntParam.ToString());
      UnityEngine.Debug.Log("stringParam: " + request.StringParam);
      return gameObject;
    }
  }
}
