// Stands in for the Unity engine: 2D bodies and colliders, and a plain physics step with no
// rotation, no friction and no body against body.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
  public class Rigidbody2D : Component
  {
    public Vector2 velocity;

    public float gravityScale = 1;

    public Vector2 centerOfMass;

    internal Vector2 force;

    // The colliders this body overlapped after the last step.
    internal readonly HashSet<Collider2D> touching = new HashSet<Collider2D>();

    public void AddForce(Vector2 force)
    {
      this.force = new Vector2(this.force.x + force.x, this.force.y + force.y);
    }
  }

  public class Collider2D : Component
  {
    public bool isTrigger;

    internal Vector2[] path = new Vector2[0];

    internal Vector2[] WorldPoints()
    {
      var position = transform.position;
      return path.Select(p => new Vector2(position.x + p.x, position.y + p.y)).ToArray();
    }
  }

  public class PolygonCollider2D : Collider2D
  {
    public void SetPath(int index, Vector2[] points)
    {
      path = (Vector2[]) points.Clone();
    }

    public Vector2[] GetPath(int index)
    {
      return (Vector2[]) path.Clone();
    }
  }

  public class Collision2D
  {
    public GameObject gameObject;
  }

  public struct RaycastHit2D
  {
    // Null when nothing is hit.
    public Collider2D collider;
  }

  public static class Physics2D
  {
    const float gravity = -9.81f;

    // The nearest collider along the segment from origin to origin + direction * distance; one
    // that holds the origin is at distance 0.
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
    {
      var end = new Vector2(origin.x + direction.x * distance, origin.y + direction.y * distance);
      var hit = new RaycastHit2D();
      var nearest = float.MaxValue;
      foreach (var collider in Colliders(Scene.objects)){
        var points = collider.WorldPoints();
        var along = Inside(origin, points) ? 0 : Crossing(origin, end, points);
        if (along < nearest){
          nearest = along;
          hit.collider = collider;
        }
      }
      return hit;
    }

    internal static void Step()
    {
      var dt = Time.deltaTime;
      var fixedColliders = Colliders(Scene.objects.Where(o => o.GetComponent<Rigidbody2D>() == null)).ToList();
      foreach (var body in Scene.objects.Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null).ToList()){
        body.velocity = new Vector2(body.velocity.x + body.force.x * dt, body.velocity.y + (gravity * body.gravityScale + body.force.y) * dt);
        body.force = new Vector2(0, 0);
        var transform = body.transform;
        transform.position = new Vector3(transform.position.x + body.velocity.x * dt, transform.position.y + body.velocity.y * dt, transform.position.z);

        var own = body.GetComponent<Collider2D>();
        foreach (var other in fixedColliders){
          var now = Overlap(own, other);
          if (now != body.touching.Contains(other)){
            if (now){
              body.touching.Add(other);
            } else {
              body.touching.Remove(other);
            }
            var message = (other.isTrigger ? "OnTrigger" : "OnCollision") + (now ? "Enter2D" : "Exit2D");
            Scene.Send(body.gameObject, message, other.isTrigger ? (object) other : new Collision2D { gameObject = other.gameObject });
          }
          // Contact is judged before the lift, so a body resting on solid ground stays in contact.
          if (now && !other.isTrigger){
            while (Overlap(own, other)){
              transform.position.y += 0.001f;
            }
            if (body.velocity.y < 0){
              body.velocity = new Vector2(body.velocity.x, 0);
            }
          }
        }
      }
    }

    static IEnumerable<Collider2D> Colliders(IEnumerable<GameObject> objects)
    {
      return objects.Select(o => o.GetComponent<Collider2D>()).Where(c => c != null);
    }

    // Two polygons overlap when a vertex of either lies inside the other.
    static bool Overlap(Collider2D a, Collider2D b)
    {
      Vector2[] pointsA = a.WorldPoints(), pointsB = b.WorldPoints();
      return pointsA.Any(p => Inside(p, pointsB)) || pointsB.Any(p => Inside(p, pointsA));
    }

    // Even-odd rule.
    static bool Inside(Vector2 point, Vector2[] polygon)
    {
      var inside = false;
      for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++){
        Vector2 a = polygon[i], b = polygon[j];
        if ((a.y > point.y) != (b.y > point.y) && point.x < (b.x - a.x) * (point.y - a.y) / (b.y - a.y) + a.x){
          inside = !inside;
        }
      }
      return inside;
    }

    // How far along the segment from a to b it first crosses the polygon's edges, as a fraction;
    // float.MaxValue when it crosses none.
    static float Crossing(Vector2 a, Vector2 b, Vector2[] polygon)
    {
      var nearest = float.MaxValue;
      float dx = b.x - a.x, dy = b.y - a.y;
      for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++){
        float ex = polygon[i].x - polygon[j].x, ey = polygon[i].y - polygon[j].y;
        float wx = polygon[j].x - a.x, wy = polygon[j].y - a.y;
        var cross = dx * ey - dy * ex;
        if (cross == 0){
          continue;
        }
        float t = (wx * ey - wy * ex) / cross, u = (wx * dy - wy * dx) / cross;
        if (t >= 0 && t <= 1 && u >= 0 && u <= 1 && t < nearest){
          nearest = t;
        }
      }
      return nearest;
    }
  }
}
