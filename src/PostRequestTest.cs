/*
 * At start, sends one multipart form POST with a single data section to a local endpoint and logs
 * either the network error or a success message once the request finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Game {
  public class PostRequestTest : MonoBehaviour {
    private void Start() {
      StartCoroutine(Send());
    }

    private IEnumerator Send() {
      List<IMultipartFormSection> formData = new List<IMultipartFormSection>();
      formData.Add(new MultipartFormDataSection("selection=0"));
      UnityWebRequest request = UnityWebRequest.Post("http://localhost:8080/process", formData);
      yield return request.Send();
      // Only isNetworkError selects the error branch; every other outcome logs the success
      // message.
      if (request.isNetworkError) {
        Debug.Log(request.error);
      }else {
        Debug.Log("Form sent successfully!");
      }
    }
  }
}
