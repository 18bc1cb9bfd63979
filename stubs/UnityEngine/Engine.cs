// Stand-in for the game engine: objects, behaviours and the frame loop.
using System.Collections;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    /// <summary>
    /// Unity destroys the object itself; this stub only takes the given GameObject's behaviours out
    /// of the frame loop, so they get no more messages.
    /// </summary>
    public static void Destroy(Object obj) => Engine.behaviours.RemoveAll(b => b.gameObject == obj);

    public static void DontDestroyOnLoad(Object target)
    {
    }
}

public class GameObject : Object
{
    private readonly List<Component> components = [];
    public bool activeSelf { get; private set; } = true;
    public Transform transform => GetComponent<Transform>();
    public bool activeInHierarchy => activeSelf;

    public GameObject() => AddComponent<Transform>();

    public void SetActive(bool value) => activeSelf = value;

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        if (component is MonoBehaviour behaviour)
        {
            Engine.behaviours.Add(behaviour);
            Engine.Send(behaviour, "Awake");
        }
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    public Vector3 position;
    public Transform parent;
}

public class MonoBehaviour : Component
{
    internal bool started;

    public void Invoke(string methodName, float time) => Engine.invokes.Add((Time.time + time, this, methodName));

    /// <summary>
    /// Unity spreads a coroutine over frames; this stub runs it to the end at once and ignores
    /// whatever it yields.
    /// </summary>
    public void StartCoroutine(IEnumerator routine)
    {
        while (routine.MoveNext())
        {
        }
    }
}

public static class Engine
{
    internal static readonly List<MonoBehaviour> behaviours = [];
    internal static readonly List<(float time, MonoBehaviour target, string method)> invokes = [];

    public static void Frame(float deltaTime)
    {
        foreach (MonoBehaviour behaviour in Live().Where(b => !b.started))
        {
            behaviour.started = true;
            Send(behaviour, "Start");
        }
        Time.time += deltaTime;
        foreach (var due in invokes.Where(i => i.time <= Time.time).ToList())
        {
            invokes.Remove(due);
            Send(due.target, due.method);
        }
        Live().ForEach(b => Send(b, "Update"));
    }

    private static List<MonoBehaviour> Live() => behaviours.Where(b => b.gameObject.activeInHierarchy).ToList();

    internal static void Send(MonoBehaviour target, string method) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, null);
}
