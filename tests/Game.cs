/*
 * Base class for every test. Each test instance clears the shared static Runtime and installs
 * Scenes.Build as its scene builder. The helpers load a scene and advance time, count log lines
 * containing a text, and look up objects. Tests run one at a time because Runtime state is static.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test from a clean engine with the start's scenes.</summary>
public abstract class Game
{
    protected Game()
    {
        Runtime.Reset();
        Runtime.SceneBuilder = Scenes.Build;
    }

    protected static void Load(string scene, float seconds = 0.2f)
    {
        Runtime.LoadScene(scene);
        Runtime.Run(seconds);
    }

    protected static int Logged(string line)
    {
        return Runtime.Log.Count(l => l.Contains(line));
    }

    protected static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    protected static GameObject Named(string name)
    {
        return GameObject.Find(name);
    }
}
