// Stands in for the Unity engine: the scene, the frame that the Unity player runs over it, held
// keys, time and random numbers.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
  public static class Scene
  {
    // Prefab originals are kept outside this list: they run no script and collide with nothing.
    public static readonly List<GameObject> objects = new List<GameObject>();

    static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

    // Empties the scene before the host builds another.
    public static void Clear()
    {
      objects.Clear();
      started.Clear();
      Input.held = new HashSet<KeyCode>();
    }

    // One frame with these keys held: Start on new behaviours (copies made meanwhile included),
    // FixedUpdate, one physics step, then Update.
    public static void Frame(params KeyCode[] keys)
    {
      Input.last = Input.held;
      Input.held = new HashSet<KeyCode>(keys);
      for (int i = 0; i < objects.Count; i++){
        foreach (var behaviour in objects[i].components.OfType<MonoBehaviour>().ToList()){
          if (started.Add(behaviour)){
            Call(behaviour, "Start");
          }
        }
      }
      foreach (var o in objects.ToList()){
        Send(o, "FixedUpdate");
      }
      Physics2D.Step();
      foreach (var o in objects.ToList()){
        Send(o, "Update");
      }
    }

    internal static void Send(GameObject o, string message, params object[] args)
    {
      foreach (var behaviour in o.components.OfType<MonoBehaviour>().ToList()){
        Call(behaviour, message, args);
      }
    }

    static void Call(MonoBehaviour behaviour, string message, params object[] args)
    {
      var method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
      if (method != null){
        method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
      }
    }
  }

  public enum KeyCode
  {
    UpArrow,
    DownArrow,
    LeftArrow,
    RightArrow,
    Space,
    Z,
    X,
    C
  }

  public static class Input
  {
    internal static HashSet<KeyCode> held = new HashSet<KeyCode>();

    internal static HashSet<KeyCode> last = new HashSet<KeyCode>();

    public static bool GetKey(KeyCode key)
    {
      return held.Contains(key);
    }

    public static bool GetKeyDown(KeyCode key)
    {
      return held.Contains(key) && !last.Contains(key);
    }
  }

  // Only the player runs here, never the editor.
  public static class Application
  {
    public static bool isPlaying { get { return true; } }
  }

  public static class Time
  {
    public static float deltaTime { get { return 0.02f; } }
  }

  public static class Random
  {
    static System.Random generator = new System.Random();

    public static void InitState(int seed)
    {
      generator = new System.Random(seed);
    }

    // The upper bound is left out.
    public static int Range(int min, int max)
    {
      return generator.Next(min, max);
    }

    // Both bounds are in.
    public static float Range(float min, float max)
    {
      return min + (max - min) * (generator.Next(16777217) / 16777216f);
    }
  }
}
