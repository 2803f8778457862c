/*
 * Checks behavior trees in two ways: whole tree scenes run through Play, and small trees built
 * with Tree and ticked with Ticks in a level loaded by Host.Level. Tree wraps its children in a
 * Sequence and writes the controller to a blackboard named Test. Ticks executes the tree once,
 * then runs one engine frame before each further execution while the status is RUNNING, and
 * returns the number of executions, so a tree that finishes at once counts 1. The last test checks
 * that unknown action names, missing parameters, missing tree names and an empty blackboard all
 * throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BehaviorCraft2Common;
using BehaviorCraft2Common.Utils;
using UnityEngine;
using Xunit;

public class TreeTests {
	[Theory]
	[InlineData("BehaviorTreeAI01", 11)]
	[InlineData("BehaviorTreeAI02", 21)]
	[InlineData("BehaviorTreeAI03", 21)]
	public void BehaviorTreeScenesRunTheirTreeTenTimes(string scene, int atStart) {
		Play play = new Play(scene);
		Assert.True(Engine.paused);
		Assert.Equal(atStart, play.route.Count(w => w == "WPStart"));
		Assert.Contains(play.log, l => l.StartsWith("Average FPS: "));
	}

	[Theory]
	[InlineData("StaticBehaviorTreeAI01", "WalkBar: 60, RunBar: 0, TeleportBar: 0WalkPatron: 0, RunPatron: 60, TeleportPatron: 0WalkStart: 0, RunStart: 0, TeleportStart: 60")]
	[InlineData("StaticBehaviorTreeAI02", "WalkBar: 0, RunBar: 0, TeleportBar: 60WalkPatron: 60, RunPatron: 0, TeleportPatron: 0WalkStart: 0, RunStart: 60, TeleportStart: 0")]
	public void StaticScenesCountSixtyRuns(string scene, string counts) {
		Play play = new Play(scene);
		Assert.True(Engine.paused);
		Assert.Contains(play.log, l => l.StartsWith("Average FPS: "));
		// The counts for the three destinations are run together on one log line with no
		// separator, and the line must match exactly.
		Assert.Contains(counts, play.log);
	}

	[Fact]
	public void Static3GetsIntoRoomOneOnce() {
		Play play = new Play("StaticBehaviorTreeAI03");
		Assert.True(Engine.paused);
		// There must be exactly one FPS report, so the scene reports only once.
		Assert.Single(play.log, l => l.StartsWith("Average FPS: "));
		Assert.True(Host.controller.IsAtWPR1());
		Assert.True(Play.Door("Door1").open);
	}

	private static BehaviorTree Tree(params Node[] children) {
		BehaviorTree tree = new BehaviorTree(new Sequence(children)) { BlackBoardName = "Test" };
		BlackBoard.NewBehaviorTreeBlackBoard("Test");
		BlackBoard.WriteValueOnBlackBoard("Test", "controller", Host.controller);
		return tree;
	}

	private static int Ticks(BehaviorTree tree) {
		int ticks = 1;
		for (tree.Execute(); tree.Status == NodeStatus.RUNNING; tree.Execute()) {
			Engine.Frame();
			ticks++;
		}
		return ticks;
	}

	[Fact]
	public void SequenceAndSelectorOverTicks() {
		Host.Level();
		Engine.Frame();
		BehaviorTree failing = Tree(new OpenDoor(), new Run(Play.Waypoint("WPBar")));
		// The first child fails on the first tick, so the Sequence fails there and the controller
		// never leaves Idle.
		Assert.Equal(1, Ticks(failing));
		Assert.Equal(NodeStatus.FAILED, failing.Status);
		Assert.Equal(State.Idle, Host.controller.State);

		// OpenDoor fails on the locked door and UnlockDoor succeeds, so the Selector succeeds. The
		// Sequence's second OpenDoor then opens the door, all within one tick.
		BehaviorTree unlocking = Tree(new Selector(new OpenDoor(), new UnlockDoor()), new OpenDoor());
		Assert.Equal(1, Ticks(unlocking));
		Assert.Equal(NodeStatus.SUCCESS, unlocking.Status);
		Assert.True(Play.Door("Door1").open);

		Play.Door("Door1").open = false;
		Play.Door("Door1").locked = true;
		// Both Selector branches fail on the door that was locked again, so the Sequence fails in
		// one tick.
		BehaviorTree allFail = Tree(new Selector(new OpenDoor(), new OpenDoor()), new SmashDoor());
		Assert.Equal(1, Ticks(allFail));
		Assert.Equal(NodeStatus.FAILED, allFail.Status);

		BehaviorTree running = Tree(new Run(Play.Waypoint("WPBar")), new OpenDoor());
		// Run stays RUNNING for more than 60 ticks. After it arrives at the bar, OpenDoor opens
		// Door2 instead of Door1.
		Assert.True(Ticks(running) > 60);
		Assert.Equal(NodeStatus.SUCCESS, running.Status);
		Assert.True(Play.Door("Door2").open);
		// Clear sets the finished tree back to IDLE, and one more tick starts Run toward the bar
		// again, which puts the controller in the Running state.
		running.Clear();
		Assert.Equal(NodeStatus.IDLE, running.Status);
		running.Execute();
		Assert.Equal(NodeStatus.RUNNING, running.Status);
		Assert.Equal(State.Running, Host.controller.State);
	}

	[Fact]
	public void MissingTreesNodesAndKeysAreRefused() {
		Host.Level();
		Translator translator = new Translator(Host.waypointList.GetComponentsInChildren<Waypoint>().ToList());
		Assert.Throws<Exception>(() => translator.InstantiateActionNode("Action", "Dance"));
		Assert.Throws<Exception>(() => translator.InstantiateActionNode("Action", "Run"));
		Assert.IsType<Run>(translator.InstantiateActionNode("Action", "Run", new KeyValuePair<string, string>("Waypoint", "WPBar")));
		// Asking a loaded file for a tree it does not contain throws KeyNotFoundException.
		Assert.Throws<KeyNotFoundException>(() => new BehaviorTreeLoader(@".\BTs\BT1.BTX", translator).GetBehaviorTree("BT2"));
		BehaviorTree tree = new BehaviorTree(new OpenDoor()) { BlackBoardName = "Empty" };
		BlackBoard.NewBehaviorTreeBlackBoard("Empty");
		// The Empty blackboard holds no controller, so OpenDoor's first tick throws.
		Assert.Throws<KeyNotFoundException>(() => tree.Execute());
	}
}
