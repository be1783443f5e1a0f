// Stands in for the Unity engine: objects, components, their lifecycle and 2D physics in this process;
// what would be drawn or heard is printed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class SerializeField : Attribute { }
public class ExecuteInEditMode : Attribute { }
public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

public class Object
{
    internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    public string name;
    internal bool destroyed;

    static bool Dead(Object o) => (object)o == null || o.destroyed;
    public static implicit operator bool(Object o) => !Dead(o);
    public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : (object)a == b;
    public static bool operator !=(Object a, Object b) => !(a == b);

    /// <summary>
    /// Destruction here is immediate and assumes a GameObject. Unity delays it to the end of the
    /// frame and, given a component, removes just that component, where this cast would throw.
    /// </summary>
    public static void Destroy(Object obj)
    {
        foreach (var g in ((GameObject)obj).Tree())
        {
            GameObject.all.Remove(g);
            g.destroyed = true;
            g.components.ForEach(c => c.destroyed = true);
        }
    }

    // One scene, never unloaded.
    public static void DontDestroyOnLoad(Object target) { }

    public static T[] FindObjectsOfType<T>() where T : Object => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

    /// <summary>
    /// Unlike Unity, the copy keeps the original name without "(Clone)", and no Awake runs here
    /// even when the copy is active, since its awoken and started flags are copied from the
    /// original.
    /// </summary>
    public static GameObject Instantiate(GameObject original)
    {
        var copies = new Dictionary<Object, Object>();
        foreach (var g in original.Tree())
        {
            var copy = (GameObject)g.MemberwiseClone();
            copies[g] = copy;
            copy.components = g.components.Select(c => (Component)(copies[c] = (Component)c.MemberwiseClone())).ToList();
            GameObject.all.Add(copy);
        }
        foreach (var o in copies.Values)
            for (var t = o.GetType(); t != null; t = t.BaseType)
                foreach (var f in t.GetFields(Members | BindingFlags.DeclaredOnly))
                    if (f.GetValue(o) is Object v && copies.TryGetValue(v, out var c))
                        f.SetValue(o, c);
        return (GameObject)copies[original];
    }
}

public class GameObject : Object
{
    internal static List<GameObject> all = new();
    internal List<Component> components = new();
    bool active = true;
    public Transform transform;
    public string tag;
    public int layer;

    public GameObject(string name)
    {
        this.name = name;
        all.Add(this);
        transform = AddComponent<Transform>();
    }

    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    /// <summary>
    /// Only a pending Awake is run here. Unity also calls OnEnable and OnDisable.
    /// </summary>
    public void SetActive(bool value)
    {
        active = value;
        foreach (var b in InTree<MonoBehaviour>())
            b.Wake();
    }

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        (c as MonoBehaviour)?.Wake();
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    internal List<T> InTree<T>() => Tree().SelectMany(g => g.components).OfType<T>().ToList();

    internal IEnumerable<GameObject> Children => all.Where(g => g.transform.parent == transform);

    internal List<GameObject> Tree() => Children.SelectMany(g => g.Tree()).Prepend(this).ToList();
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag { get => gameObject.tag; set => gameObject.tag = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    internal bool awoken, started;

    internal void Call(string method) => GetType().GetMethod(method, Members)?.Invoke(this, null);

    internal void Wake()
    {
        if (awoken || !gameObject.activeInHierarchy)
            return;
        awoken = true;
        Call("Awake");
    }
}

public class ScriptableObject : Object { }

public class Transform : Component
{
    /// <summary>
    /// Each position is stored on its own transform, so moving a parent does not move its children,
    /// unlike Unity.
    /// </summary>
    public Vector3 position, eulerAngles;
    public Transform parent;

    public Transform GetChild(int index) => gameObject.Children.ElementAt(index).transform;
}

// Unity's frames: Start before the first Update, FixedUpdate, the physics step, Update, LateUpdate.
public static class PlayerLoop
{
    public static void Run(int frames)
    {
        for (; frames > 0; frames--)
        {
            foreach (var b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            Each("FixedUpdate");
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
                body.Step();
            Each("Update");
            Each("LateUpdate");
        }
    }

    static void Each(string method)
    {
        foreach (var b in Object.FindObjectsOfType<MonoBehaviour>())
            if (b)
                b.Call(method);
    }
}

/// <summary>
/// Always 0.02 here, Unity's default fixed step, and FixedUpdate runs exactly once per frame. In
/// Unity deltaTime follows real frame time, and FixedUpdate may run zero or several times in a
/// frame.
/// </summary>
public static class Time { public static float deltaTime => 0.02f; }

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogError(object message) => Console.WriteLine("Error: " + message);
    public static void DrawLine(Vector3 start, Vector3 end, Color color) => Console.WriteLine($"line {start} {end} {color}");
}

public static class Application
{
    public static string dataPath = "Assets";
    public static void OpenURL(string url) => Console.WriteLine("Open " + url);
}

public static class Mathf { public static float Min(float a, float b) => Math.Min(a, b); }

public record struct Vector2(float x, float y)
{
    public static Vector2 down => new(0, -1);
    /// <summary>
    /// A zero vector gives NaN components here, whereas Unity returns a zero vector.
    /// </summary>
    public Vector2 normalized => this * (1 / MathF.Sqrt(x * x + y * y));
    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y);
}

public record struct Vector3(float x, float y, float z = 0)
{
    public static Vector3 up => new(0, 1);
    public static Vector3 zero => new(0, 0);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public record struct Quaternion(Vector3 v, float w)
{
    public static Quaternion AngleAxis(float angle, Vector3 axis) =>
        new(axis * (MathF.Sin(angle * MathF.PI / 360) / MathF.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z)), MathF.Cos(angle * MathF.PI / 360));

    public static Vector3 operator *(Quaternion q, Vector3 p) => p + Cross(q.v, p) * (2 * q.w) + Cross(q.v, Cross(q.v, p)) * 2;

    static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
}

public record struct Color(float r, float g, float b, float a)
{
    public static Color red => new(1, 0, 0, 1);
    public static Color green => new(0, 1, 0, 1);
    public static Color grey => new(.5f, .5f, .5f, 1);
    public static Color white => new(1, 1, 1, 1);
    public override string ToString() => $"RGBA({r:F2}, {g:F2}, {b:F2}, {a:F2})";
}

public record struct Color32(byte r, byte g, byte b, byte a)
{
    static byte Byte(float f) => (byte)MathF.Round(Math.Clamp(f, 0, 1) * 255);
    public static implicit operator Color(Color32 c) => new(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    public static implicit operator Color32(Color c) => new(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a));
}

public class SpriteRenderer : Component { public Color color; }

public class Texture2D : Object { }

public class AudioClip : Object { }

public class AudioSource : Component
{
    public float volume, pitch;
    public void PlayOneShot(AudioClip clip) => Console.WriteLine($"Play {clip.name} volume {volume} pitch {pitch}");
}

public enum ForceMode2D { Impulse }

public struct LayerMask
{
    int mask;
    public static implicit operator int(LayerMask m) => m.mask;
    public static implicit operator LayerMask(int mask) => new() { mask = mask };
}

public class BoxCollider2D : Component { public Vector2 size; }

public class Rigidbody2D : Component
{
    public Vector2 velocity;

    public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force;

    // Falls, and stops on a box it falls onto.
    internal void Step()
    {
        velocity.y -= 9.81f * Time.deltaTime;
        var box = GetComponent<BoxCollider2D>();
        var next = transform.position + (Vector3)(velocity * Time.deltaTime);
        var bottom = transform.position.y - box.size.y / 2;
        foreach (var c in FindObjectsOfType<BoxCollider2D>())
        {
            var top = c.transform.position.y + c.size.y / 2;
            if (c != box && velocity.y < 0 && bottom >= top - .01f && next.y - box.size.y / 2 < top
                && Math.Abs(next.x - c.transform.position.x) < (box.size.x + c.size.x) / 2)
            {
                next.y = top + box.size.y / 2;
                velocity.y = 0;
            }
        }
        transform.position = next;
    }
}

public struct RaycastHit2D
{
    public BoxCollider2D collider;
    public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
}

public static class Physics2D
{
    /// <summary>
    /// The angle is ignored, and the first overlapping collider in scene order is returned. Unity
    /// returns the nearest hit along the direction.
    /// </summary>
    public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
    {
        var end = origin + direction.normalized * distance;
        foreach (var c in Object.FindObjectsOfType<BoxCollider2D>())
        {
            var at = c.transform.position;
            if ((layerMask >> c.gameObject.layer & 1) == 1 && Overlap(origin.x, end.x, size.x, at.x, c.size.x) && Overlap(origin.y, end.y, size.y, at.y, c.size.y))
                return new RaycastHit2D { collider = c };
        }
        return default;
    }

    static bool Overlap(float from, float to, float size, float center, float width) =>
        Math.Min(from, to) - size / 2 < center + width / 2 && Math.Max(from, to) + size / 2 > center - width / 2;
}

public struct GUIStyleState { public Color textColor; }

public struct GUIStyle
{
    public GUIStyleState normal;
    public bool wordWrap, stretchWidth;
    public int fontSize;

    public GUIStyle(GUIStyle other) => this = other;
}

public class GUIContent
{
    public string text;
    public GUIContent(string text) => this.text = text;
}

public class GUILayoutOption { }

public struct Rect { public float xMin, xMax, yMax; }

public static class GUILayout
{
    public static void BeginHorizontal(string style) { }
    public static void EndHorizontal() { }
    public static GUILayoutOption Width(float width) => new();
    public static GUILayoutOption Height(float height) => new();
    public static void Label(Texture2D image, params GUILayoutOption[] options) => Console.WriteLine($"[icon {image?.name}]");
    public static void Label(string text, GUIStyle style) => Console.WriteLine($"{text} (size {style.fontSize})");
    public static void Space(float pixels) => Console.WriteLine();
}

public static class GUILayoutUtility { public static Rect GetRect(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => new(); }

public static class GUI
{
    // The label that the user clicks.
    public static string clicked;

    public static bool Button(Rect position, GUIContent content, GUIStyle style)
    {
        Console.WriteLine($"[{content.text}]");
        return content.text == clicked;
    }
}
