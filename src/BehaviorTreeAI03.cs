/*
 * Loads behaviour tree BT3 from a path relative to the working directory, registers a blackboard
 * holding the character controller, and executes the tree once per frame. It restarts the tree
 * after every success or failure.
 */
using System;
using BehaviorCraft2Common;
using BehaviorCraft2.Planning;
using BehaviorCraft2.Planning.Utils;
using BehaviorCraft2Common.Utils;
using System.Linq;
using UnityEngine;

public class BehaviorTreeAI03 : MonoBehaviour{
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
		loader = new BehaviorTreeLoader(".\\BTs\\BT3.BTX",t);
		tree = loader.GetBehaviorTree("BT3");
		// Leaf actions fetch "controller" via this name, so it must be the same as the blackboard
		// made below.
		tree.BlackBoardName = ("BT3");
		BlackBoard.NewBehaviorTreeBlackBoard("BT3");
		BlackBoard.WriteValueOnBlackBoard("BT3","controller", controller);
		ready = true;
	}
	private void Update () {
		if (ready) {
			if (tree.Status == NodeStatus.SUCCESS || tree.Status == NodeStatus.FAILED) {
				// The tenth finished run, counted from 1, logs the run time and mean frame rate
				// and pauses the editor. counter is not advanced past 10, so every later finish
				// does it again.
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
