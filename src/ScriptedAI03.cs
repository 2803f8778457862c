/*
 * Walks the controller around a fixed circuit of named waypoints. Each frame, the first branch
 * whose waypoint the controller stands idle at sends it on, so nothing is issued mid-move. The
 * route is WPStart, WPBar, WPPatron, WPR3O, WPR3, then at random the WPR1 or WPR2 loop, whose
 * nearest door is opened, passed, shut and reopened before returning to WPStart. After ten counted
 * WPStart arrivals, the next one logs timing and pauses the editor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ScriptedAI03 : MonoBehaviour {
    public PlatformCharacterController controller;
    public GameObject waypointList;

    private List<Waypoint> waypoints;
	// Use this for initialization
	void Start () {
        start = DateTime.Now;
        waypoints = waypointList.GetComponentsInChildren<Waypoint>().ToList();
	}

    /// <summary>
    /// Seeded from the current millisecond, 0 to 999, so the seed varies between runs.
    /// </summary>
    System.Random rand = new System.Random(System.DateTime.Now.Millisecond);

    int counter = 0;
    DateTime start;

	// Update is called once per frame
	void Update() {
        // Every check looks waypoints up by name again; First throws if none has that name, and
        // branch order decides which wins if two share a position.
        if (controller.IsAtPosition(waypoints.First(wp => wp.name == "WPStart").transform.position) && controller.State == State.Idle) {
            // counter goes from 0 to 10 over ten arrivals, so the eleventh logs; it is never
            // reset, so every later arrival logs again.
            if (counter == 10) {
                var elapsed = DateTime.Now - start;
                var frames = Time.frameCount;

                Debug.Log("Time: " + elapsed.TotalSeconds + "s");
                Debug.Log("Average FPS: " + frames / elapsed.TotalSeconds);

                // Debug.Break pauses the editor, but the Run below is still issued this frame.
                Debug.Break();
            }
            else {
                counter++;
            }
            

            controller.Run(waypoints.First(wp => wp.name == "WPBar"));
        }
        else if (controller.IsAtPosition(waypoints.First(wp => wp.name == "WPBar").transform.position) && controller.State == State.Idle) {
            controller.Run(waypoints.First(wp => wp.name == "WPPatron"));
        }
        else if (controller.IsAtPosition(waypoints.First(wp => wp.name == "WPPatron").transform.position) && controller.State == State.Idle) {
            controller.Run(waypoints.First(wp => wp.name == "WPR3O"));
        }
        else if (controller.IsAtPosition(waypoints.First(wp => wp.name == "WPR3O").transform.position) && controller.State == State.Idle) {
            controller.OpenDoor();
            controller.Run(waypoints.First(wp => wp.name == "WPR3"));
        }
        else if (controller.IsAtPosition(waypoints.First(wp => wp.name == "WPR3").transform.position) && controller.State == State.Idle) {
            // Next(0, 2) yields 0 or 1, choosing between the WPR1O and WPR2O loops.
            int choice = rand.Next(0, 2);
            Debug.Log(choice);
            if (choice == 0) {
                controller.Run(waypoints.First(wp => wp.name == "WPR1O"));
            }
            else {
                controller.Run(waypoints.First(wp => wp.name == "WPR2O"));
            }
        }
        else if (controller.IsAtPosition(waypoints.First(wp => wp.name == "WPR1O").transform.position) && controller.State == State.Idle) {
            // A shut door here means the way in; an open one means the character has come back out
            // after reopening it at WPR1I.
            if (!controller.GetClosestDoor().open) {
                if (!controller.GetClosestDoor().locked) {
                    controller.OpenDoor();
                }
                
                // The door is queried again after OpenDoor, so one that stayed shut because it was
                // locked gets unlocked and opened.
                if (!controller.GetClosestDoor().open) {
                    controller.UnlockDoor();
                    controller.OpenDoor();
                }
                

                controller.Run(waypoints.First(wp => wp.name == "WPR1I"));
            }
            else {
                controller.CloseDoor();
                controller.Run(waypoints.First(wp => wp.name == "WPStart"));
            }
        }
        else if (controller.IsAtPosition(waypoints.First(wp => wp.name == "WPR1I").transform.position) && controller.State == State.Idle) {
            // Arriving from WPR1O finds the door open, so it is shut behind; arriving from WPR1
            // finds it shut, so it is reopened for the way out.
            if (controller.GetClosestDoor().open) {
                controller.CloseDoor();
                controller.Run(waypoints.First(wp => wp.name == "WPR1"));
            }
            else {
                controller.OpenDoor();
                controller.Run(waypoints.First(wp => wp.name == "WPR1O"));
            }
        }
        else if (controller.IsAtPosition(waypoints.First(wp => wp.name == "WPR1").transform.position) && controller.State == State.Idle) {
            // Loop trace: WPR1O opens, WPR1I shuts, WPR1, WPR1I reopens, WPR1O shuts, then
            // WPStart.
            controller.Run(waypoints.First(wp => wp.name == "WPR1I"));
        }
        else if (controller.IsAtPosition(waypoints.First(wp => wp.name == "WPR2O").transform.position) && controller.State == State.Idle) {
            // Same door handling as the WPR1O branch, for the WPR2 loop.
            if (!controller.GetClosestDoor().open) {
                if (!controller.GetClosestDoor().locked) {
                    controller.OpenDoor();
                }
                
                if (!controller.GetClosestDoor().open) {
                    controller.UnlockDoor();
                    controller.OpenDoor();
                }
                

                controller.Run(waypoints.First(wp => wp.name == "WPR2I"));
            }
            else {
                controller.CloseDoor();
                controller.Run(waypoints.First(wp => wp.name == "WPStart"));
            }
        }
        else if (controller.IsAtPosition(waypoints.First(wp => wp.name == "WPR2I").transform.position) && controller.State == State.Idle) {
            if (controller.GetClosestDoor().open) {
                controller.CloseDoor();
                controller.Run(waypoints.First(wp => wp.name == "WPR2"));
            }
            else {
                controller.OpenDoor();
                controller.Run(waypoints.First(wp => wp.name == "WPR2O"));
            }
        }
        else if (controller.IsAtPosition(waypoints.First(wp => wp.name == "WPR2").transform.position) && controller.State == State.Idle) {
            controller.Run(waypoints.First(wp => wp.name == "WPR2I"));
        }
    }
}
