// Plain stand-in of the game engine (a host this machine lacks): the frame loop and the engine's
// static services. Engine is the host's handle on the scene; the rest keep the engine's names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject>();

		/// <summary>Set by Debug.Break: the loop stops after the frame that asked.</summary>
		public static bool paused { get; internal set; }

		/// <summary>
		/// Empties the scene, calling OnDestroy on each started script as an unload does, and sets the
		/// clock, the input and the screen back.
		/// </summary>
		public static void Clear() {
			foreach (MonoBehaviour script in objects.SelectMany(o => o.components).OfType<MonoBehaviour>().Where(s => s.started)) {
				Call(script, "OnDestroy");
			}
			objects.Clear();
			paused = false;
			Time.frameCount = 0;
			Time.timeScale = 1;
			Input.values.Clear();
			Screen.lockCursor = false;
		}

		/// <summary>One frame: Start for each script that has not started yet, then Update for all.</summary>
		public static void Frame() {
			Time.frameCount++;
			MonoBehaviour[] scripts = objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();
			foreach (MonoBehaviour script in scripts.Where(s => !s.started)) {
				script.started = true;
				Call(script, "Start");
			}
			foreach (MonoBehaviour script in scripts) {
				Call(script, "Update");
			}
		}

		private static void Call(MonoBehaviour script, string message) {
			MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, null, null);
		}
	}

	public static class Time {
		/// <summary>A fixed step: 60 frames a second.</summary>
		public static float deltaTime = 1f / 60f;
		public static float timeScale = 1;
		public static int frameCount { get; internal set; }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Break() { Engine.paused = true; }
	}

	public static class Input {
		/// <summary>The axis and button values the host sets; any other reads 0.</summary>
		public static readonly Dictionary<string, float> values = new Dictionary<string, float>();

		public static float GetAxis(string axisName) { return values.GetValueOrDefault(axisName); }
		public static bool GetButton(string buttonName) { return GetAxis(buttonName) != 0; }
	}

	public static class Screen {
		public static bool lockCursor;
	}

	public static class Mathf {
		public const float Infinity = float.PositiveInfinity;
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
	}
}
