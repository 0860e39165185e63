// Stands in for the Unity engine: meshes, renderers and the sprites they would draw; nothing is
// drawn here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
  public class Mesh : Object
  {
    public Vector3[] vertices = new Vector3[0];

    public int[] triangles = new int[0];

    public void SetVertices(List<Vector3> inVertices)
    {
      vertices = inVertices.ToArray();
    }

    public void SetTriangles(int[] triangles, int submesh)
    {
      this.triangles = (int[]) triangles.Clone();
    }

    public void SetTriangles(List<int> triangles, int submesh)
    {
      this.triangles = triangles.ToArray();
    }

    /// <summary>
    /// Both recalculation methods have empty bodies here, while Unity computes the mesh's bounds
    /// and normals from its vertices and triangles.
    /// </summary>
    public void RecalculateBounds()
    {
    }

    public void RecalculateNormals()
    {
    }
  }

  public class MeshFilter : Component
  {
    public Mesh mesh;
  }

  public class Material : Object
  {
  }

  public class Sprite : Object
  {
  }

  public class Renderer : Component
  {
    public Material material;
  }

  public class SpriteRenderer : Renderer
  {
    public Sprite sprite;
  }

  public static class Resources
  {
    // One asset per image file in Resources/<path>/ beside the program.
    public static T[] LoadAll<T>(string path) where T : Object, new()
    {
      var folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
      if (!Directory.Exists(folder)){
        return new T[0];
      }
      return Directory.GetFiles(folder, "*.png").OrderBy(f => f).Select(f => new T { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
    }
  }
}
