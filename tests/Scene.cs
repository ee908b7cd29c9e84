using System;
using System.IO;
using System.Linq;
using FistVR;
using UnityEngine;
using Xunit;

// The engine stand-in's scene is shared: no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's part that the tests share: a fresh scene with the player and the scene settings,
/// objects that play a prefab, frames, and what the mods and the stand-ins wrote to the console.
/// </summary>
static class Scene
{
    public static StringWriter Log;
    public static Transform Head;

    public static void Load()
    {
        Host.Reset();
        Log = new StringWriter();
        Console.SetOut(Log);
        var rig = new GameObject("Player");
        Head = Child(rig, "Head").transform;
        Head.position = new Vector3(0, 1.7f, 0);
        GM.CurrentPlayerBody = rig.AddComponent<FVRPlayerBody>();
        GM.CurrentPlayerBody.Head = Head;
        GM.CurrentMovementManager = rig.AddComponent<FVRMovementManager>();
        GM.CurrentMovementManager.Head = Head;
        GM.CurrentSceneSettings = new GameObject("SceneSettings").AddComponent<FVRSceneSettings>();
    }

    public static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>Wires each named GameObject field to a new part of the component's prefab, as the editor would.</summary>
    public static void Parts(Component c, params string[] fields)
    {
        foreach (string field in fields) c.GetType().GetField(field).SetValue(c, Child(c.gameObject, field));
    }

    /// <summary>Puts a copy of the prefab into the scene, as the game does, and returns its T.</summary>
    public static T Play<T>(GameObject prefab) => UnityEngine.Object.Instantiate(prefab).GetComponent<T>();

    public static void Run(float seconds, float frame = 0.02f)
    {
        for (int i = 0; i < Math.Round(seconds / frame); i++) Host.Frame(frame);
    }

    /// <summary>The objects of that name in the scene.</summary>
    public static GameObject[] Named(string name) =>
        Resources.FindObjectsOfTypeAll(typeof(Transform)).Select(t => ((Transform)t).gameObject).Where(g => g.name == name).ToArray();

    public static int Count(string text) => Log.ToString().Split(text).Length - 1;
}
