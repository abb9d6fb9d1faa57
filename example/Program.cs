// The start: loads the game's scene as the host does, runs the launch's daily reward check, runs
// frames, gives the first touch, plays a minute and prints what the screen would show, a line a phase.
using System;
using System.Linq;
using BeltezaGames;
using UnityEngine;

GameScene.Load();
DailyRewardController.Instance.Init();
Print("launch");
GameScene.Run(2f);
Print("prepare");
GameManager.Instance.PlayingGame();
GameScene.Run(60f);
Print("playing");

static void Print(string phase)
{
    MissileController[] missiles = UnityEngine.Object.FindObjectsOfType<MissileController>();
    string byType = string.Join("/", Enumerable.Range(0, 3).Select(type => missiles.Count(m => m.difficultyIndex == type)));
    Console.WriteLine($"{phase}: state {GameManager.Instance.GameState}, score {ScoreManager.Instance.Score}, missiles by type {byType}, "
        + $"coins {CoinManager.Instance.Coins}, reward panel {(GameScene.RewardRoot.activeSelf ? "shown" : "hidden")}, "
        + $"items {UnityEngine.Object.FindObjectsOfType<ItemController>().Length}, clouds {UnityEngine.Object.FindObjectsOfType<CloudController>().Length}, "
        + $"sky {Camera.main.backgroundColor}, music {(GameScene.Music.isPlaying ? "playing" : "off")}");
}
