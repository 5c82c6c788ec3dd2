// Stand-in for Unity Analytics' data privacy plug-in: asks the data opt-out service for the
// player's privacy page through the UnityWebRequest stand-in (so the request goes to this
// machine) and hands its url to the success callback, or the request's error to the failure one.
using System;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine.Analytics
{
    public static class DataPrivacy
    {
        private const string TOKEN_URL = "https://data-optout-service.uca.cloud.unity3d.com/token";

        public static void FetchPrivacyUrl(Action<string> success, Action<string> failure = null)
        {
            var request = new UnityWebRequest(TOKEN_URL, "POST")
            {
                uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes("{}")),
                downloadHandler = new DownloadHandlerBuffer()
            };
            request.SetRequestHeader("Content-Type", "application/json");
            request.SendWebRequest().completed += operation =>
            {
                if (request.error != null)
                {
                    failure?.Invoke(request.error);
                    return;
                }
                success(JsonUtility.FromJson<TokenData>(request.downloadHandler.text).url);
            };
        }

        private class TokenData
        {
            public string url = string.Empty;
        }
    }
}
