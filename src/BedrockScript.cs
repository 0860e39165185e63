using System.Collections.Generic;
using UnityEngine;

public class BedrockScript : MonoBehaviour
{
  public int Length;

  public int BedrockLevel;

  public int Width;

  private PolygonCollider2D _polygonCollider; 
  
    // Start is called before the first frame update
    void Start()
    {      
      // The collider's path is rewritten here, so the mesh must be built after
      // GeneratePolygonCollider2D.
      _polygonCollider = GetComponent<PolygonCollider2D>();

      GeneratePolygonCollider2D(_polygonCollider);
      
      GetComponent<MeshFilter>().mesh = CreateMeshFromPolygonCollider2D(_polygonCollider);   
    }

    private void GeneratePolygonCollider2D(PolygonCollider2D polygon)
    {
      // Rectangle from x=0 to Length, spanning Width units below BedrockLevel up to BedrockLevel;
      // e.g. Length 100, level -5, Width 10 gives y from -15 to -5.
      var path = new Vector2[] {
        new Vector2(0, BedrockLevel - Width),
        new Vector2(Length, BedrockLevel - Width),
        new Vector2(Length, BedrockLevel),
        new Vector2(0, BedrockLevel),
      };

      polygon.SetPath(0, path);
      
    }

    private Mesh CreateMeshFromPolygonCollider2D(PolygonCollider2D polygon){
      // Get the vertices of the polygon
      Vector2[] colliderPoints = polygon.GetPath(0);


      /*
        Create the mesh*/
      var mesh = new Mesh();

      // Convert the Vector2 data to a Verter3 data
      //   for the mesh
      List<Vector3> vertices = new List<Vector3>();
      foreach (Vector2 vertex in colliderPoints){
        vertices.Add(new Vector3(vertex.x, vertex.y, 0));

      }
      mesh.SetVertices(vertices);

      // Create the triangles
      int[] triangles = new int[6] {
        0, 2, 1,
        0, 3, 2
      };
      mesh.SetTriangles(triangles, 0);

      mesh.RecalculateBounds();
      mesh.RecalculateNormals();

      return mesh;
    }
}
