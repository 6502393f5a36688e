// The two scenes as the engine's loader would build them from the project's classes, and their text views.
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each builder runs inside Engine.Load after the old objects are cleared. Objects enter
/// Engine.objects in creation order, which is the order Start and Update later run in and the order
/// DungeonView lists them.
/// </summary>
public static class Scenes
{
    public static void Dungeon()
    {
        // The MainCamera tag is what Camera.main searches for.
        GameObject camera = new GameObject("Main Camera", "MainCamera");
        camera.transform.position = new Vector3(3, 4.5f, -10);
        // Size 6 spans 12 world units over 720 pixels, 60 pixels per unit. So screen (0, 0) maps
        // to world (3 − 640/60, −1.5), and screen (640, 360) maps to (3, 4.5).
        camera.AddComponent<Camera>().orthographicSize = 6;

        GameObject dungeon = new GameObject("DungeonGenerator");
        DungeonGenerator dungeonGenerator = dungeon.AddComponent<DungeonGenerator>();
        // Each floor template carries its tag and a collider, so its copies are seen by
        // Physics2D.OverlapPoint and by the trigger checks.
        for (int i = 1; i <= 9; i++) Host.Set(dungeonGenerator, "floor_Land" + i, Prefab("floor_Land" + i, "Land", true));
        Host.Set(dungeonGenerator, "floor_bridge", Prefab("floor_bridge", "Bridge", true));
        GameObject sea = Prefab("floor_Sea", "Sea", true);
        sea.AddComponent<SeaScript>();
        LandChecker landChecker = sea.AddComponent<LandChecker>();
        // Both fields point at the template itself. Object.Instantiate redirects any field that
        // points at the original to the copy, so each sea copy's fields point at that copy.
        Host.Set(landChecker, "sea", sea);
        Host.Set(landChecker, "landChecker", sea);
        Host.Set(dungeonGenerator, "floor_Sea", sea);
        // The hole template is untagged and has no collider, so point and trigger checks never
        // find its copies. Tile knows it only by its name.
        dungeonGenerator.floor_hole = Prefab("floor_hole", "Untagged", false);

        GameObject player = new GameObject("Player", "Player");
        player.transform.position = new Vector3(2.5f, 1.5f, 0);
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<Animator>();
        PlayerScript playerScript = player.AddComponent<PlayerScript>();
        Host.Set(playerScript, "dungeonGenerator", dungeonGenerator);
        // Three probes on each side, 0.4 out from the player's centre.
        string[] sides = { "rightCheck", "leftCheck", "UpCheck", "BottomCheck" };
        Vector3[] outward = { new Vector3(0.4f, 0, 0), new Vector3(-0.4f, 0, 0), new Vector3(0, 0.4f, 0), new Vector3(0, -0.4f, 0) };
        for (int side = 0; side < 4; side++)
        {
            for (int k = 1; k <= 3; k++)
            {
                GameObject probe = new GameObject(sides[side] + k);
                // As children, the probes move with the player, because Transform.position adds
                // the parent's position.
                probe.transform.parent = player.transform;
                // k = 1, 2, 3 gives −0.3, 0 and 0.3. Right and left probes spread along y, up and
                // bottom probes along x, so rightCheck1 sits at (0.4, −0.3) from the centre and
                // UpCheck3 at (0.3, 0.4).
                float along = (k - 2) * 0.3f;
                probe.transform.localPosition = outward[side] + (side < 2 ? new Vector3(0, along, 0) : new Vector3(along, 0, 0));
                Host.Set(playerScript, sides[side] + k, probe);
            }
        }

        GameObject controll = new GameObject("ControllManager");
        ControllManager controllManager = controll.AddComponent<ControllManager>();
        controllManager.player = player;
        controllManager.line = controll.AddComponent<LineRenderer>();
        controllManager.puniBase = new GameObject("PuniBase");
        controllManager.puniBase.AddComponent<MeshRenderer>().enabled = false;
        Host.Set(controllManager, "playerScript", playerScript);
        // The attack template has a collider, so its copies can set off OnTriggerEnter2D with
        // objects they overlap.
        GameObject attack = Prefab("Attack", "Untagged", true);
        attack.AddComponent<AttackScript>();
        Host.Set(controllManager, "attack", attack);

        EnemyGenerator enemyGenerator = new GameObject("EnemyGenerator").AddComponent<EnemyGenerator>();
        foreach (string colour in new[] { "Blue", "Red", "Green", "Purple", "Black" })
        {
            // Enemy copies are tagged Enemy, which is how DungeonView and FindGameObjectsWithTag
            // pick them out.
            GameObject enemy = Prefab("Enemy" + colour, "Enemy", true);
            enemy.AddComponent<EnemyScript>();
            enemy.AddComponent<SpriteRenderer>();
            Host.Set(enemyGenerator, "enemy" + colour, enemy);
        }

        // Created last, so its Update runs after the others in each frame. Host's show command
        // picks DungeonView by whether this object exists.
        new GameObject("GameInfoManager").AddComponent<GameInfoManager>();
    }

    public static void KingdomHearts()
    {
        GameObject camera = new GameObject("Main Camera", "MainCamera");
        camera.transform.position = new Vector3(0, 15, 0);
        camera.transform.rotation = Quaternion.AngleAxis(90, new Vector3(1, 0, 0));
        // Turned 90° about x, the camera looks down −y, with screen up along world +z. Size 8
        // gives 45 pixels per unit, so screen (685, 360) at depth 15 maps to world (1, 0, 0).
        camera.AddComponent<Camera>().orthographicSize = 8;

        KingdomHeartsManager manager = new GameObject("KingdomHeartsManager").AddComponent<KingdomHeartsManager>();
        manager.player = new GameObject("Player");
        manager.enemy = new GameObject("Enemy");
        manager.destination = new GameObject("Destination");
        // The marker's MeshRenderer.enabled is what BattleView reports as shown or hidden.
        foreach (GameObject o in new[] { manager.player, manager.enemy, manager.destination }) o.AddComponent<MeshRenderer>();
        manager.battleStart = new GameObject("BattleStart");
        manager.battleStart.AddComponent<Animator>();
        foreach (string gauge in Gauges)
        {
            GameObject o = new GameObject(gauge);
            o.AddComponent<Image>();
            o.AddComponent<RectTransform>();
            // The field named after each gauge receives its object, so Gauges must match the
            // manager's field names exactly.
            Host.Set(manager, gauge, o);
        }
        // Only these four are set here; hp and enemyHp keep the values the manager gives them.
        foreach (string field in new[] { "maxHp", "maxEnemyHp", "redHp", "redEnemyHp" }) Host.Set(manager, field, 200f);
    }

    /// <summary>
    /// Shared by the builder above and by BattleView, which prints the gauges in this order.
    /// </summary>
    public static readonly string[] Gauges = { "lineGauge", "circleGauge", "lineRedGauge", "circleRedGauge", "enemyLineGauge", "enemyLineRedGauge" };

    // The 8 by 12 map, top row first: ~ sea, # land, = bridge, O hole; then who stands where.
    public static string DungeonView()
    {
        StringBuilder view = new StringBuilder();
        // A tile shows only when its object stands within 0.01 of one of these half-unit points.
        for (float y = 9.5f; y >= -1.5f; y--)
        {
            for (float x = -0.5f; x <= 6.5f; x++) view.Append(Tile(x, y));
            view.AppendLine();
        }
        foreach (GameObject o in Engine.objects)
        {
            // The templates are outside Engine.objects, so only live copies are listed.
            if (o.name == "Player" || o.tag == "Enemy" || o.name == "Attack") view.AppendLine(o.name + " " + Position(o));
        }
        GameInfoManager info = GameObject.Find("GameInfoManager").GetComponent<GameInfoManager>();
        // hp is private, so it is read by reflection; level and isDamaged are static.
        view.AppendLine("level " + GameInfoManager.level + " hp " + Host.Get<float>(info, "hp") + " isDamaged " + GameInfoManager.isDamaged);
        return view.ToString();
    }

    /// <summary>
    /// A hole wins at once. Otherwise land beats bridge and bridge beats sea, whatever order the
    /// objects come in: land and sea at one point give '#', and bridge and sea give '='. A point
    /// with none of these gives a space.
    /// </summary>
    public static char Tile(float x, float y)
    {
        char tile = ' ';
        foreach (GameObject o in Engine.objects)
        {
            Vector3 p = o.transform.position;
            if (Mathf.Abs(p.x - x) > 0.01f || Mathf.Abs(p.y - y) > 0.01f) continue;
            if (o.name == "floor_hole") return 'O';
            if (o.tag == "Land") tile = '#';
            else if (o.tag == "Bridge" && tile != '#') tile = '=';
            else if (o.tag == "Sea" && tile == ' ') tile = '~';
        }
        return tile;
    }

    public static string BattleView()
    {
        // GetComponent on a missing object throws here; Host calls this only when there is no
        // GameInfoManager.
        KingdomHeartsManager manager = GameObject.Find("KingdomHeartsManager").GetComponent<KingdomHeartsManager>();
        StringBuilder view = new StringBuilder();
        view.AppendLine("player " + Position(manager.player) + " enemy " + Position(manager.enemy) + " marker " + Position(manager.destination)
            + (manager.destination.GetComponent<MeshRenderer>().enabled ? " shown" : " hidden"));
        view.AppendLine("hp " + Host.Get<float>(manager, "hp") + " enemy hp " + Host.Get<float>(manager, "enemyHp") + " turn "
            + (Host.Get<bool>(manager, "attackFlag") ? "player" : Host.Get<bool>(manager, "enemyAttackFlag") ? "enemy" : "none"));
        foreach (string gauge in Gauges) view.Append(gauge + " " + Host.Get<GameObject>(manager, gauge).GetComponent<Image>().fillAmount.ToString("0.00", CultureInfo.InvariantCulture) + " ");
        return view.AppendLine().ToString();
    }

    static string Position(GameObject o)
    {
        Vector3 p = o.transform.position;
        // The invariant culture keeps a point as the decimal separator under any locale.
        return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", p.x, p.y, p.z);
    }

    // A template that stands outside the scene: it never runs and is never found.
    static GameObject Prefab(string name, string tag, bool collider)
    {
        GameObject prefab = new GameObject(name, tag);
        if (collider) prefab.AddComponent<Collider2D>();
        // The constructor has just added the template to the scene, so it is taken out here.
        // Copies made by Instantiate join the scene through the same constructor.
        Engine.objects.Remove(prefab);
        return prefab;
    }
}
