// Stand-in for the Google Analytics plug-in: plain, only the members the app's scripts call; page views are logged.
using UnityEngine;

/// <summary>Receives the analytics plug-in's request log lines.</summary>
public interface IGALogger
{
    void log(string data);
    void logStartRequest(string url);
    void logSuccessfulRequest(string url);
    void logFailedRequest(string url, string error);
}

namespace Google
{
#pragma warning disable CS8981 // the app calls it by this lower-case name
    public static class analytics
#pragma warning restore CS8981
    {
        public static void logPageView(string uri)
        {
            Debug.Log("analytics page view: " + uri);
        }
    }
}
