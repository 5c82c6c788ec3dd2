// Not part of any outside library: the setting that points the web services the code calls (the
// newsletter list, the survey, the analytics privacy page, user reporting and the form that
// PostRequestTest posts) at this machine.
// The request layers of the stand-ins (UnityWebRequest) and System.Net's WebRequest for http and
// https send to ServiceAddress.Local, keeping the path and query; the host written in the code is
// never contacted. The setting comes from the GAME_SERVICES_URL environment variable, else
// http://127.0.0.1:8089/; a test points it at its LocalServer.
using System;
using System.Net;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace LocalServices
{
    public static class ServiceAddress
    {
        private const string VARIABLE = "GAME_SERVICES_URL";
        private const string DEFAULT = "http://127.0.0.1:8089/";

        static ServiceAddress()
        {
            Engine.Cleared += () => Local = Default;
        }

        private static string Default => Environment.GetEnvironmentVariable(VARIABLE) ?? DEFAULT;

        public static string Local { get; set; } = Default;

        /// <summary>
        /// The address of this machine that stands for the url: Local with the url's path and query.
        /// A loopback url written in the code (a developer's own server) goes there too.
        /// </summary>
        public static Uri Resolve(string url)
        {
            var uri = new Uri(url);
            return new Uri(new Uri(Local), uri.PathAndQuery);
        }

        /// <summary>Runs when the stand-ins load, before any code can make a WebRequest.</summary>
#pragma warning disable CA2255, SYSLIB0014
        [ModuleInitializer]
        internal static void RedirectWebRequests()
        {
            WebRequest.RegisterPrefix("http://", LocalCreator.INSTANCE);
            WebRequest.RegisterPrefix("https://", LocalCreator.INSTANCE);
        }
#pragma warning restore CA2255, SYSLIB0014

        private sealed class LocalCreator : IWebRequestCreate
        {
            public static readonly LocalCreator INSTANCE = new LocalCreator();

#pragma warning disable SYSLIB0014
            public WebRequest Create(Uri uri) => WebRequest.CreateHttp(Resolve(uri.AbsoluteUri));
#pragma warning restore SYSLIB0014
        }
    }
}
