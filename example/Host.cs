// The host's part, which the engine's scene and editor would do: lays out the tavern level, gives
// the scripts their fields and runs the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Host {
	/// <summary>Run with no frames=N given: enough for the longest scene to end.</summary>
	public const int DefaultFrames = 100000;

	private static readonly (string name, float x, float z)[] Waypoints = {
		("WPStart", 0, 0), ("WPBar", 6, 0), ("WPPatron", 6, 6), ("WPR3O", 0, 6), ("WPR3", -5, 6),
		("WPR4O", -5, 0), ("WPR1O", 0, -4), ("WPR1I", 0, -7), ("WPR1", 0, -10), ("WPR2O", 6, -4),
		("WPR2I", 6, -7), ("WPR2", 6, -10),
	};

	private static readonly string[] Paths = {
		"WPStart-WPBar", "WPBar-WPPatron", "WPPatron-WPR3O", "WPR3O-WPStart", "WPR3O-WPR3", "WPStart-WPR4O",
		"WPStart-WPR1O", "WPR1O-WPR1I", "WPR1I-WPR1", "WPR1O-WPR2O", "WPR2O-WPR2I", "WPR2I-WPR2",
	};

	public static GameObject agent;
	public static PlatformCharacterController controller;
	public static GameObject waypointList;
	public static readonly Dictionary<GameObject, float> highest = new Dictionary<GameObject, float>();

	/// <summary>
	/// A new scene holding the level: the Main Camera, the waypoints, the doors (room 1's locked)
	/// and the agent at WPStart.
	/// </summary>
	public static void Level() {
		Engine.Clear();
		highest.Clear();
		GameObject camera = new GameObject("Main Camera");
		camera.transform.position = new Vector3(8, 10, -8);
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraControl>();

		waypointList = new GameObject("Waypoints");
		foreach ((string name, float x, float z) in Waypoints) {
			GameObject waypoint = new GameObject(name);
			waypoint.transform.parent = waypointList.transform;
			waypoint.transform.position = new Vector3(x, 0, z);
			waypoint.AddComponent<Waypoint>();
		}
		Waypoint[] all = waypointList.GetComponentsInChildren<Waypoint>();
		foreach (string[] ends in Paths.Select(p => p.Split('-'))) {
			Waypoint a = all.First(w => w.name == ends[0]);
			Waypoint b = all.First(w => w.name == ends[1]);
			a.connections.Add(b);
			b.connections.Add(a);
		}

		Door("Door1", 0, -5.5f).locked = true;
		Door("Door2", 6, -5.5f);
		Door("Door3", -2.5f, 6);

		agent = Character("Agent", Vector3.zero);
		controller = agent.AddComponent<PlatformCharacterController>();
		controller.waypointList = waypointList;
	}

	private static doorcontrollerontrigger Door(string name, float x, float z) {
		GameObject door = new GameObject(name);
		door.transform.position = new Vector3(x, 0, z);
		return door.AddComponent<doorcontrollerontrigger>();
	}

	public static GameObject Character(string name, Vector3 position) {
		GameObject character = new GameObject(name);
		character.transform.position = position;
		character.AddComponent<CharacterController>();
		character.AddComponent<NormalCharacterMotor>();
		character.AddComponent<AlignmentTracker>();
		highest[character] = position.y;
		return character;
	}

	/// <summary>
	/// The level with the named script on the agent. Follower and AimLookCharacterController go on a
	/// second character, while the agent runs TestScript's loop.
	/// </summary>
	public static void Load(string scene) {
		Level();
		if (scene == "Follower" || scene == "AimLookCharacterController") {
			GameObject second = Character(scene, new Vector3(0, 0, -3));
			if (scene == "Follower") {
				Follower follower = second.AddComponent<Follower>();
				follower.target = agent;
				follower.desiredDistance = 2;
			}
			else {
				second.AddComponent<AimLookCharacterController>();
			}
			scene = "TestScript";
		}
		Type type = typeof(PlatformCharacterController).Assembly.GetType(scene);
		if (type == null || !type.IsSubclassOf(typeof(MonoBehaviour))) {
			throw new ArgumentException("No scene " + scene);
		}
		Component script = agent.AddComponent(type);
		type.GetField("controller")?.SetValue(script, controller);
		type.GetField("waypointList")?.SetValue(script, waypointList);
	}

	/// <summary>Runs frames until Debug.Break or the frame limit, noting how high each character got.</summary>
	public static void Run(int frames) {
		while (!Engine.paused && Time.frameCount < frames) {
			Engine.Frame();
			foreach (GameObject character in highest.Keys.ToList()) {
				highest[character] = Math.Max(highest[character], character.transform.position.y);
			}
		}
	}

	/// <summary>dotnet run --project example -- NAME [frames=N] [AXIS=VALUE ...]</summary>
	public static int Main(string[] args) {
		if (args.Length == 0) {
			Console.WriteLine("usage: dotnet run --project example -- NAME [frames=N] [AXIS=VALUE ...]");
			return 2;
		}
		Load(args[0]);
		int frames = DefaultFrames;
		foreach (string[] word in args.Skip(1).Select(a => a.Split('='))) {
			if (word[0] == "frames") {
				frames = int.Parse(word[1]);
			}
			else {
				Input.values[word[0]] = float.Parse(word[1], System.Globalization.CultureInfo.InvariantCulture);
			}
		}
		Run(frames);

		Console.WriteLine("frames: " + Time.frameCount + (Engine.paused ? " (Debug.Break)" : " (frame limit)"));
		foreach (GameObject character in highest.Keys) {
			string distance = character == agent ? "" : ", distance to Agent " + Vector3.Distance(character.transform.position, agent.transform.position).ToString("F2");
			Console.WriteLine(character.name + ": position " + character.transform.position + ", facing " + character.transform.forward + ", highest y " + highest[character].ToString("F2") + distance);
		}
		Console.WriteLine("agent's state: " + controller.State);
		Console.WriteLine("Main Camera: facing " + Camera.main.transform.forward + ", cursor locked: " + Screen.lockCursor);
		return 0;
	}
}
