// A plain stand-in for the Unity engine: values, input, saved settings, sound and animation, with
// only the members that the game's scripts and its start call. Sounds and animation triggers are
// not played: they are written to Engine.Log.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
  public struct Vector2
  {
    public float x;
    public float y;

    public Vector2(float x, float y)
    {
      this.x = x;
      this.y = y;
    }

    public static implicit operator Vector2(Vector3 v)
    {
      return new Vector2(v.x, v.y);
    }

    public static implicit operator Vector3(Vector2 v)
    {
      return new Vector3(v.x, v.y);
    }
  }

  public struct Vector3
  {
    public float x;
    public float y;
    public float z;

    public Vector3(float x, float y, float z = 0)
    {
      this.x = x;
      this.y = y;
      this.z = z;
    }

    public float magnitude
    {
      get { return (float)System.Math.Sqrt(x * x + y * y + z * z); }
    }

    public static Vector3 operator +(Vector3 a, Vector3 b)
    {
      return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static Vector3 operator -(Vector3 a, Vector3 b)
    {
      return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public static bool operator ==(Vector3 a, Vector3 b)
    {
      return a.x == b.x && a.y == b.y && a.z == b.z;
    }

    public static bool operator !=(Vector3 a, Vector3 b)
    {
      return !(a == b);
    }
  }

  public struct Quaternion
  {
    public static Quaternion identity;
  }

  public struct LayerMask
  {
    private int _mask;

    public static implicit operator int(LayerMask mask)
    {
      return mask._mask;
    }

    public static implicit operator LayerMask(int mask)
    {
      return new LayerMask { _mask = mask };
    }
  }

  public static class Mathf
  {
    public static float Abs(float f)
    {
      return System.Math.Abs(f);
    }

    public static float Floor(float f)
    {
      return (float)System.Math.Floor(f);
    }
  }

  public static class Random
  {
    private static System.Random _random = new System.Random();

    /// <summary>
    /// Both ends can come out.
    /// </summary>
    public static float Range(float min, float max)
    {
      return min + (max - min) * _random.Next(0x1000001) / 0x1000000;
    }

    /// <summary>
    /// The max never comes out.
    /// </summary>
    public static int Range(int min, int max)
    {
      return max <= min ? min : _random.Next(min, max);
    }
  }

  public static class Time
  {
    public const float deltaTime = 0.02f;

    public static float time
    {
      get { return Engine._frame * deltaTime; }
    }
  }

  public class WaitForSeconds
  {
    internal float _seconds;

    public WaitForSeconds(float seconds)
    {
      _seconds = seconds;
    }
  }

  /// <summary>
  /// Keys are named as the scripts name them ("z", "p"); the arrows are "left", "right", "up" and
  /// "down". Held lasts until changed; Down is cleared at the end of each frame.
  /// </summary>
  public static class Input
  {
    public static HashSet<string> Held = new HashSet<string>();
    public static HashSet<string> Down = new HashSet<string>();

    public static float GetAxisRaw(string axis)
    {
      return axis == "Horizontal" ? Axis("right", "left") : Axis("up", "down");
    }

    public static bool GetKeyDown(string key)
    {
      return Down.Contains(key);
    }

    private static float Axis(string plus, string minus)
    {
      return (Held.Contains(plus) ? 1 : 0) - (Held.Contains(minus) ? 1 : 0);
    }
  }

  /// <summary>
  /// Saved as key=value lines in a text file, so that they last from one run to the next.
  /// </summary>
  public static class PlayerPrefs
  {
    public static string FilePath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "wheel-game", "playerprefs.txt");

    public static int GetInt(string key, int defaultValue)
    {
      return Load().TryGetValue(key, out int value) ? value : defaultValue;
    }

    public static void SetInt(string key, int value)
    {
      Dictionary<string, int> prefs = Load();
      prefs[key] = value;
      Save(prefs);
    }

    public static void DeleteAll()
    {
      Save(new Dictionary<string, int>());
    }

    private static Dictionary<string, int> Load()
    {
      if (!File.Exists(FilePath))
      {
        return new Dictionary<string, int>();
      }
      return File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
    }

    private static void Save(Dictionary<string, int> prefs)
    {
      Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(FilePath)));
      File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
    }
  }

  public class AudioClip : Object
  {
  }

  public class AudioSource : Component
  {
    public void PlayOneShot(AudioClip clip)
    {
      Engine.Log.Add(gameObject.name + " plays " + clip.name);
    }
  }

  public class Animator : Component
  {
    private Dictionary<string, bool> _bools = new Dictionary<string, bool>();

    public void SetTrigger(string name)
    {
      Engine.Log.Add(gameObject.name + " triggers " + name);
    }

    public void SetBool(string name, bool value)
    {
      _bools[name] = value;
    }
  }

  /// <summary>
  /// Quit only raises Quitting; the start ends its loop on it.
  /// </summary>
  public static class Application
  {
    public static bool Quitting;

    public static void Quit()
    {
      Quitting = true;
    }
  }
}

namespace UnityEngine.UI
{
  public class Text : Component
  {
    public string text;
  }
}

namespace UnityEngine.SceneManagement
{
  public struct Scene
  {
    public string name;
  }

  /// <summary>
  /// LoadScene takes effect at the start of the next frame: the builder registered in Engine.Scenes
  /// under that name makes the scene anew.
  /// </summary>
  public static class SceneManager
  {
    internal static string _pending;
    internal static string _active;

    public static void LoadScene(string name)
    {
      _pending = name;
    }

    public static Scene GetActiveScene()
    {
      return new Scene { name = _active };
    }
  }
}
