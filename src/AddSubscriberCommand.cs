/*
 * Builds a JSON member record from the stored name and email and sends it as an authenticated POST
 * to a Mailchimp list-members endpoint through WebRequest. Execute escapes both values with
 * EscapeJson and hands the body to CallMailchimpApi, which adds a Basic authorization header from
 * SetBasicAuthHeader. Web errors are caught and logged together with the server's error body, so
 * Execute returns normally after an HTTP failure.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Add a subscriber to Mailchimp using their simple API.
    /// </summary>
    public class AddSubscriberCommand : Common.Command
    {
        private readonly string name;
        private readonly string email;
        private readonly string apiKey;
        private readonly string listId;

        /// <summary>
        /// A null name becomes an empty string, so the FNAME merge field is always a string; email,
        /// key and list id are stored as given.
        /// </summary>
        public AddSubscriberCommand(string name, string email, string apiKey, string listId)
        {
            this.name = name ?? "";
            this.email = email;
            this.apiKey = apiKey;
            this.listId = listId;
        }

        public void Execute()
        {
            // Values are escaped as JSON string content before being placed in the body.
            string json = "{\"email_address\": \"" + EscapeJson(email) + "\", \"status\": \"subscribed\", \"merge_fields\": {\"FNAME\": \"" + EscapeJson(name) + "\"}, \"tags\": [\"academia_app\"]}";
            CallMailchimpApi("us1", "lists/" + listId + "/members", json, apiKey);
            // This log also runs when CallMailchimpApi has already caught a WebException, so by
            // itself it does not mean the subscription succeeded.
            Debug.Log("Added " + name + ": " + email);
        }

        private static void CallMailchimpApi(string dataCenter, string method, string requestJson, string key)
        {
            string url = "https://" + dataCenter + ".api.mailchimp.com/3.0/" + method;
            byte[] byteData = Encoding.UTF8.GetBytes(requestJson);

            WebRequest req = WebRequest.Create(url);

            try
            {
                req.ContentType = "application/json";
                SetBasicAuthHeader(req, "anystring", key);
                req.Method = "POST";
                req.ContentLength = byteData.Length;

                Stream dataStream = req.GetRequestStream();
                dataStream.Write(byteData, 0, byteData.Length);
                dataStream.Close();

                // GetResponse sends the request and throws WebException on an error status; on
                // success the body is not read, only closed.
                WebResponse resp = req.GetResponse();

                resp.Close();
            }
            catch (WebException webEx)
            {
                Debug.LogError(webEx.Message);
                Debug.LogError(requestJson);
                Stream r = webEx.Response?.GetResponseStream();
                if (r != null)
                {
                    using (StreamReader errorResp = new StreamReader(r))
                    {
                        Debug.LogError(errorResp.ReadToEnd());
                    }
                }
            }
        }

        private static string EscapeJson(string value)
        {
            if (value == null)
            {
                // Returning null here makes the string concatenation in Execute produce an empty
                // JSON string for that value.
                return null;
            }
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    default:
                        if (c < 0x20)
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.ToString();
        }

        private static void SetBasicAuthHeader(WebRequest request, string username, string password)
        {
            string authInfo = username + ":" + password;
            // The username:key pair is Base64-encoded as the Basic scheme requires; the username
            // is a fixed literal and the API key goes in the password position.
            authInfo = Convert.ToBase64String(Encoding.Default.GetBytes(authInfo));
            request.Headers["Authorization"] = "Basic " + authInfo;
        }
    }
}
