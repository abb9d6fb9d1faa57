using UnityEngine;
using Xunit;

// Statics are shared by the game and the stand-in: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Fresh
{
    /// <summary>A first start: no saved values, no restart flag, the example's scene loaded.</summary>
    public static void Load()
    {
        PlayerPrefs.DeleteAll();
        GameManager.isRestart = false;
        GameScene.Load();
    }

    /// <summary>A first start, the first touch after Start, then the given seconds of play.</summary>
    public static void Play(float seconds)
    {
        Load();
        GameScene.Run(0.1f);
        GameManager.Instance.PlayingGame();
        GameScene.Run(seconds);
    }

    public static T[] Find<T>() where T : Component => Object.FindObjectsOfType<T>();
}
