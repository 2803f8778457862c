/*
 * Tests planning in two ways: whole planned scenes run through Play with their log checked, and
 * planning trees built by hand with Planned and ticked with Finish. Planned loads a level and runs
 * one frame. It then reads the behavior tree file and the planning file with the same number from
 * the BTs folder, and puts a PlanningNode for one goal on a blackboard named Test, together with
 * the controller and a Planner. Finish clears the tree and runs frames until it leaves RUNNING, so
 * one tree can be run several times. The goal's decompositions keep their TimesSelected counts
 * between runs, and the tests read those counts to see which decomposition the planner chose.
 */
using System;
using System.IO;
using System.Linq;
using BehaviorCraft2.Planning;
using BehaviorCraft2.Planning.Utils;
using BehaviorCraft2Common;
using BehaviorCraft2Common.Utils;
using UnityEngine;
using Xunit;

public class PlanningTests {
	[Theory]
	[InlineData("PlannedBehaviorTreeAI01", "MoveToWPBar: 60, RunToBar: 60, WalkToBar: 0, TeleportToBar: 0,MoveToWPPatron: 60,RunToPatron: 60,WalkToPatron: 0,TeleportToPatron: 0,MoveToWPStart: 60,RunToStart: 60,WalkToStart: 0,TeleportToStart: 0")]
	[InlineData("PlannedBehaviorTreeAI02", "MoveToWPBar: 60, TeleportToBar: 20, WalkToBar: 20, RunToBar: 20,MoveToWPPatron: 60,WalkToPatron: 20,TeleportToPatron: 20,RunToPatron: 20,MoveToWPStart: 60,WalkToStart: 20,TeleportToStart: 20,RunToStart: 20")]
	public void PlannedScenesLogEachChangeOfTheCounts(string scene, string last) {
		Play play = new Play(scene);
		Assert.True(Engine.paused);
		// Expects 180 plus one lines with the count prefix. The last of them is compared as a
		// whole string, so its uneven spacing after commas must match exactly.
		Assert.Equal(180 + 1, play.log.Count(l => l.StartsWith("MoveToWPBar: ")));
		Assert.Equal(last, play.log.Last(l => l.StartsWith("MoveToWPBar: ")));
		Assert.Contains(play.log, l => l.StartsWith("Average FPS: "));
	}

	[Fact]
	public void Planned3ReplansAtTheLockedDoor() {
		Play play = new Play("PlannedBehaviorTreeAI03");
		Assert.True(Engine.paused);
		// In scene 3 the first log line is the lone value 1, and a time report follows it.
		Assert.Equal("1", play.log[0]);
		Assert.StartsWith("Time: ", play.log[1]);
		Assert.True(Host.controller.IsAtWPR1());
	}

	private static (Goal goal, BehaviorTree tree) Planned(string number, string goal, bool replanning) {
		Host.Level();
		Engine.Frame();
		BehaviorTreeLoader loader = new BehaviorTreeLoader(@".\BTs\PlannedBT" + number + ".BTX", new Translator(Host.waypointList.GetComponentsInChildren<Waypoint>().ToList()));
		PlanningBehaviorTreeLoader ploader = new PlanningBehaviorTreeLoader(@".\BTs\Planning" + number + ".PX", new FunctionTranslator(Host.controller));
		// The tree's goal and the returned goal come from separate GetGoalByName calls on the same
		// loader, and the assertions on the returned goal's counts rely on both being the goal the
		// tree updates.
		BehaviorTree tree = new BehaviorTree(new PlanningNode(ploader.GetGoalByName(goal))) { BlackBoardName = "Test" };
		BlackBoard.NewBehaviorTreeBlackBoard("Test");
		BlackBoard.WriteValueOnBlackBoard("Test", "controller", Host.controller);
		BlackBoard.WriteValueOnBlackBoard("Test", "Planner", new Planner(ploader.Goals, loader, ploader.Library, replanning, false));
		return (ploader.GetGoalByName(goal), tree);
	}

	private static void Finish(BehaviorTree tree) {
		// Clear sets the status back to IDLE, so a tree that already finished runs again instead
		// of keeping its old result.
		tree.Clear();
		Play.Until(() => {
			tree.Execute();
			return tree.Status != NodeStatus.RUNNING;
		});
	}

	[Fact]
	public void PreconditionsPickTheDecomposition() {
		(Goal goal, BehaviorTree tree) = Planned("2", "MoveToWPBar", false);
		Finish(tree);
		// The first run picks only the third decomposition. After the controller runs back to
		// WPStart, the second run picks the first decomposition, and TeleportedToBar shows how the
		// controller reached the bar.
		Assert.Equal(new[] { 0, 0, 1 }, goal.Decompositions.Select(d => d.TimesSelected));
		Host.controller.Run(Play.Waypoint("WPStart"));
		Play.Until(() => Host.controller.State == State.Idle);
		Finish(tree);
		Assert.Equal(new[] { 1, 0, 1 }, goal.Decompositions.Select(d => d.TimesSelected));
		Assert.True(Host.controller.TeleportedToBar());
	}

	[Fact]
	public void FailedPlanIsReplannedOnlyWhenReplanningIsOn() {
		(Goal goal, BehaviorTree tree) = Planned("3", "MoveToR1", false);
		Finish(tree);
		Assert.Equal(NodeStatus.FAILED, tree.Status);
		// With replanning off, the replan counter is never written to the blackboard, so reading
		// it throws.
		Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => BlackBoard.GetValueFromBlackBoard<int>("Test", "MoveToR1Replans"));

		(goal, tree) = Planned("3", "MoveToR1", true);
		Finish(tree);
		Assert.Equal(NodeStatus.SUCCESS, tree.Status);
		// With replanning on there is exactly one replan, and the first two decompositions are
		// each chosen once.
		Assert.Equal(1, BlackBoard.GetValueFromBlackBoard<int>("Test", "MoveToR1Replans"));
		Assert.Equal(new[] { 1, 1, 0 }, goal.Decompositions.Select(d => d.TimesSelected));
		Assert.True(Host.controller.IsAtWPR1());
	}

	[Fact]
	public void UnknownCheckerStopsTheLoad() {
		Host.Level();
		string path = Path.Combine(Path.GetTempPath(), "Unknown.PX");
		// This planning file names a precondition the controller has no checker for, and the
		// loader must refuse it with a message that starts with that name.
		File.WriteAllText(path, "<Planning><Goal Name=\"G\"><ReachedWhen Name=\"IsAtWPBar\"/><Decomposition><Precondition Name=\"IsAtTheMoon\"/></Decomposition></Goal></Planning>");
		Exception e = Assert.Throws<Exception>(() => new PlanningBehaviorTreeLoader(path, new FunctionTranslator(Host.controller)));
		Assert.StartsWith("IsAtTheMoon", e.Message);
	}
}
