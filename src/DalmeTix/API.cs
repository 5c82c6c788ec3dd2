/*
 * Wraps a JSON web service and returns each HTTP response body as a UniRx observable string. Its
 * endpoints for questions, choices, answers and a user's answers are each addressed by a version
 * segment. URLs are built by appending a path and a format=json query to GetRootUri, and each
 * request is logged before it is made. Serializer unwraps array responses held in a data field,
 * and Question, Choice and Answer are the serializable records for those payloads.
 */
using UnityEngine;
using UnityEngine.Networking;
using UniRx;
using System;
using System.Collections.Generic;
using System.Text;

namespace DalmeTix
{
    public class API
    {
        private string _protocol;
        private string _rootUri;

        public API()
        {
            Debug.Log("wat");
            this._protocol = "http";
            this._rootUri = "203.0.113.10";
        }

        public API(string protocol, string uri)
        {
            this._protocol = protocol;
            this._rootUri = uri;
        }


        public string GetRootUri()
        {
            // Joins protocol and host with :// and ends with a slash, so every endpoint path below
            // is appended without a leading slash.
            return this._protocol + "://" + this._rootUri + "/";
        }

        public UniRx.IObservable<string> GetQuestion(string version)
        {
            Debug.Log("GET " + GetRootUri() + "questions/" + version + "/?format=json");
            return ObservableWWW.Get(GetRootUri() + "questions/" + version + "/?format=json");
        }

        public UniRx.IObservable<string> GetChoices(string version)
        {
            Debug.Log("GET " + GetRootUri() + "choices/" + version + "/?format=json");
            return ObservableWWW.Get(GetRootUri() + "choices/" + version + "/?format=json");
        }

        public UniRx.IObservable<string> PostAnswer(string version, string payload)
        {
            Debug.Log("POST " + GetRootUri() + "answers/" + version + "/?format=json");
            // Declares the body as JSON. The payload string is sent as UTF-8 bytes exactly as
            // given.
            Dictionary<string, string> h = new Dictionary<string, string>();
            h["Content-Type"] = "application/json";
            byte[] b = System.Text.Encoding.UTF8.GetBytes(payload);
            return ObservableWWW.Post(GetRootUri() + "answers/" + version + "/?format=json", b, h);
        }

        public UniRx.IObservable<string> GetLatestAnswered(string uuid, string version)
        {
            Debug.Log("GET " + GetRootUri() + "users/" + uuid + "/answers/" + version + "/?format=json");
            return ObservableWWW.Get(GetRootUri() + "users/" + uuid + "/answers/" + version + "/?format=json");
        }
    }

    public class Serializer
    {
        /// <summary>
        /// JsonUtility cannot parse a top-level JSON array, so the text must be an object with the
        /// array under a key named data. Any other keys are ignored.
        /// </summary>
        public static T[] FromJson<T>(string json)
        {
            Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(json);
            return wrapper.data;
        }

        [Serializable]
        private class Wrapper<T>
        {
            public T[] data;
        }
    }

    [Serializable]
    public class Question
    {
        public string text;
        public string version;
        public string title;
    }

    [Serializable]
    public class Choice
    {
        public int id;
        public string text;
        public string version;
        public string created_on;
        public string updated_on;
    }

    /// <summary>
    /// Field names such as user_id match the JSON keys directly, since JsonUtility maps public
    /// fields by name. Renaming a field changes the posted JSON.
    /// </summary>
    [Serializable]
    public class Answer
    {
        public string question;
        public int choice;
        public string user_id;
        public Answer(string questionId, int choiceId, string userId)
        {
            this.question = questionId;
            this.choice = choiceId;
            this.user_id = userId;
        }

        /// <summary>
        /// Uses the choice's version as the question identifier and the choice's id as the chosen
        /// answer.
        /// </summary>
        public Answer(Choice c, string uuid)
        {
            this.question = c.version;
            this.choice = c.id;
            this.user_id = uuid;
        }
    }
}
