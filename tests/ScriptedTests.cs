/*
 * Runs the scripted scenes and checks the waypoint route, log lines, pause state and doors they
 * leave behind. It then tests parts directly: AStar on a graph built by hand, the static waypoint
 * list after a reload, the door rules through the controller, and the controller's three ways of
 * moving. Lap is one loop from WPStart back to WPStart as Play records it. Play drops a waypoint
 * only when it repeats the one just before, so WPR3O appears twice.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScriptedTests {
	private static readonly string[] Lap = { "WPStart", "WPBar", "WPPatron", "WPR3O", "WPR3", "WPR3O", "WPStart" };

	[Fact]
	public void ScriptedAI01LoopsTenTimesThenReports() {
		Play play = new Play("ScriptedAI01");
		Assert.Equal(Lap, play.route.Take(7));
		// Eleven visits to WPStart: the start of the route plus one return for each of the ten
		// loops.
		Assert.Equal(11, play.route.Count(w => w == "WPStart"));
		Assert.True(Engine.paused);
		Assert.Contains(play.log, l => l.StartsWith("Average FPS: "));
		Assert.True(Play.Door("Door3").open);
	}

	[Fact]
	public void ScriptedAI02UnlocksRoomOneAndClosesItBehind() {
		Play play = new Play("ScriptedAI02");
		Assert.Equal(Lap.Concat(new[] { "WPR1O", "WPR1I", "WPR1", "WPR1I", "WPR1O", "WPStart" }), play.route.Take(13));
		Assert.True(Engine.paused);
		Assert.Contains(play.log, l => l.StartsWith("Average FPS: "));
		Assert.False(Play.Door("Door1").locked);
		Assert.False(Play.Door("Door1").open);
	}

	[Fact]
	public void ScriptedAI03VisitsTheRoomItLogs() {
		Play play = new Play("ScriptedAI03");
		List<string> choices = play.log.Where(l => l == "0" || l == "1").ToList();
		List<string> rooms = play.route.Where(w => w == "WPR1" || w == "WPR2").ToList();
		Assert.Equal(10, choices.Count);
		// Each logged 0 must be followed by a visit to room 1 and each 1 by a visit to room 2, in
		// the same order.
		Assert.Equal(choices.Select(c => c == "0" ? "WPR1" : "WPR2"), rooms);
		Assert.Contains(play.log, l => l.StartsWith("Average FPS: "));
	}

	[Fact]
	public void TestScriptLoopsWithoutEnd() {
		Play play = new Play("TestScript", 3000);
		Assert.Equal(new[] { "WPStart", "WPBar", "WPPatron", "WPR3O", "WPStart", "WPBar" }, play.route.Take(6));
		Assert.False(Engine.paused);
		// This scene never pauses, so Play stops only at the frame limit.
		Assert.Equal(3000, Time.frameCount);
	}

	[Fact]
	public void AStarTakesTheCheaperRoute() {
		Engine.Clear();
		Waypoint a = Point(0, 0), far = Point(5, 5), near = Point(5, -1), end = Point(10, 0);
		a.connections.AddRange(new[] { far, near });
		far.connections.Add(end);
		near.connections.Add(end);
		Engine.Frame();
		AStar aStar = new AStar();
		aStar.FindPath(a, end);
		// Going through far costs about 7.07 + 7.07 = 14.14, and going through near about 5.10 +
		// 5.10 = 10.20, so near wins. The path is listed from the goal back to the start.
		Assert.Equal(new[] { end, near, a }, aStar.path);
	}

	[Fact]
	public void ReloadedLevelSearchesOnlyItsOwnWaypoints() {
		Host.Level();
		Engine.Frame();
		Host.Level();
		Engine.Frame();
		// After two loads the static list must hold exactly the current level's waypoints in the
		// same order, with none from the first load.
		Assert.Equal(Host.waypointList.GetComponentsInChildren<Waypoint>(), Waypoint.waypoints);
	}

	private static Waypoint Point(float x, float z) {
		GameObject point = new GameObject("WP" + x + z);
		point.transform.position = new Vector3(x, 0, z);
		return point.AddComponent<Waypoint>();
	}

	[Fact]
	public void DoorsOpenOnlyUnlockedAndUnjammed() {
		Host.Level();
		Engine.Frame();
		PlatformCharacterController controller = Host.controller;
		doorcontrollerontrigger door = Play.Door("Door1");
		Assert.Same(door, controller.GetClosestDoor());
		controller.OpenDoor();
		// OpenDoor alone leaves Door1 shut here; it opens only after UnlockDoor returns true.
		Assert.False(controller.IsDoorOpen());
		Assert.True(controller.UnlockDoor());
		controller.OpenDoor();
		Assert.True(door.open);
		controller.CloseDoor();
		Assert.False(door.open);
		door.locked = true;
		door.jammed = true;
		// A door that is both locked and jammed cannot be unlocked, and it cannot be opened
		// directly either, but SmashDoor still opens it.
		Assert.False(controller.UnlockDoor());
		door.OpenDoor();
		Assert.False(door.open);
		controller.SmashDoor();
		Assert.True(door.open);
	}

	[Fact]
	public void ControllerWalksRunsAndTeleportsAndTellsHow() {
		Host.Level();
		PlatformCharacterController controller = Host.controller;
		Engine.Frame();
		controller.Walk(Play.Waypoint("WPBar"));
		int walking = Play.Until(() => controller.State == State.Idle);
		Assert.True(controller.WalkedToBar());
		Assert.False(controller.RanToBar());
		controller.Run(Play.Waypoint("WPPatron"));
		int running = Play.Until(() => controller.State == State.Idle);
		Assert.True(controller.RanToPatron());
		// The run covers its leg in fewer frames than the walk covered its leg. The two legs
		// differ (start to bar, then bar to patron), so the result depends on those distances.
		Assert.True(running < walking);
		controller.Teleport(Play.Waypoint("WPStart"));
		Play.Until(() => controller.IsAtWPStart());
		// A teleport is reported as a teleport, not as a run.
		Assert.True(controller.TeleportedToStart());
		Assert.False(controller.RanToStart());
	}
}
