/*
 * xUnit tests for the KingdomHearts battle scene. Each test first calls Host.Start with a fixed
 * seed, which reloads the scene and reseeds Random, because the engine's objects, time and input
 * are static and carried over from earlier tests. The tests then drive frames and clicks through
 * the Play helpers. They read the manager's private fields by name through Host.Get to check the
 * walk, the marker, the battle start, turns, hp, gauges and the resets after a defeat.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class BattleTests
{
    /// <summary>
    /// Found again on each use, so after the scene reloads it returns the new manager, not the one
    /// a test held before.
    /// </summary>
    static KingdomHeartsManager Manager => GameObject.Find("KingdomHeartsManager").GetComponent<KingdomHeartsManager>();
    static float Hp(string field) => Host.Get<float>(Manager, field);
    static float Fill(string gauge) => Host.Get<GameObject>(Manager, gauge).GetComponent<Image>().fillAmount;

    static string Turn
    {
        // The same rule BattleView prints by: attackFlag is checked first, and "none" means
        // neither flag is set.
        get { return Host.Get<bool>(Manager, "attackFlag") ? "player" : Host.Get<bool>(Manager, "enemyAttackFlag") ? "enemy" : "none"; }
    }

    // Clicks on the enemy and runs frames until the walk has brought the player within 3 units.
    static void WalkIntoBattle()
    {
        // The Animator stub appends every trigger to this list, so the walk has reached the enemy
        // once the count grows. The loop gives up after 120 frames, 2 s.
        List<string> triggers = Manager.battleStart.GetComponent<Animator>().triggers;
        int before = triggers.Count;
        Click(Manager.enemy.transform.position);
        for (int i = 0; i < 120 && triggers.Count == before; i++) Frames(1);
    }

    static void WaitForTurn(string turn)
    {
        // Runs at most 200 frames, about 3.3 s, and fails the test if the turn has not come by
        // then.
        for (int i = 0; i < 200 && Turn != turn; i++) Frames(1);
        Assert.Equal(turn, Turn);
    }

    static KingdomHeartsManager PlayersTurn()
    {
        Host.Start("KingdomHearts", 1);
        WalkIntoBattle();
        WaitForTurn("player");
        return Manager;
    }

    [Fact]
    public void K1_ClickWalksThePlayerToThePulsingMarker()
    {
        Host.Start("KingdomHearts", 1);
        KingdomHeartsManager manager = Manager;
        MeshRenderer marker = manager.destination.GetComponent<MeshRenderer>();
        // A click 0.15 from the player at the origin is expected to start no walk: the marker
        // stays hidden and the player stays put.
        Click(new Vector3(0.15f, 0, 0));
        Assert.False(marker.enabled);
        Assert.Equal(new Vector3(0, 0, 0), manager.player.transform.position);

        Click(new Vector3(-3, 0, 0));
        Assert.True(marker.enabled);
        Assert.Equal(-3f, manager.destination.transform.position.x, 3);
        // Moving 0.25 in one 1/60 s frame is 15 units per second; at that speed the remaining 2.75
        // units take 11 more frames, well inside the 20 below.
        Assert.Equal(-0.25f, manager.player.transform.position.x, 3);
        var scales = new List<float>();
        for (int i = 0; i < 20; i++)
        {
            Frames(1);
            scales.Add(manager.destination.transform.localScale.x);
        }
        Assert.Equal(0.08f, scales[0], 3);
        Assert.All(scales, s => Assert.InRange(s, 0f, 1.2f));
        // The marker's scale starts at 0.08 and never leaves 0 to 1.2. It drops under 0.1 again 13
        // to 15 frames later, one pulse.
        Assert.InRange(scales.FindIndex(1, s => s < 0.1f), 13, 15);
        Assert.Equal(new Vector3(-3, 0, 0), manager.player.transform.position);
        Assert.False(marker.enabled);

        // Frames of 50 ms make steps of 0.75, longer than the arrival window; the walk still ends.
        Click(new Vector3(0, 0, 0));
        // At 15 units per second, 20 frames of 50 ms give 1 s, so the walk of 3 units needs 4 such
        // steps.
        for (int i = 0; i < 20; i++) Engine.Step(0.05f);
        Assert.InRange(manager.player.transform.position.x, -0.01f, 0.01f);
        Assert.False(marker.enabled);
    }

    [Fact]
    public void K2_ComingNearTheEnemyStartsTheBattle()
    {
        Host.Start("KingdomHearts", 1);
        KingdomHeartsManager manager = Manager;
        WalkIntoBattle();
        Assert.Equal(new[] { "BattleStart" }, manager.battleStart.GetComponent<Animator>().triggers);
        // A battle that starts on coming within 3 units stops the player at most one step of 0.25
        // short, so from 2.75 to 3 is expected. The lower bound of 2.7 leaves some slack.
        Assert.InRange(Vector3.Distance(manager.player.transform.position, manager.enemy.transform.position), 2.7f, 3f);
        Assert.False(manager.destination.GetComponent<MeshRenderer>().enabled);
        Vector3 player = manager.player.transform.position;
        // While the battle is starting, a click neither moves the player nor shows the marker. The
        // turn stays "none" through 80 frames and becomes the player's within 10 more, by 1.5 s.
        Click(new Vector3(-5, 0, 5));
        Frames(80);
        Assert.Equal(player, manager.player.transform.position);
        Assert.False(manager.destination.GetComponent<MeshRenderer>().enabled);
        Assert.Equal("none", Turn);
        Frames(10);
        Assert.Equal("player", Turn);
    }

    [Fact]
    public void K3_EachClickLungesAndHandsTheTurnOver()
    {
        KingdomHeartsManager manager = PlayersTurn();
        Vector3 player = manager.player.transform.position, enemy = manager.enemy.transform.position;
        // The first click sends the player lunging toward the enemy: 8 frames later it is 1 to 2
        // units away. The second click brings it back to where it stood.
        Click(new Vector3(0, 0, 0));
        Frames(8);
        Assert.InRange(Vector3.Distance(manager.player.transform.position, enemy), 1f, 2f);
        Click(new Vector3(0, 0, 0));
        Frames(10);
        Assert.Equal(player, manager.player.transform.position);
        // Of 200 enemy hp, a hit is expected to take 19 to 59.
        Assert.InRange(Hp("enemyHp"), 141f, 181f);
        Frames(15);
        // The red enemy value lags behind: 15 frames after the hit it still lies above enemyHp but
        // has fallen below 199. By the enemy's turn it has caught up with enemyHp.
        Assert.InRange(Hp("redEnemyHp"), Hp("enemyHp") + 1, 199f);
        Click(new Vector3(0, 0, 0));
        Assert.Equal(enemy, manager.enemy.transform.position);
        WaitForTurn("enemy");
        Assert.Equal(Hp("enemyHp"), Hp("redEnemyHp"));
        Assert.Equal(200f, Hp("hp"));

        // On the enemy's turn the same click makes the enemy lunge toward the player's spot. The
        // enemy then returns, and the player's hp takes a hit of the same size.
        Click(new Vector3(0, 0, 0));
        Frames(8);
        Assert.InRange(Vector3.Distance(manager.enemy.transform.position, player), 1f, 2f);
        WaitForTurn("player");
        Assert.Equal(enemy, manager.enemy.transform.position);
        Assert.InRange(Hp("hp"), 141f, 181f);
    }

    [Fact]
    public void K4_GaugesShowHpAndTheEnemyBarFollowsTheEnemy()
    {
        Host.Start("KingdomHearts", 2);
        KingdomHeartsManager manager = Manager;
        Host.Set(manager, "hp", 150f);
        Host.Set(manager, "redHp", 60f);
        Host.Set(manager, "enemyHp", 50f);
        Host.Set(manager, "redEnemyHp", 120f);
        Frames(1);
        // With all maxima 200, the expected fills fit a split of hp. The line takes (hp − 100) /
        // 100, clamped to 0, and the circle takes min(hp, 100) × 0.0075. So 150 gives 0.5 and
        // 0.75, and 60 gives 0 and 0.45. The enemy bar is hp / 200: 50 gives 0.25 and 120 gives
        // 0.6.
        Assert.Equal(0.5f, Fill("lineGauge"), 3);
        Assert.Equal(0.75f, Fill("circleGauge"), 3);
        Assert.Equal(0f, Fill("lineRedGauge"), 3);
        Assert.Equal(0.45f, Fill("circleRedGauge"), 3);
        Assert.Equal(0.25f, Fill("enemyLineGauge"), 3);
        Assert.Equal(0.6f, Fill("enemyLineRedGauge"), 3);
        Vector3 enemy = manager.enemy.transform.position;
        foreach (string bar in new[] { "enemyLineGauge", "enemyLineRedGauge" })
        {
            Vector3 placed = Host.Get<GameObject>(manager, bar).GetComponent<RectTransform>().anchoredPosition;
            // The enemy bars sit 45 pixels per world unit from the enemy's x and z, one unit
            // further up in z. That is 720 pixels over the camera's 16 units.
            Assert.Equal(enemy.x * 45, placed.x, 2);
            Assert.Equal((enemy.z + 1) * 45, placed.y, 2);
        }
    }

    [Fact]
    public void K5_TheBeatenEnemyFadesAndStandsAgainAtFullHp()
    {
        KingdomHeartsManager manager = PlayersTurn();
        // With enemyHp at 10, any hit beats the enemy. The loop runs frames until its hp reaches
        // 0, for at most 60.
        Host.Set(manager, "enemyHp", 10f);
        Click(new Vector3(0, 0, 0));
        for (int i = 0; i < 60 && Hp("enemyHp") > 0; i++) Frames(1);
        Frames(45);
        Assert.Equal("none", Turn);
        // 45 frames after the defeat, the enemy's alpha is expected to be about half faded.
        Assert.InRange(manager.enemy.GetComponent<MeshRenderer>().material.color.w, 0.4f, 0.6f);
        Frames(50);
        Vector4 colour = manager.enemy.GetComponent<MeshRenderer>().material.color;
        // 50 frames later the colour is whole again, hp is full and the enemy stands more than 3
        // units away. Walking up to it fires a second BattleStart trigger.
        Assert.Equal((1f, 1f, 0f, 1f), (colour.x, colour.y, colour.z, colour.w));
        Assert.Equal(200f, Hp("enemyHp"));
        Assert.True(Vector3.Distance(manager.player.transform.position, manager.enemy.transform.position) > 3);
        Assert.Equal("none", Turn);

        WalkIntoBattle();
        Assert.Equal(2, manager.battleStart.GetComponent<Animator>().triggers.Count);
        WaitForTurn("player");
    }

    [Fact]
    public void K6_TheBeatenPlayerFadesAndTheSceneLoadsAnew()
    {
        KingdomHeartsManager manager = PlayersTurn();
        Click(new Vector3(0, 0, 0));
        WaitForTurn("enemy");
        // Dropping hp to 10 on the enemy's turn lets the enemy's next hit beat the player.
        Host.Set(manager, "hp", 10f);
        Vector3 enemy = manager.enemy.transform.position;
        Click(new Vector3(0, 0, 0));
        for (int i = 0; i < 60 && Hp("hp") > 0; i++) Frames(1);
        Frames(60);
        Assert.Equal("none", Turn);
        Assert.InRange(manager.player.GetComponent<MeshRenderer>().material.color.w, 0.2f, 0.45f);
        Frames(40);
        // The reload swaps in a new manager, with both hp values at 200, the player at the origin
        // and the enemy somewhere other than before.
        Assert.NotSame(manager, Manager);
        Assert.Equal(200f, Hp("hp"));
        Assert.Equal(200f, Hp("enemyHp"));
        Assert.NotEqual(enemy, Manager.enemy.transform.position);
        Assert.Equal(new Vector3(0, 0, 0), Manager.player.transform.position);
    }
}
