// Plain stand-in of the game engine (a host this machine lacks): the objects of a scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }

		/// <summary>Every component of the scene of the given type, in an array of that type.</summary>
		public static Object[] FindSceneObjectsOfType(Type type) {
			Component[] found = Engine.objects.SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
			Array typed = Array.CreateInstance(type, found.Length);
			Array.Copy(found, typed, found.Length);
			return (Object[])typed;
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
	}

	public class MonoBehaviour : Component {
		internal bool started;
	}

	public class Transform : Component {
		private Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;

		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Transform parent {
			get { return parentTransform; }
			set {
				parentTransform = value;
				value.children.Add(this);
			}
		}
	}

	/// <summary>An object of the scene: it joins the scene when it is made.</summary>
	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		public readonly Transform transform;

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add(this);
		}

		public Component AddComponent(Type type) {
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		/// <summary>The components of the type on this object and on every object below it.</summary>
		public T[] GetComponentsInChildren<T>() where T : Component {
			return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
		}
	}
}
