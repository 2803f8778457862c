/*
 * Runs the tree Static1 in a loop, loaded from a BTX file with a Translator over the child
 * waypoints, with the controller on the tree's blackboard under "controller". Finished runs are
 * counted and the tree cleared and executed again; the sixtieth finish logs timing and the
 * controller log and pauses.
 */
using BehaviorCraft2Common;
using BehaviorCraft2Common.Utils;
using System;
using System.Linq;
using UnityEngine;

public class StaticBehaviorTreeAI01 : MonoBehaviour {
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
        loader = new BehaviorTreeLoader(@".\BTs\Static1.BTX", translator);
        tree = loader.GetBehaviorTree("Static1");
        tree.BlackBoardName = "Static1";
        BlackBoard.NewBehaviorTreeBlackBoard("Static1");
        BlackBoard.WriteValueOnBlackBoard("Static1", "controller", controller);
        // Set last, so if any loading step throws, Update keeps skipping the tree.
        ready = true;
    }

    int counter = 1;

	// Update is called once per frame
	void Update () {
        if (ready) {
            if (tree.Status == NodeStatus.SUCCESS || tree.Status == NodeStatus.FAILED) {
                // counter starts at 1, so finishes 1 to 59 raise it to 60 and the sixtieth logs.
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
                tree.Clear();
            }
            tree.Execute();
        }
	}
}
