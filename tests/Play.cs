/*
 * Turns world points into typed host input lines and steps the engine for the tests, with test
 * parallelization disabled because tests share static state.
 */
using System.Globalization;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Typed lines for the host, at the screen point over a world point.
static class Play
{
    public static void Mouse(string action, Vector3 world)
    {
        Vector3 v = Camera.main.WorldToViewportPoint(world);
        // Viewport coordinates from 0 to 1 are scaled to a 1280×720 screen, and invariant culture
        // keeps '.' as the decimal point: viewport (0.5, 0.25) gives "down 640 180".
        Host.Command(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", action, v.x * 1280, v.y * 720));
    }

    public static void Click(Vector3 world)
    {
        Mouse("down", world);
        Host.Command("up");
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.Step(Host.Frame);
    }

    public static GameObject[] Tagged(string tag)
    {
        return GameObject.FindGameObjectsWithTag(tag);
    }
}
