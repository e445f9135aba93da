// Stand-in for Unity's Application, SystemLanguage and Handheld: host-set values and recorded calls.
namespace UnityEngine
{
    public static class Application
    {
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string identifier { get; set; } = "com.example.flightsim";

        public static void OpenURL(string url) { Host.OpenedUrls.Add(url); }

        // Recorded for the host; the scripts hear OnApplicationQuit as they would when the app closes.
        public static void Quit()
        {
            Host.QuitCalled = true;
            Host.SendToAll("OnApplicationQuit");
        }

        internal static void Reset()
        {
            systemLanguage = SystemLanguage.English;
            identifier = "com.example.flightsim";
        }
    }

    public enum SystemLanguage
    {
        English,
        French,
        German,
        Italian,
        Portuguese,
        Spanish,
        Japanese
    }

    public static class Handheld
    {
        public static void StartActivityIndicator() { }
        public static void StopActivityIndicator() { }
    }
}
