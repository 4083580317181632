using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example's scene through the example's own commands.</summary>
public static class Host
{
    /// <summary>The title plays, a tap starts the game and the fade ends.</summary>
    public static readonly string[] Begin = { "wait 3.2", "down 0 400 240", "up 0", "wait 1.5" };

    public static void Start(int seed, string prefsFile = null, params string[] commands)
    {
        Session.Start(seed, prefsFile);
        Run(commands);
    }

    public static void Run(params string[] commands)
    {
        foreach (var command in commands)
        {
            Session.Command(command);
        }
    }

    /// <summary>A drag of (dx, dy) pixels from the move area's centre, held for some seconds.</summary>
    public static void Walk(float dx, float dy, float seconds)
    {
        Run("down 0 228 137", $"move 0 {228 + dx} {137 + dy}", $"wait {seconds}", "up 0", "wait 1");
    }

    /// <summary>An aim of (dx, dy) pixels from the aim area's centre, then the release.</summary>
    public static void Throw(float dx, float dy)
    {
        Run("down 1 571 137", $"move 1 {571 + dx} {137 + dy}", "wait 0.2", "up 1", "wait 3");
    }

    public static T Find<T>(string name) => Engine.Find(name).GetComponent<T>();

    public static RectTransform Rect(string name) => (RectTransform)Engine.Find(name).transform;

    public static ItemDetails Item(int index) => Find<ItemDetails>("Item " + index);

    public static int Held => ((List<ItemDetails>)PlayerInventoryManager.playerInventoryManager.Get("myItems")).Count;

    /// <summary>Puts an item down where a carried item lands, as ThiefCreature.DropItem does.</summary>
    public static void Drop(int index, float x, float y)
    {
        var item = Item(index);
        item.SetPosition(new Vector2(x, y));
        item.TurnStuffOn();
        item.myMovement.GetDropped();
        Run("wait 0.1");
    }

    /// <summary>Seed 23: triangles at (3,0) and (9,0), circles at (6,0), (3,-3), (6,-3) and (9,-3).</summary>
    public static void StackFourCircles()
    {
        Start(23, null, Begin);
        Drop(1, 10, -3);
        Drop(0, 7.5f, -2);
        Drop(3, 7.5f, -3);
    }

    public static string TempPrefs()
    {
        string path = Path.GetTempFileName();
        File.Delete(path);
        return path;
    }
}
