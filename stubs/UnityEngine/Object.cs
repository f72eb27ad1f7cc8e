// A plain stand-in for the Unity engine: objects, components and transforms, with only the
// members that the game's scripts and its start call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
  public class Object
  {
    public string name;
    internal bool _destroyed;

    /// <summary>
    /// A destroyed object compares equal to null, as in the engine.
    /// </summary>
    public static bool operator ==(Object a, Object b)
    {
      bool aGone = a is null || a._destroyed;
      bool bGone = b is null || b._destroyed;
      return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b)
    {
      return !(a == b);
    }

    public static void Destroy(Object obj, float t = 0)
    {
      if (obj != null)
      {
        Engine._destroys.Add((obj, Time.time + t));
      }
    }

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
      return Engine.Instantiate(original, position);
    }

    internal Object Copy()
    {
      return (Object)MemberwiseClone();
    }
  }

  public class GameObject : Object
  {
    public int layer;
    public string tag = "Untagged";
    public Transform transform;
    internal List<Component> _components = new List<Component>();
    private bool _active = true;

    public GameObject(string name)
    {
      this.name = name;
      transform = AddComponent<Transform>();
      Engine.Objects.Add(this);
    }

    public bool activeInHierarchy
    {
      get { return _active && (transform._parent == null || transform._parent.gameObject.activeInHierarchy); }
    }

    public void SetActive(bool value)
    {
      _active = value;
    }

    public T GetComponent<T>()
    {
      return _components.OfType<T>().FirstOrDefault();
    }

    public T AddComponent<T>() where T : Component, new()
    {
      T component = new T();
      component.gameObject = this;
      _components.Add(component);
      return component;
    }

    public static GameObject Find(string name)
    {
      return Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }
  }

  public class Component : Object
  {
    public GameObject gameObject { get; internal set; }

    public Transform transform
    {
      get { return gameObject.transform; }
    }

    public T GetComponent<T>()
    {
      return gameObject.GetComponent<T>();
    }
  }

  public class MonoBehaviour : Component
  {
    internal bool _awoken;
    internal bool _started;

    public void StartCoroutine(IEnumerator routine)
    {
      Engine.Advance(this, routine);
    }
  }

  /// <summary>
  /// A child's world position is its parent's plus its local position scaled by the parent's scale.
  /// </summary>
  public class Transform : Component
  {
    public Vector3 localPosition;
    public Vector3 localScale = new Vector3(1, 1, 1);
    internal Transform _parent;
    internal List<Transform> _children = new List<Transform>();

    internal Vector3 Scale
    {
      get { return _parent == null ? localScale : Multiply(_parent.Scale, localScale); }
    }

    public Vector3 position
    {
      get { return _parent == null ? localPosition : _parent.position + Multiply(_parent.Scale, localPosition); }
      set
      {
        Vector3 scale = _parent == null ? new Vector3(1, 1, 1) : _parent.Scale;
        Vector3 offset = _parent == null ? value : value - _parent.position;
        localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
      }
    }

    public void SetParent(Transform parent)
    {
      Vector3 world = position;
      _parent?._children.Remove(this);
      _parent = parent;
      parent?._children.Add(this);
      position = world;
    }

    private static Vector3 Multiply(Vector3 a, Vector3 b)
    {
      return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }
  }
}
