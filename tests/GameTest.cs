/*
 * Each test gets a host reset to the same starting state, plus helpers over it: load a scene and
 * run its first frame, look objects up by exact name, move or spawn them, aim the pointer, and
 * read fields that may be private. Console output is captured in Log, where tests search for the
 * sound and animation lines the scripts print.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The scripts share one engine, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the scenes that play/ builds and drives them through the host calls, as the start does.
/// Base is an empty spot far from the world's origin, where no tile or Chtone lies.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected static readonly Vector2 Base = new Vector2(500f, 500f);
    protected static readonly Vector2 Right = new Vector2(1f, 0f);
    protected readonly StringWriter Log = new StringWriter();
    private readonly TextWriter _console = Console.Out;

    /// <summary>
    /// Time scale, pointer and held keys live in the one shared engine, and a previous test may
    /// have paused, pointed or left a key down, so each is put back before the test runs.
    /// </summary>
    protected GameTest()
    {
        Scenes.Register();
        Console.SetOut(Log);
        Time.timeScale = 1f;
        Host.Pointer = null;
        foreach (KeyCode key in Enum.GetValues<KeyCode>())
        {
            Host.Release(key);
        }
    }

    /// <summary>
    /// Puts back the writer saved at construction, undoing the redirect into Log.
    /// </summary>
    public void Dispose() => Console.SetOut(_console);

    protected static void Load(string scene)
    {
        Host.LoadScene(scene);
        // One frame after loading lets the scene's objects start, so tests can query them at once;
        // tests that must change settings before that frame call Host.LoadScene alone.
        Host.RunFrame();
    }

    /// <summary>
    /// Names match exactly, so spawned copies are looked up with their "(Clone)" suffix.
    /// </summary>
    protected static GameObject[] All(string name) => Host.Objects.Where(go => go.name == name).ToArray();

    protected static GameObject Find(string name) => All(name).First();

    protected static T Get<T>(string name) where T : Component => Find(name).GetComponent<T>();

    protected static GameObject Player => Find("Player");

    protected static Vector2 At(Object obj) => (obj as GameObject ?? ((Component)obj).gameObject).transform.position;

    protected static void Place(GameObject go, Vector2 at) => go.transform.position = at;

    protected static GameObject Spawn(string prefab, Vector2 at) => Object.Instantiate(Scenes.Prefabs[prefab], at, Quaternion.identity);

    protected static T Spawn<T>(string prefab, Vector2 at) where T : Component => Spawn(prefab, at).GetComponent<T>();

    protected static void Point(Object obj)
    {
        Host.Pointer = At(obj);
        Host.RunFrame();
    }

    protected static string Screen() => Program.Command("show");

    protected static int Hearts => All("Heart").Length;

    protected static T Field<T>(object owner, string name)
    {
        // With DeclaredOnly, GetField sees one class at a time, so the loop climbs the base types
        // to reach private fields declared on a parent; a missing name throws rather than
        // returning a default.
        for (Type t = owner.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo field = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                return (T)field.GetValue(owner);
            }
        }

        throw new MissingFieldException(owner.GetType().Name, name);
    }

    protected static void Near(float expected, float actual, float within = 0.05f) => Assert.InRange(actual, expected - within, expected + within);
}
