// Stand-in for the Unity engine's WWW download and its CustomYieldInstruction. Only this machine's
// files (file:// addresses) are reached; any other address ends with an error.
using System;
using System.Collections;
using System.IO;

namespace UnityEngine
{
    /// <summary>A coroutine that yields it waits until keepWaiting turns false.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public void Reset()
        {
        }
    }

    /// <summary>Reads the file at once and is done on the next frame, as a download never ends in the frame it starts.</summary>
    public class WWW : CustomYieldInstruction
    {
        private readonly byte[] bytes;
        private readonly int doneFrame = Time.frameCount + 1;

        public WWW(string url)
        {
            if (url == null || !url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                error = "Cannot reach '" + url + "': only file:// addresses are reached from here";
                return;
            }
            try
            {
                bytes = File.ReadAllBytes(new Uri(url).LocalPath);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is UriFormatException)
            {
                error = e.Message;
            }
        }

        public bool isDone => Time.frameCount >= doneFrame;

        public string error { get; }

        public Texture2D texture
        {
            get
            {
                var texture = new Texture2D(2, 2);
                if (bytes != null)
                {
                    texture.LoadImage(bytes);
                }
                return texture;
            }
        }

        public override bool keepWaiting => !isDone;
    }
}
