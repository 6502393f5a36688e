// The start: plays the Unity engine's part. It builds a scene, runs frames of 1/60 s and takes the mouse as
// typed lines: down X Y, move X Y, up (one frame each), wait S, show.
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Host
{
    public const float Frame = 1f / 60;

    public static void Main(string[] args)
    {
        if (args.Length == 0)
        {
            System.Console.WriteLine("usage: dotnet run --project host -- Dungeon|KingdomHearts [seed]");
            return;
        }
        Start(args[0], args.Length > 1 ? int.Parse(args[1]) : System.Environment.TickCount);
        string line;
        while ((line = System.Console.ReadLine()) != null) Command(line);
    }

    // Builds the scene and runs its first frame, as a new play of the game.
    public static void Start(string scene, int seed)
    {
        Engine.scenes["Dungeon"] = Scenes.Dungeon;
        Engine.scenes["KingdomHearts"] = Scenes.KingdomHearts;
        Random.InitState(seed);
        GameInfoManager.isDamaged = false;
        Input.buttonDown = Input.button = Input.buttonUp = false;
        Engine.Load(scene);
        Engine.Step(Frame);
    }

    public static void Command(string line)
    {
        string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "down":
                Input.mousePosition = Point(words);
                Input.buttonDown = Input.button = true;
                Engine.Step(Frame);
                Input.buttonDown = false;
                break;
            case "move":
                Input.mousePosition = Point(words);
                Engine.Step(Frame);
                break;
            case "up":
                Input.button = false;
                Input.buttonUp = true;
                Engine.Step(Frame);
                Input.buttonUp = false;
                break;
            case "wait":
                for (int i = (int)System.Math.Round(Number(words[1]) / Frame); i > 0; i--) Engine.Step(Frame);
                break;
            case "show":
                System.Console.Write(GameObject.Find("GameInfoManager") != null ? Scenes.DungeonView() : Scenes.BattleView());
                break;
            default:
                System.Console.WriteLine("unknown: " + line);
                break;
        }
    }

    // A field of a script, serialized or private, as the engine's loader sets it and the view reads it.
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    public static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static Vector3 Point(string[] words)
    {
        return new Vector3(Number(words[1]), Number(words[2]), 0);
    }
}
