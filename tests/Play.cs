/*
 * Plays a scene as the start command does and records what it produced. The static constructor
 * walks up from the build output directory to the first folder that holds BTs and makes it the
 * working directory, so the relative BTs paths used by other tests resolve. Tests run one at a
 * time because Host, Engine, Input and the console are shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs a scene as the start command does, from the repository root, keeping what the scripts log
/// and the waypoints the agent passes, in order.
/// </summary>
public class Play {
	public readonly List<string> log;
	public readonly List<string> route = new List<string>();

	static Play() {
		string root = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(root, "BTs"))) {
			root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
		}
		Directory.SetCurrentDirectory(root);
	}

	public Play(string scene, int frames = Host.DefaultFrames, string input = null) {
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try {
			Host.Load(scene);
			if (input != null) {
				Input.values[input] = 1;
			}
			Waypoint[] waypoints = Host.waypointList.GetComponentsInChildren<Waypoint>();
			while (!Engine.paused && Time.frameCount < frames) {
				Host.Run(Time.frameCount + 1);
				Waypoint at = waypoints.FirstOrDefault(w => Host.controller.IsAtPosition(w));
				// A waypoint is added only when it differs from the last one recorded, so standing
				// on a point for many frames adds it once, while coming back to it later adds it
				// again.
				if (at != null && at.name != route.LastOrDefault()) {
					route.Add(at.name);
				}
			}
		}
		finally {
			// The console is restored in finally, so a scene that throws does not leave output
			// captured.
			Console.SetOut(console);
		}
		// If the captured output ends with a newline, the last entry of log is an empty string.
		log = output.ToString().Split(Environment.NewLine).ToList();
	}

	public static Waypoint Waypoint(string name) {
		return Host.waypointList.GetComponentsInChildren<Waypoint>().First(w => w.name == name);
	}

	public static doorcontrollerontrigger Door(string name) {
		return UnityEngine.Object.FindSceneObjectsOfType(typeof(doorcontrollerontrigger)).Cast<doorcontrollerontrigger>().First(d => d.name == name);
	}

	/// <summary>Runs frames until the condition holds, failing after the limit.</summary>
	public static int Until(Func<bool> condition, int limit = 2000) {
		int frames = 0;
		while (!condition()) {
			// The condition is checked before each frame. A condition that already holds returns
			// 0, and the test fails on the limit-th check, after limit minus one frames have run.
			Assert.True(++frames < limit, "the condition did not hold in time");
			Engine.Frame();
		}
		return frames;
	}
}
