// Stands in for the Unity engine: objects and the components they hold.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
  public class Object
  {
    public string name;

    // The copy joins the scene; its fields that pointed at the original or the original's
    // components point at the copy and its components.
    public static GameObject Instantiate(GameObject original)
    {
      var copy = new GameObject(original.name + "(Clone)");
      copy.tag = original.tag;
      copy.components.Clear();
      foreach (var component in original.components){
        var clone = (Component) component.MemberwiseClone();
        clone.gameObject = copy;
        copy.components.Add(clone);
      }
      foreach (var clone in copy.components){
        for (var type = clone.GetType(); type != typeof(Component); type = type.BaseType){
          foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)){
            var value = field.GetValue(clone);
            if (value == original){
              field.SetValue(clone, copy);
            } else if (value is Component own && own.gameObject == original){
              field.SetValue(clone, copy.components[original.components.IndexOf(own)]);
            }
          }
        }
      }
      Scene.objects.Add(copy);
      return copy;
    }
  }

  public class GameObject : Object
  {
    public string tag = "Untagged";

    internal readonly List<Component> components = new List<Component>();

    /// <summary>
    /// Unlike Unity, where a new GameObject joins the active scene, this one stays out of
    /// Scene.objects until it is added or made by Instantiate.
    /// </summary>
    public GameObject(string name)
    {
      this.name = name;
      AddComponent<Transform>();
    }

    public Transform transform { get { return (Transform) components[0]; } }

    public T GetComponent<T>()
    {
      return components.OfType<T>().FirstOrDefault();
    }

    public T AddComponent<T>() where T : Component, new()
    {
      var component = new T();
      component.gameObject = this;
      components.Add(component);
      return component;
    }

    public static GameObject[] FindGameObjectsWithTag(string tag)
    {
      return Scene.objects.Where(o => o.tag == tag).ToArray();
    }
  }

  public class Component : Object
  {
    public GameObject gameObject { get; internal set; }

    public Transform transform { get { return gameObject.transform; } }

    public T GetComponent<T>()
    {
      return gameObject.GetComponent<T>();
    }
  }

  public class Behaviour : Component
  {
  }

  public class MonoBehaviour : Behaviour
  {
  }

  public class Transform : Component
  {
    public Vector3 position;

    public Vector3 localScale = new Vector3(1, 1, 1);

    public Vector3 eulerAngles;

    public void Rotate(Vector3 eulers)
    {
      // Unity keeps eulerAngles within 0 to 360 and rotates through a quaternion; this stub adds
      // the angles unwrapped, so they can go negative or past 360.
      eulerAngles = eulerAngles + eulers;
    }

    public void Rotate(Vector3 axis, float angle)
    {
      Rotate(axis * angle);
    }
  }

  public class ExecuteInEditModeAttribute : Attribute
  {
  }
}
