// Stand-in for Unity's engine, not the engine: the frame loop that the host (the start, the tests)
// drives, with the scene, the assets, the held keys, physics triggers, coroutines and destroys.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
    public static readonly HashSet<string> keys = new HashSet<string>();
    public static bool quit;
    public static string scene;
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<Coroutine> routines = new List<Coroutine>();
    internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
    static readonly Dictionary<GameObject, float> destroys = new Dictionary<GameObject, float>();
    static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
    internal static string pending;

    public static void Reset()
    {
        Clear();
        scenes.Clear();
        assets.Clear();
        keys.Clear();
        quit = false;
        scene = null;
        Time.frameCount = 0;
        Time.time = 0;
    }

    public static void AddScene(string name, Action build) => scenes[name] = build;

    public static void AddAsset(string path, Object asset) => assets[path] = asset;

    // Takes an object out of the scene to serve as a prefab: it gets no messages and outlives scene loads.
    public static GameObject Prefab(GameObject template)
    {
        Remove(template);
        return template;
    }

    public static void Load(string name)
    {
        Clear();
        scene = name;
        scenes[name]();
    }

    public static void Run(float seconds, string held = "")
    {
        keys.Clear();
        foreach (var k in held) keys.Add(k.ToString());
        for (int i = 0; i < Math.Round(seconds * 60) && !quit; i++) Frame();
        keys.Clear();
    }

    public static void Frame()
    {
        Time.frameCount++;
        Time.time = Time.frameCount * Time.deltaTime;
        // FixedUpdate runs exactly once per frame here, with Time.deltaTime, while Unity runs it
        // on its own fixed timestep, zero or more times a frame.
        Each("FixedUpdate");
        foreach (var body in Live().Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b != null))
            body.transform.position += (Vector3)body.velocity * Time.deltaTime;
        // Here any two enabled, overlapping box colliders get OnTriggerEnter2D, with no
        // Rigidbody2D or trigger flag needed as Unity requires; OnTriggerStay2D and
        // OnTriggerExit2D are never sent.
        Collide();
        Each("Update");
        foreach (var c in routines.ToArray())
        {
            if (!c.owner.gameObject.inScene || !c.owner.gameObject.activeInHierarchy) c.done = true;
            else if (c.ready) c.Step();
        }
        routines.RemoveAll(c => c.done);
        foreach (var d in destroys.Where(d => d.Value <= Time.time + 1e-4f).ToList())
        {
            destroys.Remove(d.Key);
            d.Key.transform.SetParent(null);
            Remove(d.Key);
        }
        if (pending != null) Load(pending);
    }

    internal static IEnumerable<GameObject> Live() => objects.ToArray().Where(g => g.inScene && g.activeInHierarchy);

    internal static void Send(Component target, string message, params object[] args)
    {
        var method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        try { method?.Invoke(target, args); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
    }

    internal static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var map = new Dictionary<Object, Object>();
        var copy = Copy(original, null, map);
        copy.name += "(Clone)";
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        foreach (var c in map.Values.OfType<Component>()) Remap(c, map);
        // Only OnEnable is sent to the copy; Awake is never sent by this stub, unlike in Unity.
        foreach (var b in map.Values.OfType<Behaviour>().Where(b => b.isActiveAndEnabled)) Send(b, "OnEnable");
        return copy;
    }

    internal static void Destroy(GameObject g, float t) =>
        destroys[g] = Math.Min(destroys.TryGetValue(g, out var at) ? at : float.MaxValue, Time.time + t);

    static void Each(string message)
    {
        foreach (var b in Live().SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray()).Where(b => b.isActiveAndEnabled))
        {
            if (!b.started)
            {
                b.started = true;
                Send(b, "Start");
            }
            Send(b, message);
        }
    }

    static void Collide()
    {
        var boxes = Live().Select(g => g.GetComponent<BoxCollider2D>()).Where(c => c != null && c.enabled).ToList();
        var now = new HashSet<(Collider2D, Collider2D)>();
        for (int i = 0; i < boxes.Count; i++)
            for (int j = i + 1; j < boxes.Count; j++)
            {
                BoxCollider2D a = boxes[i], b = boxes[j];
                var d = a.transform.position - b.transform.position;
                if (Math.Abs(d.x) >= (a.size.x + b.size.x) / 2 || Math.Abs(d.y) >= (a.size.y + b.size.y) / 2) continue;
                now.Add((a, b));
                if (touching.Contains((a, b))) continue;
                Trigger(a, b);
                Trigger(b, a);
            }
        touching = now;
    }

    static void Trigger(Collider2D collider, Collider2D other)
    {
        foreach (var b in collider.gameObject.components.OfType<MonoBehaviour>().ToArray().Where(b => b.isActiveAndEnabled))
            Send(b, "OnTriggerEnter2D", other);
    }

    static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
    {
        var copy = new GameObject(original.name) { tag = original.tag, active = original.active };
        map[original] = copy;
        map[original.transform] = copy.transform;
        copy.transform.SetParent(parent);
        copy.transform.position = original.transform.position;
        copy.transform.rotation = original.transform.rotation;
        foreach (var c in original.components.Skip(1))
        {
            var clone = c.Clone();
            clone.gameObject = copy;
            copy.components.Add(clone);
            map[c] = clone;
        }
        foreach (var child in original.transform.children) Copy(child.gameObject, copy.transform, map);
        return copy;
    }

    // Fields that point into the original's hierarchy point into the copy's.
    static void Remap(Component c, Dictionary<Object, Object> map)
    {
        for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (f.GetValue(c) is Object o && map.TryGetValue(o, out var mapped)) f.SetValue(c, mapped);
    }

    static void Remove(GameObject g)
    {
        g.inScene = false;
        objects.Remove(g);
        foreach (var child in g.transform.children) Remove(child.gameObject);
    }

    static void Clear()
    {
        foreach (var g in objects) g.inScene = false;
        objects.Clear();
        routines.Clear();
        destroys.Clear();
        touching.Clear();
        pending = null;
    }
}
