/*
 * Executes the tree Static3, read from its BTX file with a Translator over the child waypoints,
 * every frame after Start has registered the controller on a blackboard named Static3. Whenever
 * the tree succeeds or fails, timing and the controller log are written, the editor is paused and
 * the tree is cleared to run again.
 */
using BehaviorCraft2Common;
using BehaviorCraft2Common.Utils;
using System;
using System.Linq;
using UnityEngine;

public class StaticBehaviorTreeAI03 : MonoBehaviour {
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
        loader = new BehaviorTreeLoader(@".\BTs\Static3.BTX", translator);
        tree = loader.GetBehaviorTree("Static3");
        tree.BlackBoardName = "Static3";
        BlackBoard.NewBehaviorTreeBlackBoard("Static3");
        BlackBoard.WriteValueOnBlackBoard("Static3", "controller", controller);
        ready = true;
    }

    int counter = 1;

    // Update is called once per frame
    void Update () {
        if (ready) {
            if (tree.Status == NodeStatus.SUCCESS || tree.Status == NodeStatus.FAILED) {
                // counter starts at 1 and this branch never raises it, so the first finished run
                // logs and pauses, as does every later one.
                if (counter == 1) {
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
            // Executed every frame while ready, including right after a Clear.
            tree.Execute();
        }
	}
}
