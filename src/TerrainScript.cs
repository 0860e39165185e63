using System.Linq;
using System.Collections.Generic;
using UnityEngine;


[ExecuteInEditMode]
public class TerrainScript : MonoBehaviour
{
    
    public int Length;

    public int BedrockLevel;

    public GameObject BedrockObject;

    /*
      BOULDER GENERATION PARAMETERS 
    */

    public GameObject BoulderObject;

    public float BoulderFrequency;
    
    /*
      GRASS GENERATION PARAMETERS
    */

    public GameObject GrassObject;

    public int GrassPerUnit;

    public string GrassSpritesheetName;

    private PolygonCollider2D _polygonCollider; 

    // Start is called before the first frame update
    void Start()
    {        
        // Generate a terrain according to the rule
        //   set forth by the
        // https://codereview.stackexchange.com/questions/101098/random-2d-terrain-generator-c    
        
        // In edit mode only the terrain itself is built; bedrock, boulders and grass are copied
        // from their prefabs in play alone.
        if (Application.isPlaying){
          BedrockObject.GetComponent<BedrockScript>().Length = Length;
          // The values are set on the prefab before Instantiate so the new copy's Start reads them.
          BedrockObject.GetComponent<BedrockScript>().BedrockLevel = BedrockLevel;
          // Bedrock is always 10 units thick.
          BedrockObject.GetComponent<BedrockScript>().Width = 10;

          Instantiate(BedrockObject);
        }
        
        _polygonCollider = GetComponent<PolygonCollider2D>();

        GeneratePolygonCollider2D(_polygonCollider, Length);
        
        GetComponent<MeshFilter>().mesh = CreateMeshFromPolygonCollider2D(_polygonCollider); 
      
        if (Application.isPlaying){
          AddBoulders(_polygonCollider.GetPath(0).ToList());

          // The two closing corners are left out, so grass only follows the surface.
          AddGrass(_polygonCollider.GetPath(0).Take(Length).ToList());
        }
    }

    private void GeneratePolygonCollider2D(PolygonCollider2D polygon, int length){
      // Generate a polygon collider based on the algorithm specified at
      //    https://codereview.stackexchange.com/questions/101098/random-2d-terrain-generator-c 
      
      List<Vector2> path = new List<Vector2>();
      // Each height differs from the previous one by -3 to +2, since the integer Random.Range
      // excludes its upper bound.
      int pre = 5;
      // Length of a step is 1; point placed above x everytime
      for(int i = 0; i < length; i++){
        int height = Random.Range(pre-3, pre+3);

        // Mirror the position if it is below 0
        if (height < 0){
            // Negative heights are mirrored and zero becomes 1, so every surface point is at least
            // 1; e.g. pre 1 can give -2, which becomes 2.
            height *= -1;
        }

        // Assert the value is not 0
        if (height == 0){
          height = 1;
        }
        path.Add(new Vector2(i, height));
        pre = height;
      }

      // Complete the path by creating a shape that encompasses everything you
      //   should be able to see on Earth and we can hide most of it in the level
      //   design.
      path.Add(new Vector2(length, BedrockLevel));
      // Closing with two points at BedrockLevel under the ends turns the surface line into a
      // filled polygon.
      path.Add(new Vector2(0, BedrockLevel));

      polygon.SetPath(0, path.ToArray());
    }
 
    private Mesh CreateMeshFromPolygonCollider2D(PolygonCollider2D polygon){
        
      // Get the vertices of the polygon
      Vector2[] colliderPoints = polygon.GetPath(0);

      // Create the terrain mesh
      var mesh = new Mesh();

      // Convert the Vector2 data to a Verter3 data
      //   for the mesh
      List<Vector3> vertices = new List<Vector3>();

      // Each path point adds a top vertex and one at BedrockLevel, so vertex 2k is point k and
      // 2k+1 lies below it.
      foreach (Vector2 vertex in colliderPoints){
        vertices.Add(new Vector3(vertex.x, vertex.y, 0));
        vertices.Add(new Vector3(vertex.x, BedrockLevel, 0));
        }

      mesh.SetVertices(vertices);

      // Create the triangles
      // Since we're allowed to step coordinates, we can generate a sequence of n triangles
      // through a repeating pattern of 2n, 2n+2, 2n+1 for the first triangle, then
      // 2n+1, 2n+2, 2n+3 for the second triangle.
      //
      // (This is explained better by zooming in on where the top layer meets the bottom layer on each y node)
      List<int> triangles = new List<int>();
      
      // Stopping four vertices early skips the two closing corner points, which already sit at
      // BedrockLevel; each step fills the quad between neighbouring surface points.
      for (int i = 0; i < (vertices.Count() - 4); i += 2){
        // Triangle 1;
        triangles.AddRange(
          new [] {
            1 + i, i, 2 + i,
          }
        );

        // Triangle 2;
        triangles.AddRange(
          new [] {
            1 + i, 2 + i, 3 + i
          }
        );
      }


      mesh.SetTriangles(triangles, 0);
      // Keep bounds and normals
      mesh.RecalculateBounds();
      mesh.RecalculateNormals();

      return mesh;
    }

    private void AddGrass(IEnumerable<Vector2> verticies){
      // Nothing is checked for an empty sheet, so spritesheet must hold at least one sprite.
      var spritesheet = Resources.LoadAll<Sprite>(GrassSpritesheetName);

      var lastHeight = -1.0f;

      foreach(Vector2 v in verticies){
        // Set initial comparison height
        if (lastHeight == -1.0f){
          lastHeight = v.y;
          continue;
        }

        // Perform calculations relevant across objects
        var slopeMagnitude = v.y - lastHeight;
        
        // Place the grass objects
        for (int i = 0; i < GrassPerUnit; i++){
          // Tune the value of the x coordinate of a particular generator
          var offsetCoefficient = Random.Range(0.0f, 1.0f);

          // Calculate the x & y positions for a given piece of grass
          var xPosition = v.x - offsetCoefficient;
          // Grass follows the straight slope back toward the previous point, then sinks up to 0.1
          // into the ground; e.g. heights 4 then 6, offset 0.5 gives y 5.
          var yPosition = v.y - offsetCoefficient * slopeMagnitude + Random.Range(-0.1f, 0.0f);
          
          // Set the x & y positions of the current game object
          GrassObject.transform.position = new Vector3(xPosition, yPosition, -4);
          // Randomly assign a sprite from the spritesheet set
          SpriteRenderer spriteRenderer = GrassObject.GetComponent<SpriteRenderer>();
          spriteRenderer.sprite = spritesheet[Random.Range(0, spritesheet.Count())]; 
          
          // Instantiate the game object if not now
          Instantiate(GrassObject);
        }

        // Reset lastHeight after placement is finished
        lastHeight = v.y;
      }
    }

    private void AddBoulders(ICollection<Vector2> verticies){
      // The closing bedrock corners are included, so boulders can also appear at their x
      // positions.
      foreach(Vector2 v in verticies){
        
        if (Random.Range(0.0f, 1.0f) < BoulderFrequency){
          // Calculate the x position & y position for a give piece of boulder
          var xPosition = v.x;
          // Boulders are buried at a random height between bedrock and the surface point.
          var yPosition = Random.Range(BedrockLevel, v.y);
          
          // Set the x & y positions of the current game object
          BoulderObject.transform.position = new Vector3(xPosition, yPosition, -5);
          
          var scaleCoefficient = Random.Range(0.5f, 5.0f);

          // Set the rotation
          float randomRotation = Random.Range(0.0f, 360.0f);
          // Rotate acts on the shared prefab, so rotations pile up across boulders rather than
          // being set each time.
          BoulderObject.transform.Rotate(Vector3.forward, randomRotation);
          
          // Set the scale
          BoulderObject.transform.localScale = new Vector3(scaleCoefficient, scaleCoefficient, scaleCoefficient); 
          
          // Instantiate the game object if not now
          Instantiate(BoulderObject);
        }
      }
    }
}
