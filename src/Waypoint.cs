using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("AI/Waypoint")]
public class Waypoint : MonoBehaviour {
    /// <summary>
    /// Shared by every instance. Each waypoint adds itself in Start, so the list is empty until
    /// Start has run, and takes itself out when it is destroyed.
    /// </summary>
    public static List<Waypoint> waypoints = new List<Waypoint>();
    public List<Waypoint> connections = new List<Waypoint>();
    public bool closed = false;
    public float gScore = 0f;
    public float hScore = 0f;
    public float fScore = 0f;
    public Waypoint parent = null;

    // Use this for initialization
    void Start () {
        Waypoint.waypoints.Add(this);
	}

    void OnDestroy() {
        Waypoint.waypoints.Remove(this);
    }

    /// <summary>
    /// Clears the per-search fields so the next search starts fresh.
    /// </summary>
    public void Reset() {
        closed = false;
        parent = null;
        gScore = 0;
        hScore = 0;
        fScore = 0;
    }

    public static Waypoint GetClosestWaypoint(Vector3 position) {
        Waypoint closest = null;
        float distance = float.PositiveInfinity;
        foreach (var wp in Waypoint.waypoints) {
            float d = Vector3.Distance(position, wp.transform.position);
            // Because of <=, ties go to the later waypoint in the list. Returns null when the list
            // is empty.
            if (d <= distance) {
                distance = d;
                closest = wp;
            }
        }

        return closest;
    }
}
