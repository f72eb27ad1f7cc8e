// A plain stand-in for the Unity engine's 2D physics: every collider is an axis-aligned box (a
// circle is the box around it), with only the members that the game's scripts and its start call.
// Engine.Step moves the bodies and sends the collision and trigger messages.
using System.Collections.Generic;

namespace UnityEngine
{
  public class Rigidbody2D : Component
  {
    public Vector2 velocity;
    public float angularVelocity;
    internal bool _grounded;
  }

  public class Collider2D : Component
  {
    public bool isTrigger;

    internal virtual Vector2 Extents
    {
      get { return new Vector2(); }
    }

    internal Vector2 Min
    {
      get { return Corner(-1); }
    }

    internal Vector2 Max
    {
      get { return Corner(1); }
    }

    private Vector2 Corner(float side)
    {
      Vector3 center = transform.position;
      Vector2 extents = Extents;
      return new Vector2(center.x + side * extents.x, center.y + side * extents.y);
    }
  }

  public class BoxCollider2D : Collider2D
  {
    public Vector2 size = new Vector2(1, 1);

    internal override Vector2 Extents
    {
      get
      {
        Vector3 scale = transform.Scale;
        return new Vector2(Mathf.Abs(size.x * scale.x) / 2, Mathf.Abs(size.y * scale.y) / 2);
      }
    }
  }

  public class CircleCollider2D : Collider2D
  {
    public float radius = 0.5f;

    internal override Vector2 Extents
    {
      get { return new Vector2(radius, radius); }
    }
  }

  public class Collision2D
  {
    public GameObject gameObject;
  }

  public struct RaycastHit2D
  {
    public Transform transform;
  }

  public static class Physics2D
  {
    public static Vector2 gravity = new Vector2(0, -9.81f);
    private static HashSet<(int, int)> _ignored = new HashSet<(int, int)>();

    public static void IgnoreLayerCollision(int layer1, int layer2)
    {
      _ignored.Add((layer1, layer2));
      _ignored.Add((layer2, layer1));
    }

    internal static bool Collide(Collider2D a, Collider2D b)
    {
      return a.gameObject != b.gameObject && !_ignored.Contains((a.gameObject.layer, b.gameObject.layer));
    }

    /// <summary>
    /// The first collider on a layer in the mask that the segment from start to end crosses.
    /// </summary>
    public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
    {
      RaycastHit2D hit = new RaycastHit2D();
      float nearest = float.MaxValue;
      foreach (Collider2D collider in Engine.Colliders())
      {
        float enter = 0;
        float exit = 1;
        if ((layerMask >> collider.gameObject.layer & 1) != 0
          && Clip(start.x, end.x - start.x, collider.Min.x, collider.Max.x, ref enter, ref exit)
          && Clip(start.y, end.y - start.y, collider.Min.y, collider.Max.y, ref enter, ref exit)
          && enter < nearest)
        {
          nearest = enter;
          hit.transform = collider.transform;
        }
      }
      return hit;
    }

    private static bool Clip(float from, float delta, float min, float max, ref float enter, ref float exit)
    {
      if (delta == 0)
      {
        return from >= min && from <= max;
      }
      float a = (min - from) / delta;
      float b = (max - from) / delta;
      enter = System.Math.Max(enter, System.Math.Min(a, b));
      exit = System.Math.Min(exit, System.Math.Max(a, b));
      return enter <= exit;
    }
  }
}
