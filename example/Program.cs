using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Does the host's part that the Unity editor and player would do: builds the scene from the real
// classes, holds keys and runs frames.
public class Level
{
  public GameObject Terrain;

  public GameObject Bedrock;

  public GameObject Boulder;

  public GameObject Grass;

  public GameObject Craft;

  public GameObject Camera;

  public GameObject DebugBody;

  /// <summary>
  /// Objects made through Add run their scripts and collide from the next Scene.Frame. The prefabs
  /// are set up here but stay out of Scene.objects, and the terrain script reaches them through the
  /// fields set below.
  /// </summary>
  public static Level Build()
  {
    Scene.Clear();
    var level = new Level();

    // Prefabs stay outside the scene; only their copies join it.
    level.Bedrock = new GameObject("Bedrock");
    level.Bedrock.AddComponent<PolygonCollider2D>();
    level.Bedrock.AddComponent<MeshFilter>();
    level.Bedrock.AddComponent<BedrockScript>();
    level.Boulder = new GameObject("Boulder");
    level.Grass = new GameObject("Grass");
    level.Grass.AddComponent<SpriteRenderer>();

    level.Terrain = Add("Terrain", 0, 0);
    level.Terrain.tag = "EarthDirt";
    level.Terrain.AddComponent<PolygonCollider2D>();
    level.Terrain.AddComponent<MeshFilter>();
    var terrain = level.Terrain.AddComponent<TerrainScript>();
    terrain.Length = 60;
    terrain.BedrockLevel = -5;
    terrain.BedrockObject = level.Bedrock;
    terrain.BoulderObject = level.Boulder;
    terrain.BoulderFrequency = 0.2f;
    terrain.GrassObject = level.Grass;
    terrain.GrassPerUnit = 2;
    terrain.GrassSpritesheetName = "Grass";

    level.Craft = Add("Craft", 2, 12);
    level.Craft.AddComponent<Rigidbody2D>();
    level.Craft.AddComponent<PolygonCollider2D>().SetPath(0, Square());
    var player = level.Craft.AddComponent<PlayerController>();
    player.xVelocity = 3;
    player.AirColor = new Material { name = "Air" };
    player.SurfaceColor = new Material { name = "Surface" };
    player.EarthColor = new Material { name = "Earth" };
    // The craft starts with the Surface material; the renderer's material name is what Main prints
    // and the tests check to tell the form.
    level.Craft.AddComponent<SpriteRenderer>().material = player.SurfaceColor;

    level.Camera = Add("Camera", 0, 0);
    var camera = level.Camera.AddComponent<CameraController>();
    camera.player = level.Craft;
    camera.staticOffset = new Vector3(0, 2, 0);

    // Physics2D.Step checks bodies only against objects without a Rigidbody2D, so the debug body
    // and the craft never push each other.
    level.DebugBody = Add("DebugBody", 1, 12);
    level.DebugBody.AddComponent<Rigidbody2D>();
    level.DebugBody.AddComponent<PolygonCollider2D>().SetPath(0, Square());
    var debug = level.DebugBody.AddComponent<DebugPlayerScript>();
    debug.InitialVelocity = new Vector3(1, 3, 0);
    debug.BaseSpeed = 2;
    return level;
  }

  static GameObject Add(string name, float x, float y)
  {
    var o = new GameObject(name);
    o.transform.position = new Vector3(x, y, 0);
    Scene.objects.Add(o);
    return o;
  }

  /// <summary>
  /// Collider paths are offsets from transform.position, so this is a 1 by 1 square centred on the
  /// object; on flat ground at height 3 the centre rests near 3.5.
  /// </summary>
  static Vector2[] Square()
  {
    return new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
  }

  /// <summary>
  /// Instantiate names each copy after its prefab plus "(Clone)", so this counts copies in the
  /// scene; the prefab itself is outside the scene and never counted.
  /// </summary>
  public int Copies(string prefab)
  {
    return Scene.objects.Count(o => o.name == prefab + "(Clone)");
  }
}

public static class Program
{
  // Usage: Example [SEED] < keys, each line of the keys "FRAMES [KEY ...]" with the keys Up,
  // Down, Left, Right, Space, Z, X and C held for that many frames.
  public static void Main(string[] args)
  {
    if (args.Length > 0){
      UnityEngine.Random.InitState(int.Parse(args[0]));
    }
    var level = Level.Build();
    // Start runs on each behaviour in this first frame, and the bedrock copy is looked up only
    // after it; First throws if no copy exists.
    Scene.Frame();

    var terrain = level.Terrain.GetComponent<PolygonCollider2D>().GetPath(0);
    var terrainMesh = level.Terrain.GetComponent<MeshFilter>().mesh;
    var bedrock = Scene.objects.First(o => o.name == "Bedrock(Clone)");
    var bedrockMesh = bedrock.GetComponent<MeshFilter>().mesh;
    Console.WriteLine("terrain path: " + string.Join(" ", terrain));
    Console.WriteLine("terrain mesh: " + terrainMesh.vertices.Length + " vertices, " + terrainMesh.triangles.Length / 3 + " triangles");
    Console.WriteLine("bedrock path: " + string.Join(" ", bedrock.GetComponent<PolygonCollider2D>().GetPath(0)));
    Console.WriteLine("bedrock mesh: " + bedrockMesh.vertices.Length + " vertices, " + bedrockMesh.triangles.Length / 3 + " triangles");
    Console.WriteLine("boulders: " + level.Copies("Boulder") + ", grass: " + level.Copies("Grass"));

    var craft = level.Craft.GetComponent<Rigidbody2D>();
    var debug = level.DebugBody.GetComponent<Rigidbody2D>();
    var frame = 0;
    string line;
    while ((line = Console.In.ReadLine()) != null){
      var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
      if (words.Length == 0){
        continue;
      }
      // Single letters and Space parse unchanged and other names get "Arrow" appended, so "Up"
      // becomes UpArrow; Enum.Parse is case-sensitive and throws on any other name.
      var keys = words.Skip(1).Select(k => Enum.Parse<KeyCode>(k.Length == 1 || k == "Space" ? k : k + "Arrow")).ToArray();
      // The same keys are held for every frame of the line, so GetKeyDown reports a key only in
      // the line's first frame, and only if the frame before lacked it.
      for (int i = int.Parse(words[0]); i > 0; i--){
        Scene.Frame(keys);
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
          "frame {0} [{1}]: craft {2} v {3} rot {4:F2} {5} g {6:F2} | camera {7} | debug {8} v {9}",
          ++frame, string.Join(" ", words.Skip(1)), (Vector2) craft.transform.position, craft.velocity,
          craft.transform.eulerAngles.z, level.Craft.GetComponent<Renderer>().material.name, craft.gravityScale,
          level.Camera.transform.position, (Vector2) debug.transform.position, debug.velocity));
      }
    }
  }
}
