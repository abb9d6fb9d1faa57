// The game's scene, built in code as its scene file would hold it: objects, components, prefabs and
// the values of their serialized fields. Scene files are not written here; this is the host's part.
using System;
using System.Collections.Generic;
using System.Reflection;
using BeltezaGames;
using BeltezaGames.UI;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the game scene in code and drives its frames. Load registers Build under the name "Game"
/// and loads it, so the stub host runs Build with loading pending and only wakes the active objects
/// once every field is set. The public static fields keep hold of the objects that Program and the
/// tests inspect afterwards: the reward panel, the day marks, the labels, and the two audio
/// sources. Run advances time in fixed 1/60 s frames through Host.Frame.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Seven amounts, one for each day mark. They are handed to the daily reward controller and
    /// also serve as the tests' expected payout by day: day 3 pays Rewards[2] = 30.
    /// </summary>
    public static readonly List<int> Rewards = new List<int> { 10, 20, 30, 40, 50, 75, 100 };
    public static GameObject MainUI, RewardRoot, NoAds;
    public static List<GameObject> DayMarks;
    public static Text Title, CoinText;
    public static AudioSource Music, Sound;

    /// <summary>Lists the scene as "Game", as the build settings do, and loads it.</summary>
    public static void Load()
    {
        // Host.Build looks the name up in Host.Scenes, so the builder has to be registered before
        // LoadScene runs.
        Host.Scenes["Game"] = Build;
        SceneManager.LoadScene("Game");
    }

    /// <summary>Runs frames of 1/60 s for the given time.</summary>
    public static void Run(float seconds)
    {
        // Rounded to whole frames: 2.1 s gives 126 frames and 0.1 s gives 6. Zero or negative time
        // runs no frames.
        for (int frame = Mathf.RoundToInt(seconds * 60f); frame > 0; frame--)
            Host.Frame(1f / 60f);
    }

    static void Build()
    {
        // This is the only camera built, so Camera.main returns it, and Program prints its
        // background colour.
        new GameObject().AddComponent<Camera>();
        GameObject firstCloud = new GameObject();
        firstCloud.AddComponent<CloudController>();
        // The Vector2 converts implicitly to the Vector3 position with z = 0.
        firstCloud.transform.position = new Vector2(2f, 4f);
        GameObject[] missiles = new GameObject[3];
        for (int index = 0; index < missiles.Length; index++)
        {
            int difficulty = index;
            // Missile prefab i gets difficultyIndex i, so the three prefabs cover 0 to 2. These
            // are the three counts Program prints by type.
            missiles[index] = Prefab<MissileController>(missile => missile.difficultyIndex = difficulty);
        }
        // Serialize writes private fields by reflection. Because Awake is deferred while the scene
        // loads, these values are in place before the GameManager wakes.
        Serialize(new GameObject().AddComponent<GameManager>(),
            ("backgroundColors", new[] { new Color(0.4f, 0.7f, 1f), new Color(1f, 0.6f, 0.4f), new Color(0.2f, 0.1f, 0.4f), new Color(0.6f, 0.9f, 0.8f) }),
            ("missileExplosionPrefab", Prefab<ParticleController>()),
            ("boostPrefab", Item(ItemType.SpeedBoost)),
            ("bombPrefab", Host.Prefab()),
            ("shieldPrefab", Item(ItemType.Shield)),
            ("missiles", missiles),
            ("CoinPrefabs", new List<GameObject> { Item(ItemType.Coin) }),
            ("firstClouds", new List<GameObject> { firstCloud }),
            ("cloudPrefabs", new[] { Prefab<CloudController>(), Prefab<CloudController>() }));
        new GameObject().AddComponent<ScoreManager>();
        new GameObject().AddComponent<CoinManager>();
        GameObject sound = new GameObject();
        // Two sources share one object. They are kept so the tests can read Sound.played and
        // Program can read Music.isPlaying.
        Music = sound.AddComponent<AudioSource>();
        Sound = sound.AddComponent<AudioSource>();
        SoundManager soundManager = sound.AddComponent<SoundManager>();
        // The clips are public fields and are assigned directly. The sources are private, so they
        // go through Serialize.
        soundManager.background = new AudioClip();
        soundManager.rewarded = new AudioClip();
        Serialize(soundManager, ("musicSource", Music), ("soundSource", Sound));
        new GameObject().AddComponent<ShareManager>();
        MainUI = new GameObject();
        // SceneLoader needs mainUI, because DisableMainUI calls SetActive on it.
        Serialize(new GameObject().AddComponent<SceneLoader>(), ("mainUI", MainUI));
        new GameObject().AddComponent<PlayerController>();

        // The daily reward panel: hidden root, seven day marks off, the coin text and the title.
        RewardRoot = new GameObject();
        // The panel starts hidden. The tests expect it to stay hidden when nothing is paid and to
        // be shown on a payout.
        RewardRoot.SetActive(false);
        DayMarks = new List<GameObject>();
        // One mark per reward, so both lists hold seven entries.
        foreach (int reward in Rewards)
        {
            DayMarks.Add(new GameObject());
            // While the scene loads, SetActive only flips the flag, and Build later wakes only
            // active objects, so the marks are left unwoken.
            DayMarks[^1].SetActive(false);
        }
        CoinText = new GameObject().AddComponent<Text>();
        // These names have to match the controller's non-public field names exactly.
        Serialize(new GameObject().AddComponent<DailyRewardController>(),
            ("DayDons", DayMarks), ("RewardsAmount", Rewards), ("root", RewardRoot), ("coinTxt", CoinText));
        // The label's term is DailyReward. The tests read Title.text after a few frames and expect
        // its translation.
        Title = Label(new GameObject(), "DailyReward");
        NoAds = new GameObject();
        NoAds.AddComponent<noadsbutton>();
        Label(NoAds, "NoAds");
    }

    /// <summary>
    /// Host.Prefab keeps the object out of the scene, so AddComponent does not wake the component
    /// and frames do not update it. setup runs before any copy is made, so Instantiate copies the
    /// configured values.
    /// </summary>
    static GameObject Prefab<T>(Action<T> setup = null) where T : Component, new()
    {
        GameObject prefab = Host.Prefab();
        T component = prefab.AddComponent<T>();
        setup?.Invoke(component);
        return prefab;
    }

    static GameObject Item(ItemType type) => Prefab<ItemController>(item => item.itemType = type);

    static Text Label(GameObject gameObject, string term)
    {
        // The term is stored on the localization script, and a Text is added last. That Text is
        // what callers get back.
        gameObject.AddComponent<LocalizationI2>()._MyLocalizedString = new LocalizedString(term);
        gameObject.AddComponent<LocalizationStaticI2>();
        return gameObject.AddComponent<Text>();
    }

    /// <summary>
    /// Only non-public instance fields are searched. A public or misspelt field makes GetField
    /// return null, and SetValue then throws a NullReferenceException. A value of the wrong type
    /// makes SetValue throw an ArgumentException.
    /// </summary>
    static void Serialize(Component component, params (string field, object value)[] fields)
    {
        foreach ((string field, object value) in fields)
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
    }
}
