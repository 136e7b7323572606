// Stand-in for the Unity engine: the members that src/ and the example call, and Engine.Frame, which
// plays a frame. No renderer, window or keyboard.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public enum KeyCode { LeftArrow, RightArrow, UpArrow, DownArrow, Space, Return }

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) => (this.x, this.y) = (x, y);
    public static readonly Vector2 zero;
    /// <summary>
    /// A zero vector gives NaN here, unlike Unity, which returns a zero vector when the length is
    /// too small.
    /// </summary>
    public Vector2 normalized => new Vector2(x / MathF.Sqrt(x * x + y * y), y / MathF.Sqrt(x * x + y * y));
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
}

public class Object
{
    public string name;
    internal bool destroyed;

    public static implicit operator bool(Object o) => o != null && !o.destroyed;

    // Takes the object, and its children with it, out of the scene.
    public static void Destroy(Object obj)
    {
        // The object is marked dead and detached at once in this stub, unlike Unity, which
        // destroys it only after the current update loop.
        obj.destroyed = true;
        if (obj is GameObject g)
        {
            g.transform.children.ToList().ForEach(t => Destroy(t.gameObject));
            g.transform.parent = null;
        }
    }

    // Copies the prefab with its components and children; the scripts' arrays point at the copies.
    public static GameObject Instantiate(GameObject original, Transform parent)
    {
        var copies = new Dictionary<GameObject, GameObject>();
        GameObject copy = Copy(original, copies);
        foreach (MonoBehaviour b in copies.Values.SelectMany(g => g.components.OfType<MonoBehaviour>()))
        {
            foreach (FieldInfo f in b.GetType().GetFields().Where(f => f.FieldType == typeof(GameObject[])))
            {
                f.SetValue(b, ((GameObject[])f.GetValue(b))?.Select(g => g == null ? null : copies.GetValueOrDefault(g, g)).ToArray());
            }
        }
        copy.transform.parent = parent;
        return copy;
    }

    static GameObject Copy(GameObject original, Dictionary<GameObject, GameObject> copies)
    {
        GameObject g = copies[original] = (GameObject)original.MemberwiseClone();
        g.components = original.components.ConvertAll(c => (Component)c.MemberwiseClone());
        g.components.ForEach(c => c.gameObject = g);
        g.transform.children = new();
        original.transform.children.ForEach(t => Copy(t.gameObject, copies).transform.parent = g.transform);
        return g;
    }
}

public class GameObject : Object
{
    public string tag;
    internal List<Component> components = new();
    public bool activeSelf { get; private set; } = true;

    public GameObject() => AddComponent<RectTransform>();

    public Transform transform => (Transform)components[0];
    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

// No rotation or scale.
public class Transform : Component
{
    public Vector3 localPosition;
    public List<Transform> children = new();
    Transform up;

    public Transform parent
    {
        get => up;
        set
        {
            // Reparenting keeps localPosition here, unlike Unity's transform.parent setter, which
            // keeps the world position.
            up?.children.Remove(this);
            up = value;
            value?.children.Add(this);
        }
    }

    public Vector3 position
    {
        get => up == null ? localPosition : up.position + localPosition;
        set => localPosition = up == null ? value : value - up.position;
    }
}

public class RectTransform : Transform { }

public class MonoBehaviour : Component
{
    internal bool started;
}

public class Collider2D : Component
{
    public bool enabled = true;
}

public class BoxCollider2D : Collider2D
{
    public Vector2 size;
}

public class Sprite : Object { }

public class Material : Object
{
    Dictionary<string, Vector2> offsets = new();
    public Vector2 GetTextureOffset(string name) => offsets.GetValueOrDefault(name);
    public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;
}

public static class Time
{
    public static float deltaTime;
}

// There is no keyboard: the caller fills in the keys held.
public static class Input
{
    public static HashSet<KeyCode> held = new();
    public static bool GetKey(KeyCode key) => held.Contains(key);
}

public static class Random
{
    public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
    public static float Range(float min, float max) => min + (float)System.Random.Shared.NextDouble() * (max - min);
}

public static class Mathf
{
    public static float Ceil(float f) => MathF.Ceiling(f);
}

public static class Debug
{
    public static void Log(object message) => Console.Error.WriteLine(message);
}

public static class Screen
{
    public static int width, height;

    public static void SetResolution(int w, int h, bool fullscreen) => (width, height) = (w, h);
}

// Plays one frame of the scene under root: Start once before the first Update, then Update, then
// OnTriggerEnter2D on both objects of each pair of box colliders that overlap.
public static class Engine
{
    public static void Frame(GameObject root, float deltaTime)
    {
        Time.deltaTime = deltaTime;
        foreach (MonoBehaviour b in Scene(root).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
        {
            if (b.gameObject)
            {
                if (!b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
                Call(b, "Update");
            }
        }

        var boxes = Scene(root).Select(g => g.GetComponent<BoxCollider2D>()).Where(c => c != null && c.enabled).ToList();
        for (int i = 0; i < boxes.Count; i++)
        {
            for (int j = i + 1; j < boxes.Count; j++)
            {
                BoxCollider2D a = boxes[i], b = boxes[j];
                if (a.gameObject && b.gameObject && Overlap(a, b))
                {
                    // The message is sent on every frame the boxes overlap, unlike Unity, which
                    // sends OnTriggerEnter2D only when contact begins and needs a Rigidbody2D.
                    Send(a, b);
                    Send(b, a);
                }
            }
        }
    }

    static List<GameObject> Scene(GameObject g, List<GameObject> list = null)
    {
        list ??= new();
        if (g.activeSelf)
        {
            list.Add(g);
            g.transform.children.ForEach(t => Scene(t.gameObject, list));
        }
        return list;
    }

    static bool Overlap(BoxCollider2D a, BoxCollider2D b)
    {
        Vector3 p = a.transform.position, q = b.transform.position;
        return Math.Abs(p.x - q.x) * 2 < a.size.x + b.size.x && Math.Abs(p.y - q.y) * 2 < a.size.y + b.size.y;
    }

    static void Send(Collider2D to, Collider2D other)
    {
        foreach (MonoBehaviour b in to.gameObject.components.OfType<MonoBehaviour>())
        {
            Call(b, "OnTriggerEnter2D", other);
        }
    }

    static void Call(MonoBehaviour b, string method, params object[] args) =>
        b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
}
