/*
 * Loops the controller forever through WPStart, WPBar, WPPatron, WPR3O and back, sending it to the
 * next waypoint only once it is idle at the current one, with no counting or logging.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TestScript : MonoBehaviour {
    public PlatformCharacterController controller;
    public GameObject waypointList;

    private List<Waypoint> waypoints;
	// Use this for initialization
	void Start () {
        // Collected from waypointList's children; the lookups below match by name with First,
        // which throws if a name is absent.
        waypoints = waypointList.GetComponentsInChildren<Waypoint>().ToList();
	}
	
	// Update is called once per frame
	void Update () {
        if (controller.IsAtPosition(waypoints.First(wp => wp.name == "WPStart").transform.position) && controller.State == State.Idle) {
            controller.Run(waypoints.First(wp => wp.name == "WPBar"));
        }
        else if (controller.IsAtPosition(waypoints.First(wp => wp.name == "WPBar").transform.position) && controller.State == State.Idle) {
            controller.Run(waypoints.First(wp => wp.name == "WPPatron"));
        }
        else if (controller.IsAtPosition(waypoints.First(wp => wp.name == "WPPatron").transform.position) && controller.State == State.Idle) {
            controller.Run(waypoints.First(wp => wp.name == "WPR3O"));
        }
        else if (controller.IsAtPosition(waypoints.First(wp => wp.name == "WPR3O").transform.position) && controller.State == State.Idle) {
            controller.Run(waypoints.First(wp => wp.name == "WPStart"));
        }
    }
}
