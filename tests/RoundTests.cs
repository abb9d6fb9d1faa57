/*
 * Drives the game scene in simulated time with GameScene.Run, starting each test from a fresh
 * load, and checks results through the managers' Instance singletons and Fresh.Find. Tests keep
 * object references across kills and reloads to tell pooled reuse from new instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeltezaGames;
using UnityEngine;
using Xunit;
using static Fresh;

public class RoundTests
{
    [Fact]
    public void FirstTouchPlaysScoresASecondAndSpawnsMissilesItemsCloudsAndSky()
    {
        Load();
        GameScene.Run(0.1f);
        // Read before PlayingGame so the later check proves the sky colour changes during play,
        // not at start.
        Color sky = Camera.main.backgroundColor;
        GameManager.Instance.PlayingGame();
        GameScene.Run(20f);

        Assert.Equal(GameState.Playing, GameManager.Instance.GameState);
        // Score grows one point per second of play: 20 seconds give 20.
        Assert.Equal(20, ScoreManager.Instance.Score);
        // Viewport corners pushed 0.1 past each edge, in world space; each missile must sit
        // exactly on one of them, off screen.
        List<Vector2> corners = new[] { (-0.1f, -0.1f), (-0.1f, 1.1f), (1.1f, -0.1f), (1.1f, 1.1f) }
            .Select(c => (Vector2)Camera.main.ViewportToWorldPoint(new Vector2(c.Item1, c.Item2))).ToList();
        Assert.NotEmpty(Find<MissileController>());
        Assert.All(Find<MissileController>(), m => Assert.Contains((Vector2)m.transform.position, corners));
        float playerY = PlayerController.Instance.transform.position.y;
        Assert.NotEmpty(Find<ItemController>());
        Assert.All(Find<ItemController>(), item =>
        {
            Assert.Equal(0f, item.transform.position.x);
            // Items spawn at x 0, with y from 15 up to 15 above the player.
            Assert.InRange(item.transform.position.y, 15f, playerY + 15f);
        });
        Assert.InRange(Find<CloudController>().Length, 2, 5);
        Assert.NotEqual(sky, Camera.main.backgroundColor);
    }

    [Fact]
    public void MissileTypesFollowTheScoreWhileCapsAndPoolsHold()
    {
        Play(0f);
        HashSet<int> types = new HashSet<int>();
        HashSet<CloudController> clouds = new HashSet<CloudController>();
        for (int second = 1; second <= 120; second++)
        {
            GameScene.Run(1f);
            MissileController[] missiles = Find<MissileController>();
            ItemController[] items = Find<ItemController>();
            Assert.InRange(missiles.Length, 0, 5);
            // A missile's difficultyIndex never exceeds Score / 30, so at score 59 only types 0
            // and 1 are allowed and type 2 appears from score 60.
            Assert.All(missiles, m => Assert.InRange(m.difficultyIndex, 0, ScoreManager.Instance.Score / 30));
            // Shields are capped apart from the other items.
            Assert.InRange(items.Count(i => i.itemType != ItemType.Shield), 0, 5);
            Assert.InRange(items.Count(i => i.itemType == ItemType.Shield), 0, 5);
            Assert.InRange(Find<CloudController>().Length, 0, 5);
            types.UnionWith(missiles.Select(m => m.difficultyIndex));
            clouds.UnionWith(Find<CloudController>());
            // Missiles only leave by dying: clearing them makes room for the newly allowed types.
            if (second % 10 == 0)
                GameManager.Instance.KillAllMissles();
        }
        // Over 120 seconds the bound reaches 4, yet exactly types 0, 1 and 2 must have been seen.
        Assert.Equal(new[] { 0, 1, 2 }, types.OrderBy(t => t));
        // Between 2 and 5 distinct clouds over the whole run, so clouds are recycled rather than
        // created anew.
        Assert.InRange(clouds.Count, 2, 5);
    }

    [Fact]
    public void FarCloudsSwitchOffOnlyWhilePlayingAndAreReusedAhead()
    {
        Load();
        GameScene.Run(0.1f);
        CloudController cloud = Find<CloudController>().Single();
        cloud.transform.position = new Vector2(0f, 25f);
        GameScene.Run(0.1f);
        Assert.True(cloud.gameObject.activeSelf);

        GameManager.Instance.PlayingGame();
        GameScene.Run(0.1f);
        // Once playing, the far cloud goes off within 0.1 seconds and within a second returns at x
        // 0, 14 to 15 units above the player.
        Assert.False(cloud.gameObject.activeSelf);
        GameScene.Run(1f);
        Assert.True(cloud.gameObject.activeSelf);
        Assert.Equal(0f, cloud.transform.position.x);
        Assert.InRange(cloud.transform.position.y - PlayerController.Instance.transform.position.y, 14f, 15f);
    }

    [Fact]
    public void ReviveStopsSpawnersAndMusicAndContinuingRestartsThem()
    {
        Play(5f);
        GameManager.Instance.Revive();
        Assert.Equal(GameState.Revive, GameManager.Instance.GameState);
        // Music has stopped by three seconds after Revive; with missiles cleared, no new ones
        // spawn and the score stays frozen.
        GameScene.Run(0.4f);
        Assert.True(GameScene.Music.isPlaying);
        GameScene.Run(2.6f);
        Assert.False(GameScene.Music.isPlaying);
        GameManager.Instance.KillAllMissles();
        int score = ScoreManager.Instance.Score;
        GameScene.Run(3f);
        Assert.Equal(score, ScoreManager.Instance.Score);
        Assert.Empty(Find<MissileController>());

        Color sky = Camera.main.backgroundColor;
        GameManager.Instance.SetContinueGame();
        // Continuing keeps the sky colour, marks the run as revived and resumes scoring at one
        // point a second and spawning.
        Assert.Equal(sky, Camera.main.backgroundColor);
        Assert.True(GameManager.Instance.IsRevived);
        Assert.Equal(GameState.Playing, GameManager.Instance.GameState);
        GameScene.Run(3f);
        Assert.Equal(score + 3, ScoreManager.Instance.Score);
        Assert.NotEmpty(Find<MissileController>());
    }

    [Fact]
    public void GameOverStopsTheMusicAndTheReloadedScenePlaysAtOnce()
    {
        Play(2f);
        GameManager first = GameManager.Instance;
        first.GameOver();
        // GameOver raises the static restart flag, which survives the reload and lets the new
        // scene start in Playing straight away.
        Assert.True(GameManager.isRestart);
        GameScene.Run(0.6f);
        Assert.False(GameScene.Music.isPlaying);

        first.LoadScene("Game", 1f);
        // The reload waits its 1 second delay: the old manager is still the instance at 0.9
        // seconds, replaced at 1.1.
        GameScene.Run(0.9f);
        Assert.Same(first, GameManager.Instance);
        GameScene.Run(0.2f);
        Assert.NotSame(first, GameManager.Instance);
        Assert.Equal(GameState.Playing, GameManager.Instance.GameState);
    }

    [Fact]
    public void AdditiveLoadKeepsTheSceneThenHidesTheMainUI()
    {
        Load();
        // Registers a Shop scene that builds nothing, so the additive load below has a scene to
        // load.
        Host.Scenes["Shop"] = () => { };
        GameScene.Run(0.1f);
        GameManager manager = GameManager.Instance;
        manager.LoadScene("Shop", 0.5f, true);
        GameScene.Run(0.4f);
        // With a 0.5 second delay the main UI is still shown at 0.4 seconds and hidden by 0.6;
        // being additive, the manager survives.
        Assert.True(GameScene.MainUI.activeSelf);
        GameScene.Run(0.2f);
        Assert.False(GameScene.MainUI.activeSelf);
        Assert.Same(manager, GameManager.Instance);
    }

    [Fact]
    public void KilledMissilesExplodeWhereTheyAreAndBothGoBackToTheirPools()
    {
        Play(5f);
        MissileController[] missiles = Find<MissileController>();
        List<Vector2> positions = missiles.Select(m => (Vector2)m.transform.position).ToList();
        GameManager.Instance.KillAllMissles();
        Assert.All(missiles, m => Assert.False(m.gameObject.activeSelf));
        ParticleController[] explosions = Find<ParticleController>();
        // One explosion per killed missile, placed at that missile's last position; explosions are
        // gone again after 1.1 seconds.
        Assert.Equal(missiles.Length, explosions.Length);
        Assert.All(explosions, e => Assert.Contains((Vector2)e.transform.position, positions));
        GameScene.Run(1.1f);
        Assert.Empty(Find<ParticleController>());

        GameScene.Run(4f);
        MissileController[] again = Find<MissileController>();
        Assert.NotEmpty(again);
        // Pooled objects come back: as many of the new missiles as possible must be the ones
        // killed earlier, and the same for explosions.
        Assert.Equal(Math.Min(missiles.Length, again.Length), again.Count(missiles.Contains));
        GameManager.Instance.KillAllMissles();
        ParticleController[] reused = Find<ParticleController>();
        Assert.Equal(Math.Min(explosions.Length, reused.Length), reused.Count(explosions.Contains));
    }

    [Fact]
    public void StateChangesAreHeardOnRealTransitionsOnly()
    {
        List<GameState> heard = new List<GameState>();
        Action<GameState> listen = heard.Add;
        // Kept in a variable so the same delegate is removed in finally, keeping later tests from
        // adding to this list.
        GameManager.GameStateChanged += listen;
        try
        {
            Load();
            GameScene.Run(0.1f);
            GameManager.Instance.PrepareGame();
            GameManager.Instance.PlayingGame();
            GameManager.Instance.Revive();
            GameManager.Instance.GameOver();
            GameManager.Instance.GameOver();
            // The second GameOver repeats the current state and is not heard.
            Assert.Equal(new[] { GameState.Prepare, GameState.Playing, GameState.Revive, GameState.GameOver }, heard);
        }
        finally
        {
            GameManager.GameStateChanged -= listen;
        }
    }
}
