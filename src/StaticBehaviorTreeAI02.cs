/*
 * Loads the tree Static2 from its BTX file, using a Translator built from the waypoints under
 * waypointList. It gives the tree its own blackboard, which holds the controller, and executes the
 * tree every frame once ready. Each time it finishes, with success or failure, the tree is cleared
 * and rerun, and the sixtieth finish reports time, average frame rate and the controller log.
 */
using BehaviorCraft2Common;
using BehaviorCraft2Common.Utils;
using System;
using System.Linq;
using UnityEngine;

public class StaticBehaviorTreeAI02 : MonoBehaviour {
    public GameObject waypointList;
    private BehaviorTreeLoader loader;
    private BehaviorTree tree;
    private bool ready = false;
    public PlatformCharacterController controller;

    private DateTime start;

    // Use this for initialization
    void Start () {
        start = DateTime.Now;
        Translator translator = new Translator(waypointList.GetComponentsInChildren<Waypoint>().ToList());
        loader = new BehaviorTreeLoader(@".\BTs\Static2.BTX", translator);
        tree = loader.GetBehaviorTree("Static2");
        tree.BlackBoardName = "Static2";
        BlackBoard.NewBehaviorTreeBlackBoard("Static2");
        BlackBoard.WriteValueOnBlackBoard("Static2", "controller", controller);
        ready = true;
    }

    int counter = 1;
    // Update is called once per frame
    void Update () {
        if (ready) {
            if (tree.Status == NodeStatus.SUCCESS || tree.Status == NodeStatus.FAILED) {
                // Once counter reaches 60 it stays there, so every later finish logs and pauses
                // again.
                if (counter == 60) {
                    var elapsed = DateTime.Now - start;
                    var frames = Time.frameCount;

                    Debug.Log("Time: " + elapsed.TotalSeconds + "s");
                    Debug.Log("Average FPS: " + frames / elapsed.TotalSeconds);
                    Debug.Log(controller.log);

                    Debug.Break();
                }
                else {
                    counter++;
                }
                // Clear and Execute run in the same frame, so the tree is executed even on the
                // frame it finished.
                tree.Clear();
            }
            tree.Execute();
        }
	}
}
