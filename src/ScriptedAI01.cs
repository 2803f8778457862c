/*
 * Moves a character around a fixed loop of named child waypoints: WPStart, WPBar, WPPatron, WPR3O
 * (where it opens a door), WPR3, then back to WPStart. Each frame, Update finds the waypoint the
 * controller is idle at and sends it to the next one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ScriptedAI01 : MonoBehaviour {
  public PlatformCharacterController controller;
  public GameObject waypointList;
  private List<Waypoint> waypoints;
  private DateTime start;
  private int counter = 0;

  // Use this for initialization
  void Start() {
    start = DateTime.Now;
    waypoints = waypointList.GetComponentsInChildren<Waypoint>().ToList();
  }

  // Update is called once per frame
  void Update() {
    // A branch only fires while the controller is Idle at that waypoint, so no new order is given
    // while it is in any other state; First throws if no child waypoint has the name.
    if(controller.IsAtPosition(waypoints.First(wp =>wp.name == "WPStart").transform.position) && controller.State == State.Idle) {
      // Incremented on each idle arrival at WPStart, so the eleventh arrival, counting the first
      // frame if it starts there, reports and pauses; Run is still called afterwards.
      if(counter == 10) {
        TimeSpan total = DateTime.Now - start;
        int frames = Time.frameCount;
        Debug.Log("Time: " + total.TotalSeconds + "s");
        Debug.Log("Average FPS: " + (frames / total.TotalSeconds));
        Debug.Break();
      }
      else {
        counter++;
      }
      controller.Run(waypoints.First(wp => wp.name == "WPBar"));
    }
    else if(controller.IsAtPosition(waypoints.First(wp => wp.name == "WPBar").transform.position) && controller.State == State.Idle) {
      controller.Run(waypoints.First(wp => wp.name == "WPPatron"));
    }
    else if(controller.IsAtPosition(waypoints.First(wp => wp.name == "WPPatron").transform.position) && controller.State == State.Idle) {
      controller.Run(waypoints.First(wp => wp.name == "WPR3O"));
    }
    else if(controller.IsAtPosition(waypoints.First(wp => wp.name == "WPR3O").transform.position) && controller.State == State.Idle) {
      controller.OpenDoor();
      controller.Run(waypoints.First(wp => wp.name == "WPR3"));
    }
    else if(controller.IsAtPosition(waypoints.First(wp => wp.name == "WPR3").transform.position) && controller.State == State.Idle) {
      controller.Run(waypoints.First(wp => wp.name == "WPStart"));
    }
  }
}
