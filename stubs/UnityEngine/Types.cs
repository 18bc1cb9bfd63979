// Stand-in for the game engine: its value, static and asset types.
namespace UnityEngine;

public record struct Vector2(float x, float y);

public record struct Rect(float x, float y, float width, float height);

public record struct Vector3(float x, float y, float z)
{
    public static float Distance(Vector3 a, Vector3 b) => System.Numerics.Vector3.Distance(new(a.x, a.y, a.z), new(b.x, b.y, b.z));

    public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
    {
        t = Math.Clamp(t, 0f, 1f);
        return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
    }
}

public static class Time
{
    public static float time { get; internal set; }
}

public static class Random
{
    public static int Range(int min, int max) => System.Random.Shared.Next(min, max);

    public static float Range(float min, float max) => min + System.Random.Shared.NextSingle() * (max - min);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Application
{
    /// <summary>
    /// Unity opens the address in a browser; this stub only prints it, and the tests read that line
    /// from the console.
    /// </summary>
    public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
}

// Ints kept in PlayerPrefs.txt, one key=value a line.
public static class PlayerPrefs
{
    private const string Path = "PlayerPrefs.txt";

    private static Dictionary<string, int> Load() => File.Exists(Path) ? File.ReadAllLines(Path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : [];

    public static bool HasKey(string key) => Load().ContainsKey(key);

    public static int GetInt(string key) => Load().GetValueOrDefault(key);

    public static void SetInt(string key, int value)
    {
        Dictionary<string, int> prefs = Load();
        prefs[key] = value;
        File.WriteAllLines(Path, prefs.Select(p => p.Key + "=" + p.Value));
    }
}

public class TooltipAttribute(string tooltip) : Attribute;

public class Rigidbody : Component
{
    public bool useGravity = true;
}

public class AudioClip : Object;

public class AudioSource : Component
{
    public float volume = 1, pitch = 1;
    public AudioClip clip;
    public bool isPlaying { get; private set; }

    public void Play() => isPlaying = true;

    public void Stop() => isPlaying = false;
}

public enum TextureFormat { DXT1 }

public class Texture2D(int width, int height, TextureFormat format, bool mipChain) : Object
{
    public int width = width, height = height;
}

public class Sprite : Object
{
    public Texture2D texture;

    /// <summary>
    /// Unity builds the sprite from the rectangle, pivot and scale; this stub ignores them and
    /// keeps only the texture.
    /// </summary>
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture };
}
