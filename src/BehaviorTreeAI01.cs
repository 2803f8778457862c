/*
 * Loads behaviour tree BT1 from a path relative to the working directory, gives it a blackboard
 * holding the character controller, and ticks it once per frame. Each time the tree finishes,
 * whether it succeeds or fails, it is cleared and run again.
 */
using System;
using BehaviorCraft2Common;
using BehaviorCraft2.Planning;
using BehaviorCraft2.Planning.Utils;
using BehaviorCraft2Common.Utils;
using System.Linq;
using UnityEngine;

public class BehaviorTreeAI01 : MonoBehaviour{
	public GameObject waypointList;
	private BehaviorTreeLoader loader;
	private BehaviorTree tree;
	private bool ready = false;
	public PlatformCharacterController controller;
	private DateTime start;
	private int counter = 1;

	private void Start () {
		start = DateTime.Now;
		Translator t = new Translator(waypointList.GetComponentsInChildren<Waypoint>().ToList());
		loader = new BehaviorTreeLoader(".\\BTs\\BT1.BTX",t);
		tree = loader.GetBehaviorTree("BT1");
		// This must match the blackboard created below, because actions look up "controller"
		// through their tree's BlackBoardName.
		tree.BlackBoardName = ("BT1");
		BlackBoard.NewBehaviorTreeBlackBoard("BT1");
		BlackBoard.WriteValueOnBlackBoard("BT1","controller", controller);
		ready = true;
	}
	private void Update () {
		if (ready) {
			if (tree.Status == NodeStatus.SUCCESS || tree.Status == NodeStatus.FAILED) {
				// counter begins at 1, so the tenth finished run logs the elapsed time and mean
				// FPS and pauses the editor. counter then stays at 10, so every later finish does
				// the same.
				if(counter == 10){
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
			tree.Execute();
		}
	}
}
