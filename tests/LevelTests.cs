/*
 * Checks what the first frame of a freshly built level produces: the terrain path and mesh, the
 * boulder and grass copies, and the bedrock slab copied from its prefab. Seed 7 makes the
 * generated heights repeat between runs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The scene is the stand-in's, one for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LevelTests
{
  [Fact]
  public void TerrainGeneratesTheLevel()
  {
    UnityEngine.Random.InitState(7);
    var level = Level.Build();
    Scene.Frame();

    var path = level.Terrain.GetComponent<PolygonCollider2D>().GetPath(0);
    // One surface point per unit of x from 0 to 59, then the two bottom corners at the bedrock
    // level -5, for 62 points.
    Assert.Equal(62, path.Length);
    var before = 5f;
    for (int i = 0; i < 60; i++){
      Assert.Equal(i, path[i].x);
      Assert.True(path[i].y >= 1);
      Assert.InRange(path[i].y - before, -3, 2);
      before = path[i].y;
    }
    Assert.Equal(new Vector2(60, -5), path[60]);
    Assert.Equal(new Vector2(0, -5), path[61]);

    var mesh = level.Terrain.GetComponent<MeshFilter>().mesh;
    Assert.Equal(124, mesh.vertices.Length);
    // The test expects column 7's surface point at vertex 14 and its point at -5 at vertex 15,
    // that is, two vertices per column in x order.
    Assert.Equal(new Vector3(7, path[7].y, 0), mesh.vertices[14]);
    Assert.Equal(new Vector3(7, -5, 0), mesh.vertices[15]);

    var boulders = Scene.objects.Where(o => o.name == "Boulder(Clone)").ToList();
    Assert.InRange(boulders.Count, 3, 30);
    Assert.All(boulders, b => Assert.InRange(b.transform.position.y, -5, path.Where(p => p.x == b.transform.position.x).Max(p => p.y)));

    var grass = Scene.objects.Where(o => o.name == "Grass(Clone)").ToList();
    // GrassPerUnit 2 over the 59 unit gaps between 60 surface points gives 118 copies.
    Assert.Equal(2 * 59, grass.Count);
    Assert.All(grass, g => Assert.StartsWith("Grass_", g.GetComponent<SpriteRenderer>().sprite.name));
  }

  [Fact]
  public void BedrockCopyBuildsItsSlab()
  {
    var level = Level.Build();
    Scene.Frame();

    var bedrock = Scene.objects.Single(o => o.name == "Bedrock(Clone)");
    var corners = new[] { new Vector2(0, -15), new Vector2(60, -15), new Vector2(60, -5), new Vector2(0, -5) };
    Assert.Equal(corners, bedrock.GetComponent<PolygonCollider2D>().GetPath(0));
    var mesh = bedrock.GetComponent<MeshFilter>().mesh;
    Assert.Equal(corners.Select(c => (Vector3) c), mesh.vertices);
    Assert.Equal(new[] { 0, 2, 1, 0, 3, 2 }, mesh.triangles);
    // The prefab itself stays out of the scene and runs no script.
    Assert.Empty(level.Bedrock.GetComponent<PolygonCollider2D>().GetPath(0));
  }
}
