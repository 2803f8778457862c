/*
 * Runs a character with a behavior tree whose root is a single planning node for the goal
 * "MoveToR1", with the tree and planning data loaded from two files. Start builds the planner,
 * creates the "PlannedBT3" blackboard and fills it with the controller, the planner and
 * "LastMovementWas", then sets ready so that Update only ticks once setup is done. Each frame,
 * Update logs the replan count when it changes. When a run ends in success or failure, Update
 * clears the tree, and after the second such run it logs the elapsed time and the average FPS and
 * pauses the editor.
 */
using BehaviorCraft2.Planning;
using BehaviorCraft2.Planning.Utils;
using BehaviorCraft2Common.Utils;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using BehaviorCraft2Common;

public class PlannedBehaviorTreeAI03 : MonoBehaviour {
  public GameObject waypointList;
  private BehaviorTreeLoader loader;
  private PlanningBehaviorTreeLoader ploader;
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
  /// <summary>
  /// Starts at -1 so the first replan count read is logged, unless that count is itself -1.
  /// </summary>
  private int lastReplans = -1;
  /// <summary>
  /// Starts at 1, so the first finished run only raises it to 2 and the second finished run
  /// triggers the timing report.
  /// </summary>
  private int counter = 1;

  // Use this for initialization
  void Start() {
    start = DateTime.Now;
    Translator t = new Translator(waypointList.GetComponentsInChildren<Waypoint>().ToList());
    FunctionTranslator ft = new FunctionTranslator(controller);
    loader = new BehaviorTreeLoader(@".\BTs\PlannedBT3.BTX", t);
    ploader = new PlanningBehaviorTreeLoader(@".\BTs\Planning3.PX", ft);
    Library library = ploader.Library;
    goals = ploader.Goals;

    g1 = ploader.GetGoalByName("MoveToR1");
    Planner p = new Planner(goals, loader, library, true, false);

    // Starting state
    pnode = new PlanningNode(g1);
    tree = new BehaviorTree(pnode);
    tree.BlackBoardName = "PlannedBT3";
    BlackBoard.NewBehaviorTreeBlackBoard("PlannedBT3");

    BlackBoard.WriteValueOnBlackBoard("PlannedBT3", "controller", controller);
    BlackBoard.WriteValueOnBlackBoard("PlannedBT3", "Planner", p);
    BlackBoard.WriteValueOnBlackBoard("PlannedBT3", "LastMovementWas", "nothing");
    ready = true;
  }

  // Update is called once per frame
  void Update() {
    if(ready) {
      try {
        // The key is the first goal's name plus "Replans"; any exception from this read or from an
        // empty goal list is swallowed so the tree still ticks.
        int replans = BlackBoard.GetValueFromBlackBoard<int>("PlannedBT3", goals[0].Name + "Replans");
        if(replans != lastReplans) {
          lastReplans = replans;
          Debug.Log(lastReplans);
        }
      }
      catch {

      }

      if(tree.Status == NodeStatus.SUCCESS || tree.Status == NodeStatus.FAILED) {
        if(counter == 2) {
          TimeSpan total = DateTime.Now - start;
          int frames = Time.frameCount;
          Debug.Log("Time: " + total.TotalSeconds + "s");
          // An int divided by the double seconds gives a fractional rate, e.g. 600 frames over 20
          // s logs 30.
          Debug.Log("Average FPS: " + (frames / total.TotalSeconds));
          Debug.Break();
        }
        else {
          counter++;
        }
        tree.Clear();
      }
      tree.Execute();
    }
  }
}
