/*
 * Start runs on the first frame: it resets a score added before it, enters Prepare, and starts the
 * background clip only half a second later.
 */
using BeltezaGames;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartResetsTheScoreEntersPrepareAndPlaysTheMusicAfterHalfASecond()
    {
        Fresh.Load();
        ScoreManager.Instance.AddScore(3);
        GameScene.Run(1f / 60f);
        Assert.Equal(GameState.Prepare, GameManager.Instance.GameState);
        Assert.Equal(0, ScoreManager.Instance.Score);
        Assert.False(GameScene.Music.isPlaying);

        GameScene.Run(0.5f);
        Assert.True(GameScene.Music.isPlaying);
        Assert.Same(SoundManager.Instance.background, GameScene.Music.clip);
    }
}
