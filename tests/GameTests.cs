/*
 * Each test builds its own scene, then drives it with typed lines through Example.Play and checks
 * the player, shots, enemy groups, HUD, background and game over. Frames turn into game time at
 * 1/60 s each, so the expected values follow from the inspector numbers set in Example.Build.
 * Statics on MainSystem, Input and Screen outlive each test, and the first frame's Start is
 * expected to set them back.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One class: the tests share the game's statics and must not run in parallel.
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets a fresh scene from Build.
    /// </summary>
    readonly MainSystem main = Example.Build();

    string Play(string line) => Example.Play(main, line);

    /// <summary>
    /// Places a group directly under enemyParent, without waiting for the spawn timer. The stub's
    /// Instantiate points the copy's enemys array at its copied children.
    /// </summary>
    Transform Spawn(int mode) => Object.Instantiate(main.enemyMasters[mode], main.enemyParent.transform).transform;

    [Fact]
    public void StartResetsAndSpawns()
    {
        MainSystem.life = Screen.width = 0;
        Assert.StartsWith("200x112", Play(""));
        Assert.Equal((3, 0), (MainSystem.life, MainSystem.score));
        Assert.Single(main.enemyParent.transform.children);
    }

    [Fact]
    public void ArrowsMoveThePlayerInsideTheScreen()
    {
        // At 60 per second, 400 frames would carry the player hundreds of units, far past the
        // edges, so only the clamped corner can be expected.
        Play("RightArrow UpArrow 400");
        Assert.Equal(new Vector3(88, 46, 0), main.player.transform.localPosition);
        Play("LeftArrow DownArrow 400");
        Assert.Equal(new Vector3(-88, -46, 0), main.player.transform.localPosition);
    }

    [Fact]
    public void PlayerSpriteCyclesAndWraps()
    {
        // 18 frames is 0.3 s, past one 0.2 s step, which gives player1. Twelve more frames make
        // 0.5 s, or two steps, and with only two sprites the index wraps back to player0.
        Assert.Contains("player1", Play("18"));
        Assert.Contains("player0", Play("12"));
    }

    [Fact]
    public void SpaceFiresOncePerDelayAndTheShotFliesRight()
    {
        var shots = main.burretParent.transform.children;
        Play("Space");
        // A shot made during Update is not in that frame's snapshot of scripts, so it has not
        // moved yet.
        Assert.Equal(main.player.transform.position, shots[0].position);
        // Six frames in all are 0.1 s, under the 0.25 s delay, so there is still only one shot.
        // Its five frames at 200 per second move it about 16.7, to x near -43.
        Play("Space 5");
        Assert.True(shots.Count == 1 && shots[0].position.x > -50);
        shots[0].localPosition = new Vector3(107, 0, 0);
        Play("");
        Assert.Empty(shots);
    }

    [Fact]
    public void GroupsSpawnAtAShrinkingIntervalAndRemoveThemselves()
    {
        Play("");
        // The first frame's spawn leaves 1 times insTimePer 0.9.
        Assert.Equal(0.9f, main.ENEMY_INS_TIME);
        main.ENEMY_INS_TIME = main.enemyInsTime = 0.46f;
        Play("60");
        Assert.Equal(0.38f, main.ENEMY_INS_TIME);

        Transform group = main.enemyParent.transform.children[0];
        Assert.InRange(group.position.y, -40, 40);
        group.GetComponent<EnemyMaster>().enemys.ToList().ForEach(Object.Destroy);
        Play("");
        Assert.False(group.gameObject);
        group = main.enemyParent.transform.children[0];
        MainSystem.life = 0;
        Play("");
        Assert.False(group.gameObject);
    }

    [Fact]
    public void EnemiesFlyByModeAndLeavePastTheLeftEdge()
    {
        Transform up = Spawn(1).children[0], down = Spawn(2).children[0];
        Play("");
        Vector3 a = up.position, b = down.position;
        Play("");
        Assert.True(up.position.x < a.x && up.position.y > a.y && down.position.x < b.x && down.position.y < b.y);

        up.localPosition = new Vector3(-9, 0, 0);
        Play("");
        Assert.False(up.GetComponent<BoxCollider2D>().enabled);
        Play("");
        Assert.True(up.GetComponent<BoxCollider2D>().enabled);
        up.localPosition = new Vector3(-229, 0, 0);
        Play("2");
        Assert.False(up.gameObject);
        Assert.Equal(0, MainSystem.score);
    }

    [Fact]
    public void AShotRemovesOneEnemyAndAContactCostsALife()
    {
        Transform group = Spawn(0);
        GameObject[] enemys = group.GetComponent<EnemyMaster>().enemys;
        Play("");
        enemys[0].transform.position = enemys[1].transform.position = new Vector3(20, 0, 0);
        enemys[2].transform.position = main.player.transform.position;
        // The shot overlaps enemys[0] and enemys[1]. Both enemy boxes come before the shot in
        // scene order, so if the first hit destroys the shot, the liveness check skips the later
        // pair and enemys[1] survives.
        Object.Instantiate(main.burretPrefab, main.burretParent.transform).transform.position = enemys[0].transform.position;
        Play("");
        Assert.Equal((false, true, false), ((bool)enemys[0], (bool)enemys[1], (bool)enemys[2]));
        Assert.Equal((0, 2, 2000), (main.burretParent.transform.children.Count, MainSystem.life, MainSystem.score));
    }

    [Fact]
    public void HudShowsScoreAndLifeIcons()
    {
        Assert.Contains("score 0 | life full full full", Play(""));
        (MainSystem.score, MainSystem.life) = (3000, 1);
        Assert.Contains("score 3000 | life full empty empty", Play(""));
        MainSystem.life = 0;
        Assert.Contains("life empty empty empty", Play(""));
    }

    [Fact]
    public void BackgroundScrollsFromItsOffsetAndWraps()
    {
        Material material = main.backGround[1].GetComponent<Image>().material;
        material.SetTextureOffset("_MainTex", new Vector2(0.95f, 0));
        // Six frames at 0.1 per second add 0.01 to the 0.95 offset. Sixty more add 0.1, which
        // reaches 1.06 and wraps to 0.06.
        Play("6");
        Assert.Equal(0.96f, material.GetTextureOffset("_MainTex").x, 3);
        Play("60");
        Assert.Equal(0.06f, main.backGroundOffset[1].x, 3);
    }

    [Fact]
    public void GameOverShowsAtNoLivesAndReturnRestarts()
    {
        Play("");
        MainSystem.score = 5000;
        Play("Return");
        Assert.Equal(5000, MainSystem.score);
        MainSystem.life = 0;
        Assert.EndsWith("GAME OVER", Play(""));
        Assert.DoesNotContain("GAME OVER", Play("Return"));
        Assert.Equal((3, 0, 0.9f), (MainSystem.life, MainSystem.score, main.ENEMY_INS_TIME));
    }
}
