/*
 * Runs a behaviour tree built from a Sequence of three planning nodes for the goals MoveToWPBar,
 * MoveToWPPatron and MoveToWPStart. The Sequence uses a planner drawn from Planning1.PX and
 * PlannedBT1.BTX. Start stores the planner, the controller and a LastMovementWas of "nothing" on
 * the PlannedBT1 blackboard. Update restarts the tree after each finish and ticks it every frame.
 */
using System;
using BehaviorCraft2Common;
using BehaviorCraft2.Planning;
using BehaviorCraft2.Planning.Utils;
using BehaviorCraft2Common.Utils;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class PlannedBehaviorTreeAI01 : MonoBehaviour{ 
	public GameObject waypointList;

	BehaviorTreeLoader loader;
	PlanningBehaviorTreeLoader ploader;

	private BehaviorTree tree;
	private bool ready = false;
	public PlatformCharacterController controller;

	private List<Goal> goals;
	private PlanningNode pnode;
	private PlanningNode pnode2;
	private PlanningNode pnode3;
	private Goal g1;
	private Goal g2;
	private Goal g3;
	private DateTime start;
	private string lastWrite = string.Empty;
	private int counter = 1;
	private void Start () {
		start = DateTime.Now;
		Translator t = new Translator(waypointList.GetComponentsInChildren<Waypoint>().ToList());
		FunctionTranslator f = new FunctionTranslator(controller);
		loader = new BehaviorTreeLoader(".\\BTs\\PlannedBT1.BTX",t);
		ploader = new PlanningBehaviorTreeLoader(".\\BTs\\Planning1.PX",f);
		Library lib = ploader.Library;
		goals = ploader.Goals;
		// WriteCSV reads g1 to g3 on every frame, so all three goal names must exist in the
		// planning file.
		g1 = ploader.GetGoalByName("MoveToWPBar");
		g2 = ploader.GetGoalByName("MoveToWPPatron");
		g3 = ploader.GetGoalByName("MoveToWPStart");
		Planner planner = new Planner(goals,loader,lib,false,false);

		pnode = new PlanningNode(g1);
		pnode2 = new PlanningNode(g2);
		pnode3 = new PlanningNode(g3);		
		Sequence s = new Sequence(pnode,pnode2,pnode3);
		
		tree = new BehaviorTree(s);
		tree.BlackBoardName = ("PlannedBT1");
		BlackBoard.NewBehaviorTreeBlackBoard("PlannedBT1");
		BlackBoard.WriteValueOnBlackBoard("PlannedBT1","controller", controller);
		BlackBoard.WriteValueOnBlackBoard("PlannedBT1","Planner", planner);
		BlackBoard.WriteValueOnBlackBoard("PlannedBT1","LastMovementWas", "nothing");
		ready = true;
	}
	private void Update () {
		if (ready) {
			if (tree.Status == NodeStatus.SUCCESS || tree.Status == NodeStatus.FAILED) {	
				// The 60th finished run logs the total time and mean frame rate and pauses the
				// editor. counter stays at 60 afterwards, so each later finish does the same.
				if(counter == 60){
					TimeSpan ts = DateTime.Now - start;
					int frames = Time.frameCount;
					Debug.Log("Time: " + ts.TotalSeconds + "s");
					Debug.Log("Average FPS: " + (frames/ts.TotalSeconds));
					Debug.Break();
				}else{
					counter ++;
				}
				tree.Clear();
			}
			// Counts are sampled before the tick, so a selection made during this frame shows on
			// the next one.
			WriteCSV();
			tree.Execute();
		}
	}

	/// <summary>
	/// Each decomposition needs at least one DecomposedTo entry, since only the first one is named.
	/// The entries for g1 are joined with a comma and space, while the rest use a bare comma.
	/// </summary>
	private void WriteCSV(){
		string final = g1.Name + ": "+g1.TimesSelected;
		foreach(DecompositionEntry d in g1.Decompositions){
			final += ", " + d.DecomposedTo[0].Name + ": " + d.TimesSelected;
		}
		final += "," + g2.Name + ": "+g2.TimesSelected;
		foreach(DecompositionEntry d in g2.Decompositions){
			final += "," + d.DecomposedTo[0].Name + ": " + d.TimesSelected;			
		}
		final += "," + g3.Name + ": "+g3.TimesSelected;
		foreach(DecompositionEntry d in g3.Decompositions){
			final += "," + d.DecomposedTo[0].Name + ": " + d.TimesSelected;			
		}
		
		// Logging only on a change gives one line per new selection instead of one per frame.
		if(final != lastWrite){
			Debug.Log(final);
			lastWrite = final;
		}

	}
}
