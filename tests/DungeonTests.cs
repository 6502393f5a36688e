/*
 * Tests the Dungeon scene through Host and Engine. Each test starts the scene with a fixed seed,
 * drives it with typed mouse lines and frame steps from Play, and then checks objects found by
 * name or tag, plus private fields read with Host.Get. Positions are compared exactly or to a
 * tolerance on half-unit tile centres. Tests that change the static GameInfoManager.level or the
 * console writer restore them in finally blocks, because static state outlives a test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class DungeonTests
{
    /// <summary>
    /// These look up the object by name on every use, so after each Host.Start they return the
    /// current scene's objects.
    /// </summary>
    static GameObject Player => GameObject.Find("Player");
    static DungeonGenerator Generator => GameObject.Find("DungeonGenerator").GetComponent<DungeonGenerator>();
    static GameInfoManager Info => GameObject.Find("GameInfoManager").GetComponent<GameInfoManager>();

    [Fact]
    public void D1_IslandHasBottomLandUpperLandsBridgesAndOneHole()
    {
        var fieldTypes = new HashSet<int>();
        for (int seed = 1; seed <= 6; seed++)
        {
            Host.Start("Dungeon", seed);
            fieldTypes.Add(Host.Get<int>(Generator, "fieldType"));
            // All 96 sea tiles still exist straight after start, because tiles under land are only
            // destroyed on the first frame (see D2).
            Assert.Equal(96, Tagged("Sea").Length);
            Assert.All(Tagged("Land"), land =>
            {
                Assert.InRange(land.transform.position.x, 0.5f, 5.5f);
                Assert.InRange(land.transform.position.y, 0.5f, 8.5f);
            });
            // Exactly one floor_hole must exist, and it must sit on a land or bridge tile above
            // the horizontalBoarder row.
            Vector3 hole = Assert.Single(Engine.objects, o => o.name == "floor_hole").transform.position;
            Assert.Equal('#', LandOrBridge(hole.x, hole.y));
            Assert.True(hole.y > Host.Get<int>(Generator, "horizontalBoarder"));

            // Land and bridge tiles lead from the player's tile to every tile of the upper-left land.
            var reached = new HashSet<(float, float)>();
            var next = new Queue<(float x, float y)>();
            // The walk starts at the player's tile centre and steps one unit in four directions.
            next.Enqueue((2.5f, 1.5f));
            while (next.Count > 0)
            {
                var (x, y) = next.Dequeue();
                // reached.Add both marks a tile and rejects repeats, so the walk ends once every
                // connected tile has been visited.
                if (LandOrBridge(x, y) == ' ' || !reached.Add((x, y))) continue;
                next.Enqueue((x + 1, y)); next.Enqueue((x - 1, y)); next.Enqueue((x, y + 1)); next.Enqueue((x, y - 1));
            }
            // The list values are tile corners, so subtracting 0.5 gives the tile centre: x 3 and
            // y 7 become (2.5, 6.5). Every pairing of the two lists must be reached.
            foreach (int x in Host.Get<List<int>>(Generator, "landUpperLeftX"))
            {
                foreach (int y in Host.Get<List<int>>(Generator, "landUpperLeftY")) Assert.Contains((x - 0.5f, y - 0.5f), reached);
            }
        }
        Assert.Equal(new[] { 2, 3 }, fieldTypes.OrderBy(t => t));
    }

    /// <summary>
    /// Uses exact Vector3 equality with z 0, so a tile off the half-unit grid or with a nonzero z
    /// reads as ' '.
    /// </summary>
    static char LandOrBridge(float x, float y)
    {
        return Engine.objects.Any(o => (o.tag == "Land" || o.tag == "Bridge") && o.transform.position == new Vector3(x, y, 0)) ? '#' : ' ';
    }

    [Fact]
    public void D2_SeaUnderLandAndBridgesGoesAndTheSeaAroundStays()
    {
        // Console output is captured so that the "Destroy" lines written during the run can be
        // counted; the finally block puts the writer back.
        TextWriter console = System.Console.Out;
        StringWriter log = new StringWriter();
        System.Console.SetOut(log);
        try
        {
            Host.Start("Dungeon", 2);
            // Distinct collapses a land and a bridge on the same tile into one position.
            var covered = Engine.objects.Where(o => o.tag == "Land" || o.tag == "Bridge").Select(o => o.transform.position).Distinct().ToList();
            // Before any frame, each sea collider is disabled exactly where land or a bridge
            // covers it, and enabled everywhere else.
            Assert.All(Tagged("Sea"), sea => Assert.Equal(!covered.Contains(sea.transform.position), sea.GetComponent<Collider2D>().enabled));
            Frames(1);
            // After one frame each covered sea tile is gone, with one Destroy line per tile: for
            // example, 30 covered tiles leave 66 sea tiles.
            Assert.Equal(96 - covered.Count, Tagged("Sea").Length);
            Assert.DoesNotContain(Tagged("Sea"), sea => covered.Contains(sea.transform.position));
            Assert.Equal(covered.Count, log.ToString().Split('\n').Count(line => line.Trim() == "Destroy"));
        }
        finally
        {
            System.Console.SetOut(console);
        }
    }

    [Fact]
    public void D3_DragWalksThePlayerTowardThePointer()
    {
        Host.Start("Dungeon", 1);
        Vector3 start = Player.transform.position;
        Animator animator = Player.GetComponent<Animator>();
        ControllManager controll = GameObject.Find("ControllManager").GetComponent<ControllManager>();
        // The drag starts on the player, and each one-unit pointer offset sets the Animator
        // integer "Player": up 2, left 3, down 4, right 1.
        Mouse("down", start);
        Mouse("move", start + new Vector3(0, 1, 0));
        Assert.Equal(2, animator.integers["Player"]);
        Mouse("move", start + new Vector3(-1, 0, 0));
        Assert.Equal(3, animator.integers["Player"]);
        Mouse("move", start + new Vector3(0, -1, 0));
        Assert.Equal(4, animator.integers["Player"]);
        Mouse("move", start + new Vector3(1, 0, 0));
        Assert.Equal(1, animator.integers["Player"]);
        // The marker stays at the press point, while the line runs from the press point (index 0)
        // to the pointer (index 1).
        Assert.True(controll.puniBase.GetComponent<MeshRenderer>().enabled);
        Assert.Equal(start.x, controll.puniBase.transform.position.x, 3);
        Assert.Equal(start.x + 1, controll.line.positions[1].x, 3);
        Assert.Equal(start.x, controll.line.positions[0].x, 3);

        float x = Player.transform.position.x;
        Host.Command("wait 0.4");
        // One unit in 0.4 s is about 2.5 units a second, checked to one decimal place.
        Assert.Equal(x + 1f, Player.transform.position.x, 1);
        // With the pointer only 0.05 from the press point, the player does not move.
        Mouse("move", start + new Vector3(0.05f, 0, 0));
        x = Player.transform.position.x;
        Host.Command("wait 0.2");
        Assert.Equal(x, Player.transform.position.x);

        Mouse("move", start + new Vector3(1, 0, 0));
        // Releasing stops the player and hides the marker even though the pointer was still
        // offset.
        Host.Command("up");
        x = Player.transform.position.x;
        Host.Command("wait 0.2");
        Assert.Equal(x, Player.transform.position.x);
        Assert.False(controll.puniBase.GetComponent<MeshRenderer>().enabled);
    }

    [Fact]
    public void D4_TheCoastStopsOnlyTheAxisThatPointsIntoTheSea()
    {
        for (int seed = 1; seed <= 3; seed++)
        {
            Host.Start("Dungeon", seed);
            Vector3 start = Player.transform.position;
            // The leftmost land tile on the player's row, minus half a tile, gives the coast edge:
            // land at 0.5 gives an edge at 0.
            float leftCoast = Tagged("Land").Where(o => o.transform.position.y == start.y).Min(o => o.transform.position.x) - 0.5f;
            float bottomCoast = Tagged("Land").Where(o => o.transform.position.x == start.x).Min(o => o.transform.position.y) - 0.5f;
            Mouse("down", start);
            Mouse("move", start + new Vector3(-1, -1, 0));
            // Dragging diagonally into the sea for 120 frames must never leave the player on a '~'
            // tile; flooring plus 0.5 maps 2.73 to the tile centre 2.5.
            for (int frame = 0; frame < 120; frame++)
            {
                Frames(1);
                Vector3 p = Player.transform.position;
                Assert.NotEqual('~', Scenes.Tile((float)System.Math.Floor(p.x) + 0.5f, (float)System.Math.Floor(p.y) + 0.5f));
            }
            // The player ends 0.4 inside each coast, checked separately on each axis.
            Assert.Equal(leftCoast + 0.4f, Player.transform.position.x, 0.05f);
            Assert.Equal(bottomCoast + 0.4f, Player.transform.position.y, 0.05f);
        }
    }

    [Fact]
    public void D5_TapAfterADragAttacksAlongTheLastDrag()
    {
        Host.Start("Dungeon", 1);
        Vector3 start = Player.transform.position;
        // A tap with no earlier drag creates no attack.
        Click(start);
        Assert.DoesNotContain(Engine.objects, o => o.name == "Attack");

        Mouse("down", start);
        Mouse("move", start + new Vector3(0, 1, 0));
        Host.Command("up");
        Vector3 player = Player.transform.position;
        GameObject enemy = Tagged("Enemy")[0];
        enemy.transform.position = player + new Vector3(0, 1.5f, 0);
        // The tap lies two units to the right, yet the attack appears one unit above the player
        // along the last drag, and the enemy 1.5 above is removed at once.
        Click(start + new Vector3(2, 0, 0));
        GameObject attack = Assert.Single(Engine.objects, o => o.name == "Attack");
        Assert.Equal(player + new Vector3(0, 1, 0), attack.transform.position);
        Assert.DoesNotContain(enemy, Engine.objects);
        // The attack is still present after 0.2 s and gone by 0.3 s.
        Host.Command("wait 0.2");
        Assert.Contains(attack, Engine.objects);
        Host.Command("wait 0.1");
        Assert.DoesNotContain(attack, Engine.objects);
    }

    static readonly Vector3[] Corners = { new Vector3(0, 0, 0), new Vector3(0, 9, 0), new Vector3(6, 0, 0), new Vector3(6, 9, 0) };

    // Runs frames until a new enemy stands in the scene; returns how many it took.
    static int NextSpawn(out GameObject enemy)
    {
        // The snapshot covers every object before stepping, so only an enemy created afterwards
        // counts. The loop has no frame cap.
        var seen = new HashSet<GameObject>(Engine.objects);
        for (int frames = 1; ; frames++)
        {
            Frames(1);
            enemy = Tagged("Enemy").FirstOrDefault(e => !seen.Contains(e));
            if (enemy != null) return frames;
        }
    }

    [Fact]
    public void D6_EnemiesSpawnAtTheCornersInTheLevelsColour()
    {
        try
        {
            Host.Start("Dungeon", 4);
            GameObject enemy = Assert.Single(Tagged("Enemy"));
            Assert.Contains(enemy.transform.position, Corners);
            Assert.Equal("EnemyBlue", enemy.name);
            // Changing the static level mid-scene sets the name of the next spawn.
            foreach (var (level, colour) in new[] { (2, "EnemyBlue"), (3, "EnemyRed"), (5, "EnemyGreen"), (7, "EnemyPurple"), (9, "EnemyBlack") })
            {
                GameInfoManager.level = level;
                // The range allows one frame of slack either side of 165.
                Assert.InRange(NextSpawn(out enemy), 164, 166);
                Assert.Contains(enemy.transform.position, Corners);
                Assert.Equal(colour, enemy.name);
            }
        }
        finally
        {
            // level is static, so it is reset for the tests that follow.
            GameInfoManager.level = 1;
        }
    }

    [Fact]
    public void D7_EnemiesChaseThePlayerAndAHitRemovesThemAll()
    {
        Host.Start("Dungeon", 4);
        GameObject enemy = Tagged("Enemy")[0];
        float distance = Vector3.Distance(enemy.transform.position, Player.transform.position);
        Host.Command("wait 1");
        // The enemy closes 0.75 units of distance in one second.
        Assert.Equal(distance - 0.75f, Vector3.Distance(enemy.transform.position, Player.transform.position), 0.02f);
        int enemies = 0;
        // enemies keeps the count from the frame before the hit. There is no frame cap, so the
        // loop only ends when a hit occurs.
        while (!GameInfoManager.isDamaged)
        {
            enemies = Tagged("Enemy").Length;
            Frames(1);
        }
        // At least two enemies existed before the hit, the hit removed every one of them, and hp
        // is 900 afterwards.
        Assert.True(enemies >= 2);
        Assert.Empty(Tagged("Enemy"));
        Assert.Equal(900f, Host.Get<float>(Info, "hp"));
    }

    [Fact]
    public void EnemiesAtHighLevelsSpawnEverySecondAndWalkAtThreeUnitsASecond()
    {
        try
        {
            // The level is set before Start so that the first spawn already uses level 10.
            GameInfoManager.level = 10;
            Host.Start("Dungeon", 5);
            GameObject enemy;
            Assert.InRange(NextSpawn(out enemy), 59, 61);
            Vector3 spawn = enemy.transform.position;
            Frames(10);
            // 0.5 units over 10 frames is 0.05 units per frame.
            Assert.Equal(0.5f, Vector3.Distance(spawn, enemy.transform.position), 0.01f);
        }
        finally
        {
            GameInfoManager.level = 1;
        }
    }

    [Fact]
    public void D8_ADamagedPlayerBlinksAndIgnoresTheMouseForOneSecond()
    {
        Host.Start("Dungeon", 1);
        SpriteRenderer sprite = Player.GetComponent<SpriteRenderer>();
        MeshRenderer marker = GameObject.Find("PuniBase").GetComponent<MeshRenderer>();
        Vector3 start = Player.transform.position;
        Mouse("down", start);
        Mouse("move", start + new Vector3(1, 0, 0));
        // An enemy is placed 0.5 units above the player while the drag is still held.
        Tagged("Enemy")[0].transform.position = Player.transform.position + new Vector3(0, 0.5f, 0);
        Frames(1);
        Assert.True(GameInfoManager.isDamaged);
        Frames(1);
        // The frame after the hit shows the sprite with alpha 0 and the marker hidden.
        Assert.Equal(0f, sprite.color.w);
        Assert.False(marker.enabled);
        float x = Player.transform.position.x;
        Mouse("move", start + new Vector3(1, 0.5f, 0));
        // Alpha flips every 6 frames while the player is damaged.
        Frames(6);
        Assert.Equal(1f, sprite.color.w);
        Frames(6);
        Assert.Equal(0f, sprite.color.w);
        Host.Command("up");
        // A new drag during damage neither moves the player nor shows the marker.
        Mouse("down", Player.transform.position);
        Mouse("move", Player.transform.position + new Vector3(1, 0, 0));
        Assert.Equal(x, Player.transform.position.x);
        Assert.False(marker.enabled);

        Host.Command("up");
        // After one second the damage clears, alpha returns to 1, and a drag moves the player more
        // than 0.4 units in 0.2 s.
        Host.Command("wait 1");
        Assert.False(GameInfoManager.isDamaged);
        Assert.Equal(1f, sprite.color.w);
        Mouse("down", Player.transform.position);
        Mouse("move", Player.transform.position + new Vector3(1, 0, 0));
        Host.Command("wait 0.2");
        Assert.True(Player.transform.position.x > x + 0.4f);
    }
}
