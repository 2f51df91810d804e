// Stand-in for the Unity engine's objects and components: a plain object model that lets the
// plug-in and the game's stand-in run outside the engine.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
  public class Object
  {
    bool m_destroyed;

    // An object converts to false when it is null or destroyed, as in the engine.
    public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null) && !obj.m_destroyed;
    public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object other) => other is Object obj && this == obj;
    public override int GetHashCode() => base.GetHashCode();

    public static void Destroy(Object obj)
    {
      if (!obj) return;
      if (obj is GameObject go)
      {
        go.SendMessage("OnDestroy");
        foreach (Component component in go.components) component.m_destroyed = true;
      }
      obj.m_destroyed = true;
    }
  }

  public class GameObject : Object
  {
    internal readonly List<Component> components = new List<Component>();
    public string name;
    public Transform transform { get; }

    public GameObject(string name)
    {
      this.name = name;
      transform = new Transform();
      transform.gameObject = this;
      components.Add(transform);
    }

    // Creates the component and calls its Awake, as the engine does.
    public T AddComponent<T>() where T : Component, new()
    {
      T component = new T();
      component.gameObject = this;
      components.Add(component);
      Call(component, "Awake");
      return component;
    }

    // Calls the named method, of any visibility, on each component that has it.
    public void SendMessage(string methodName)
    {
      foreach (Component component in components.ToArray()) Call(component, methodName);
    }

    static void Call(Component component, string methodName)
    {
      MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
      try
      {
        method?.Invoke(component, null);
      }
      catch (TargetInvocationException ex)
      {
        // The engine logs an exception thrown by a message and goes on with the frame.
        Console.WriteLine(ex.InnerException);
      }
    }
  }

  public class Component : Object
  {
    GameObject m_game_object;

    // A component made outside AddComponent gets its own GameObject.
    public GameObject gameObject
    {
      get => m_game_object ??= new GameObject(GetType().Name);
      internal set => m_game_object = value;
    }
    public Transform transform => gameObject.transform;
  }

  public class Behaviour : Component { }
  public class MonoBehaviour : Behaviour { }

  public class Transform : Component
  {
    public Vector3 position;
  }

  public class Camera : Behaviour
  {
    public static Camera main { get; set; }
  }
}
