/*
 * Runs the same scripted waypoint loop as the simpler version but, after WPR3, adds a detour
 * through the door into room R1. At R1 the door's open state, not a stored flag, decides the
 * direction of travel. The timing report and pause come on the eleventh idle arrival at WPStart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ScriptedAI02 : MonoBehaviour {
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
    if(controller.IsAtPosition(waypoints.First(wp => wp.name == "WPStart").transform.position) && controller.State == State.Idle) {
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
      controller.Run(waypoints.First(wp => wp.name == "WPR1O"));
    }
    else if(controller.IsAtPosition(waypoints.First(wp => wp.name == "WPR1O").transform.position) && controller.State == State.Idle) {
      // A closed door means the character is heading in: it tries to open the door and, if the
      // door is still shut afterwards, unlocks and opens it before going to WPR1I; an open door
      // means it is coming back out.
      if(!controller.GetClosestDoor().open) {
        if(!controller.GetClosestDoor().locked) {
          controller.OpenDoor();
        }
        if(!controller.GetClosestDoor().open) {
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
    else if(controller.IsAtPosition(waypoints.First(wp => wp.name == "WPR1I").transform.position) && controller.State == State.Idle) {
      // Trace: door opened at WPR1O, so at WPR1I it is open, gets closed and the character goes to
      // WPR1; on return it is closed, gets opened and the character heads to WPR1O, where it is
      // closed again.
      if(controller.GetClosestDoor().open) {
        controller.CloseDoor();
        controller.Run(waypoints.First(wp => wp.name == "WPR1"));
      }
      else {
        controller.OpenDoor();
        controller.Run(waypoints.First(wp => wp.name == "WPR1O"));
      }
    }
    else if(controller.IsAtPosition(waypoints.First(wp => wp.name == "WPR1").transform.position) && controller.State == State.Idle) {
      controller.Run(waypoints.First(wp => wp.name == "WPR1I"));
    }
  }
}
