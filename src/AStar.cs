/*
 * Runs an A* search over Waypoint objects, scoring each node as the distance walked from the start
 * plus the straight-line distance to the goal. Scores, parents and closed flags live on the shared
 * waypoints, so FindPath resets all of them first. It then keeps closing the lowest-scored open
 * node until it reaches the goal, and leaves path null if the open list empties first.
 */
using System.Collections.Generic;
using UnityEngine;

public class AStar {
	public List<Waypoint> path;

	public AStar () {
	}

	private static System.Comparison<Waypoint> FScoreComparison = CompareWaypointsByFScore;

	private static int CompareWaypointsByFScore(Waypoint x,Waypoint y) {
		if (x.fScore > y.fScore) {
			return 1;
		} else if (x.fScore < y.fScore) { 
			return -1;
		}
		return 0;
	}
	
	public void FindPath(Waypoint startWaypoint,Waypoint endWaypoint) {
		
		//BOILERPLATE TIDY UP
		foreach(Waypoint aWaypoint in Waypoint.waypoints) {
			aWaypoint.Reset();
		}
		
		path = null;
		
		List<Waypoint> openList = new List<Waypoint>();
		openList.Add (startWaypoint);
		
		while (openList.Count > 0) {

			// Each pass fully re-sorts the open list so the lowest fScore sits at index 0; ties
			// come out in no fixed order.
			openList.Sort(FScoreComparison);
			Waypoint current = openList[0];
		
			//Remove it from the open list
			openList.Remove(current);
			current.closed = true;
			
			//END OF COMPARISON TEST
			if (current == endWaypoint) {
				path = new List<Waypoint>();
				
				// This follows parent links back from the goal, so path[0] is the goal and the
				// list runs back toward the start.
				for (Waypoint previous = endWaypoint; previous != null; previous = previous.parent) {
					path.Add(previous);
				}
				return;
			}

			
			//Iterate all connected waypoints..
			foreach(Waypoint aConnection in current.connections) {
				
				//This waypoint has already been evaluated. Skip it!
				if (aConnection.closed) {
					continue;
				}
				
				// Example: a current gScore of 2 and a neighbour 3 units away give 5; with an
				// hScore of 4, that neighbour's fScore becomes 9.
				float gScore = current.gScore + Vector3.Distance(current.transform.position, aConnection.transform.position);
				
				//List does not contain connection.
				if (openList.Contains(aConnection) == false) {
					//Add connection to the open list!
					openList.Add (aConnection);

					aConnection.parent = current;
					aConnection.gScore = gScore;
					aConnection.hScore = Vector3.Distance(aConnection.transform.position, endWaypoint.transform.position);
					aConnection.fScore = aConnection.gScore + aConnection.hScore;
				} else {
					// A cheaper route to a node already on the open list re-parents it; hScore is
					// left alone because the goal does not change.
					if (gScore < aConnection.gScore) {
						aConnection.parent = current;
						aConnection.gScore = gScore;
						aConnection.fScore = aConnection.gScore + aConnection.hScore;
						}
				}
				
			}
			
		}
	}

}
