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
}
