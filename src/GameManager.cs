using UnityEngine;

/// <summary>
/// Lives for the whole game and holds the managers every screen reaches through it.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// True while a multiplayer scene runs.
    /// </summary>
    public static bool multiplayer;
    /// <summary>
    /// Game version; Photon only matches clients with the same version.
    /// </summary>
    public static string version = "1.0";

    public SettingsManager SettingsManager { get; private set; }
    public GameStatusTracker GameStatus { get; private set; }
    public SoundLoader SoundLoader { get; private set; }
    public Purchaser Purchaser { get; private set; }
    public TimeManagerWrapper TimeManagerWrapper { get; private set; }
    public AchievementsManager AchievementsManager { get; private set; }
    public Analytics Analytics { get; private set; }
    public AssetsLoaderManager AssetsLoader { get; private set; }
    /// <summary>
    /// Cross promotion shown by CrossPromoPopup; the image is shown once and then cleared.
    /// </summary>
    public Sprite PromoImage { get; set; }
    public string PromoURL { get; set; }

    private void Awake()
    {
        // A second GameManager (the main scene loaded again) gives way to the first one.
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        TextLoaderManager.ReadXML();
        SettingsManager = new SettingsManager();
        GameStatus = new GameStatusTracker();
        Purchaser = new Purchaser();
        AchievementsManager = new AchievementsManager();
        Analytics = new Analytics();
        SoundLoader = GetOrAdd<SoundLoader>();
        TimeManagerWrapper = GetOrAdd<TimeManagerWrapper>();
        AssetsLoader = GetOrAdd<AssetsLoaderManager>();
        TextLoaderManager.SetCurrentLanguage(SettingsManager.Language);
    }

    private T GetOrAdd<T>() where T : Component
    {
        T component = GetComponent<T>();
        return component != null ? component : gameObject.AddComponent<T>();
    }

    private void OnApplicationQuit()
    {
        if (GameStatus != null)
        {
            GameStatus.SaveGameStatus();
        }
    }
}
