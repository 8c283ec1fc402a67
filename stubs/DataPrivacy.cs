// Stand-in of the Unity Analytics data-privacy plug-in (DataPrivacy, DataPrivacyButton): the
// privacy page's address comes from the PRIVACY_URL environment variable; with none set, the
// fetch fails. Not Unity's code.
using System;

namespace UnityEngine.Analytics
{
    public static class DataPrivacy
    {
        public static void Initialize() { }

        public static void FetchPrivacyUrl(Action<string> success, Action<string> failure)
        {
            string url = Environment.GetEnvironmentVariable("PRIVACY_URL");
            if (string.IsNullOrEmpty(url)) failure("no privacy address is set (PRIVACY_URL)");
            else success(url);
        }
    }

    public static class DataPrivacyButton
    {
        public static void OpenUrl(string url) { Application.OpenURL(url); }
        public static void OnFailure(string reason) { EngineHost.Log("privacy page failed: " + reason); }
    }
}
