// A plain stand-in for the Unity engine, which hosts the components and is not rebuilt here:
// only what src/Localized/UI calls, and what the host does to run a component.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
  public class Object {
    // Unity's objects test false when null.
    public static implicit operator bool(Object obj) {
      // Only a null reference tests false in this stub. Unity also treats destroyed objects as
      // false.
      return !ReferenceEquals(obj, null);
    }
  }

  public class Component : Object {
    public GameObject gameObject {
      get { return m_GameObject; }
    }

    // The first component of type T on the same GameObject, else null.
    public T GetComponent<T>() where T : Component {
      foreach (var component in m_GameObject.m_Components) {
        var found = component as T;
        if (found != null) return found;
      }
      return null;
    }

    internal GameObject m_GameObject;
  }

  public class MonoBehaviour : Component {
  }

  public class GameObject : Object {
    // Attaches a new component, then sends it OnEnable as Unity does for an active object.
    public T AddComponent<T>() where T : Component, new() {
      var component = new T();
      component.m_GameObject = this;
      m_Components.Add(component);

      var onEnable = typeof(T).GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
      if (onEnable != null) onEnable.Invoke(component, null);
      return component;
    }

    internal readonly List<Component> m_Components = new List<Component>();
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class ExecuteInEditModeAttribute : Attribute {
  }

  [AttributeUsage(AttributeTargets.Field)]
  public class SerializeField : Attribute {
  }

  [AttributeUsage(AttributeTargets.Field)]
  public class MultilineAttribute : Attribute {
  }
}

namespace UnityEngine.UI {
  public class Text : MonoBehaviour {
    public string text { get; set; }
  }
}
