// Stand-in for Unity's engine, not the engine: the objects, components, values and statics that
// the scripts call, behaving as Unity does. Nothing is rendered and no sound is played.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    public string name { get; set; }

    public static T Instantiate<T>(T original) where T : Object
    {
        // Only GameObjects can be instantiated here. A component throws InvalidCastException,
        // while Unity copies its GameObject and returns the copied component.
        var t = ((GameObject)(Object)original).transform;
        return Instantiate(original, t.position, t.rotation);
    }

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
        (T)(Object)Engine.Instantiate((GameObject)(Object)original, position, rotation);

    /// <summary>
    /// Only GameObjects can be destroyed here. A component throws InvalidCastException, while Unity
    /// removes just that component.
    /// </summary>
    public static void Destroy(Object obj, float t = 0) => Engine.Destroy((GameObject)obj, t);

    public static T[] FindObjectsOfType<T>() where T : Object =>
        Engine.Live().SelectMany(g => g.components.Cast<Object>().Prepend(g)).OfType<T>().ToArray();
}

public class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    internal bool active = true, inScene = true;
    public string tag = "Untagged";

    public GameObject(string name)
    {
        this.name = name;
        AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public Transform transform => (Transform)components[0];
    public GameObject gameObject => this;
    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    /// <summary>
    /// SetActive sends no OnEnable or OnDisable here, and OnDisable is never sent anywhere in this
    /// stub, unlike in Unity.
    /// </summary>
    public void SetActive(bool value) => active = value;

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        if (c is Behaviour b && b.isActiveAndEnabled) Engine.Send(b, "OnEnable");
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

    public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
        Tree(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();

    IEnumerable<GameObject> Tree(bool includeInactive) => includeInactive || activeInHierarchy
        ? transform.children.SelectMany(t => t.gameObject.Tree(includeInactive)).Prepend(this)
        : Enumerable.Empty<GameObject>();

    public static GameObject FindWithTag(string tag) => Engine.Live().FirstOrDefault(g => g.tag == tag);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
    internal Component Clone() => (Component)MemberwiseClone();
}

public class Behaviour : Component
{
    bool on = true;

    public bool enabled
    {
        get => on;
        set
        {
            var waking = value && !on;
            on = value;
            if (waking && isActiveAndEnabled) Engine.Send(this, "OnEnable");
        }
    }

    public bool isActiveAndEnabled => on && gameObject.inScene && gameObject.activeInHierarchy;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        var c = new Coroutine { owner = this, routine = routine };
        Engine.routines.Add(c);
        c.Step();
        return c;
    }
}

public class Coroutine
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal bool done;
    float until;
    int frame;

    internal bool ready => !done && frame < Time.frameCount && routine.Current switch
    {
        WaitForSeconds => Time.time >= until - 1e-4f,
        Coroutine c => c.done,
        _ => true
    };

    internal void Step()
    {
        frame = Time.frameCount;
        try { done = !routine.MoveNext(); }
        catch (Exception e) { Debug.LogException(e); done = true; }
        if (!done && routine.Current is WaitForSeconds w) until = Time.time + w.seconds;
    }
}

public class WaitForSeconds
{
    internal float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public class AsyncOperation { }

public class Transform : Component
{
    Vector3 p;
    /// <summary>
    /// Changing rotation here leaves the children where they are, unlike in Unity, where they turn
    /// with the parent.
    /// </summary>
    public Quaternion rotation = Quaternion.identity;
    internal readonly List<Transform> children = new List<Transform>();
    public Transform parent { get; private set; }

    public Vector3 position
    {
        get => p;
        set
        {
            foreach (var c in children) c.position += value - p;
            p = value;
        }
    }

    public Transform GetChild(int index) => children[index];

    public void SetParent(Transform parent)
    {
        this.parent?.children.Remove(this);
        this.parent = parent;
        parent?.children.Add(this);
    }

    public void Translate(Vector3 translation) => position += rotation * translation;
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new Vector3(0, 0);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static bool operator ==(Vector3 a, Vector3 b) { var d = a - b; return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f; }
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public override bool Equals(object o) => o is Vector3 v && this == v;
    public override int GetHashCode() => (x, y, z).GetHashCode();
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    // Unity turns about z first, then x, then y.
    public static Quaternion Euler(float x, float y, float z) => Axis(0, 1, 0, y) * Axis(1, 0, 0, x) * Axis(0, 0, 1, z);

    static Quaternion Axis(float ax, float ay, float az, float degrees)
    {
        var half = degrees * Math.PI / 360;
        var s = (float)Math.Sin(half);
        return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
        return new Vector3(r.x, r.y, r.z);
    }
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color black => new Color(0, 0, 0);
    public static Color red => new Color(1, 0, 0);
    public static Color white => new Color(1, 1, 1);
    public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
}

public struct Color32
{
    public byte r, g, b, a;
    public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
}

public class Rigidbody2D : Component { public Vector2 velocity; }

public class SpriteRenderer : Component { public Color color = Color.white; }

public class Collider2D : Behaviour { }

public class BoxCollider2D : Collider2D { public Vector2 size = new Vector2(1, 1); }

public class AudioClip : Object { public float length; }

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public float volume = 1;
    public bool isPlaying;
    /// <summary>
    /// isPlaying stays true forever here, while in Unity it turns false when the clip finishes.
    /// </summary>
    public void Play() => isPlaying = true;
}

public class AnimationClip : Object { public float length, frameRate; }

public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips; }

public class Animator : Behaviour
{
    // Replaced, not changed, so that an Instantiate copy keeps parameters of its own.
    Dictionary<string, bool> bools = new Dictionary<string, bool>();
    public RuntimeAnimatorController runtimeAnimatorController;

    public void SetBool(string name, bool value) => bools = new Dictionary<string, bool>(bools) { [name] = value };
    public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
}

public static class Input
{
    public static bool GetKey(string name) => Engine.keys.Contains(name);

    /// <summary>
    /// Any axis name other than "Horizontal" reads as vertical here, while Unity throws for an axis
    /// that isn't set up.
    /// </summary>
    public static float GetAxisRaw(string axisName) => axisName == "Horizontal"
        ? Held("d", "right") - Held("a", "left")
        : Held("w", "up") - Held("s", "down");

    static float Held(string key, string arrow) => GetKey(key) || GetKey(arrow) ? 1 : 0;
}

public static class Time
{
    /// <summary>
    /// Every frame lasts exactly 1/60 s here, while Unity's deltaTime is the measured length of the
    /// last frame.
    /// </summary>
    public static float deltaTime => 1 / 60f;
    public static float time { get; internal set; }
    public static int frameCount { get; internal set; }
}

public static class Random
{
    static System.Random random = new System.Random();

    public static void InitState(int seed) => random = new System.Random(seed);

    // min is inclusive and max exclusive; with min above max the range counts down from min.
    public static int Range(int min, int max) => min <= max ? random.Next(min, max) : min - random.Next(min - max);
}

public static class Mathf
{
    public const float Rad2Deg = 57.29578f;
    public static float Abs(float f) => Math.Abs(f);
    public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
    public static int FloorToInt(float f) => (int)Math.Floor(f);

    public static float MoveTowards(float current, float target, float maxDelta) =>
        Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogError(object message) => Console.WriteLine("Error: " + message);
    public static void LogException(Exception exception) => Console.WriteLine($"{exception.GetType().Name}: {exception.Message}");
}

public static class Application
{
    public static void Quit() => Engine.quit = true;
}

public static class Resources
{
    public static Object Load(string path, Type systemTypeInstance) =>
        Engine.assets.TryGetValue(path, out var asset) && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
}
