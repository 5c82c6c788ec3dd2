// Stand-in for the UniRx asset: its own observable and observer interfaces, Subscribe with
// callbacks, and ObservableWWW, whose web requests are cold (each Subscribe sends one, through
// the UnityWebRequest stand-in) and report on the player loop.
using System;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace UniRx
{
    public interface IObservable<T>
    {
        IDisposable Subscribe(IObserver<T> observer);
    }

    public interface IObserver<T>
    {
        void OnNext(T value);

        void OnError(Exception error);

        void OnCompleted();
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new CallbackObserver<T>(onNext, error => throw error));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError)
        {
            return source.Subscribe(new CallbackObserver<T>(onNext, onError));
        }

        private sealed class CallbackObserver<T> : IObserver<T>
        {
            private readonly Action<T> onNext;
            private readonly Action<Exception> onError;

            public CallbackObserver(Action<T> onNext, Action<Exception> onError)
            {
                this.onNext = onNext;
                this.onError = onError;
            }

            public void OnNext(T value) => onNext(value);

            public void OnError(Exception error) => onError(error);

            public void OnCompleted()
            {
            }
        }
    }

    public static class ObservableWWW
    {
        public static IObservable<string> Get(string url, Dictionary<string, string> headers = null)
        {
            return new WebObservable("GET", url, null, headers);
        }

        public static IObservable<string> Post(string url, byte[] postData, Dictionary<string, string> headers)
        {
            return new WebObservable("POST", url, postData, headers);
        }

        /// <summary>Sends its request on each Subscribe; the answer's text, or its error, goes to the observer.</summary>
        private sealed class WebObservable : IObservable<string>
        {
            private readonly string method;
            private readonly string url;
            private readonly byte[] postData;
            private readonly Dictionary<string, string> headers;

            public WebObservable(string method, string url, byte[] postData, Dictionary<string, string> headers)
            {
                this.method = method;
                this.url = url;
                this.postData = postData;
                this.headers = headers;
            }

            public IDisposable Subscribe(IObserver<string> observer)
            {
                var request = new UnityWebRequest(url, method) { downloadHandler = new DownloadHandlerBuffer() };
                if (postData != null)
                {
                    request.uploadHandler = new UploadHandlerRaw(postData);
                }
                if (headers != null)
                {
                    foreach (var pair in headers)
                    {
                        request.SetRequestHeader(pair.Key, pair.Value);
                    }
                }
                var subscription = new Subscription();
                request.SendWebRequest().completed += operation =>
                {
                    if (subscription.disposed)
                    {
                        return;
                    }
                    if (request.error != null)
                    {
                        // A failed request reaches the observer as a plain Exception that holds
                        // only the request's error text, whereas UniRx passes a WWWErrorException.
                        observer.OnError(new Exception(request.error));
                        return;
                    }
                    observer.OnNext(request.downloadHandler.text);
                    observer.OnCompleted();
                };
                // Disposing this subscription only keeps the answer from the observer, and the
                // request still runs to its end, whereas UniRx disposes its request when the
                // subscription is cancelled.
                return subscription;
            }
        }

        /// <summary>Disposing it drops the answer of a request still on its way.</summary>
        private sealed class Subscription : IDisposable
        {
            public bool disposed;

            public void Dispose() => disposed = true;
        }
    }
}
