// Plain stand-in of the game engine (a host this machine lacks): the built-in components and the
// scripts' attributes.
using System;
using System.Linq;

namespace UnityEngine {
	public class Camera : Component {
		/// <summary>The first camera of the scene.</summary>
		public static Camera main { get { return FindSceneObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(); } }
	}

	[Flags]
	public enum CollisionFlags { None = 0, CollidedBelow = 4 }

	/// <summary>Moves its transform over a floor at y = 0, the only collider of the level.</summary>
	public class CharacterController : Component {
		public Vector3 velocity;

		public CollisionFlags Move(Vector3 motion) {
			Vector3 from = transform.position;
			Vector3 to = from + motion;
			CollisionFlags flags = CollisionFlags.None;
			if (to.y <= 0) {
				to.y = 0;
				flags = CollisionFlags.CollidedBelow;
			}
			transform.position = to;
			velocity = (to - from) / Time.deltaTime;
			return flags;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public RequireComponent(Type type) {
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) {
		}
	}
}
