/*
 * Moves a character between named waypoints by walking, running or a delayed teleport, and answers
 * queries about where it is, how it got there and the nearest door. Run, Walk and Teleport record
 * the target, set the state and raise the plan flag. Update then plans an A* path from the
 * waypoint closest to the character, and on later frames turns the motor toward the next path
 * entry until the target is within precision. At that point the state becomes Idle and the
 * finished state is kept in lastState for the RanTo, WalkedTo and TeleportedTo checks. Each move
 * request bumps a per-destination counter and appends all counters to log.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PlatformCharacterController : MonoBehaviour {

	private AStar aStar = new AStar();
	private CharacterMotor motor;
	private List<Waypoint> waypoints;
	/// <summary>
	/// Distance in world units under which a position counts as reached; every arrival check goes
	/// through IsAtPosition with this value.
	/// </summary>
	private float precision = 0.25f;
	private State state;
	private State lastState;
	private Waypoint goingTo;
	private bool plan;
	public GameObject waypointList;
	public bool defaultIsWalk = false;
	public List<Waypoint> tmpPath;
	private int teleportInitiated;
	/// <summary>
	/// Compared against Time.frameCount, so the wait in seconds depends on frame rate, e.g. 4
	/// seconds at 30 fps.
	/// </summary>
	private int teleportDelay = 120; //2 second = 120 frames
	public float walkMultiplier = 0.5f;
	
	public string log = string.Empty;
    private int runbar = 0, walkbar = 0, telebar = 0;
    private int runpatron = 0, walkpatron = 0, telepatron = 0;
    private int runstart = 0, walkstart = 0, telestart = 0;
	// Use this for initialization
	void Start () {
		motor = GetComponent(typeof(CharacterMotor)) as CharacterMotor;
		if(motor == null)
		{
			Debug.Log("Motor is null!!");
		}
		// Filled once from the children of waypointList; the IsAtWP lookups search this list by
		// name, and First throws if no waypoint has that name.
		waypoints = waypointList.GetComponentsInChildren<Waypoint>().ToList();
	}
	
	// Update is called once per frame
	void Update () {
		// Planning takes one frame of its own: the path is built on the first Update after a
		// request, and steering starts on the next frame.
		if((state == State.Moving || state == State.Running) && goingTo != null)
		{
			if(plan)
			{
				// The search result stays in aStar.path; GetNextWaypoint treats its last element
				// as the next stop and removes it on arrival.
				aStar.FindPath(Waypoint.GetClosestWaypoint(CharacterPosition()), goingTo);
				tmpPath = aStar.path;
				plan = false;
			}
			else if(IsAtPosition(goingTo.transform.position))
			{
				// lastState keeps how this trip was made, so the RanTo/WalkedTo queries stay true
				// until another trip finishes.
				goingTo = null;
				motor.desiredMovementDirection = Vector3.zero;
				lastState = state;
				state = State.Idle;
			}
			else
			{
				Waypoint next = GetNextWaypoint();
				if(next != null)
					UpdateFacing(next);
			}
		}
		// Fires only once more than teleportDelay frames have passed, e.g. a teleport requested at
		// frame 1000 happens at frame 1121.
		if(state == State.Teleporting && Time.frameCount > (teleportInitiated + teleportDelay))
		{
			DoTeleport();
		}
		
	}
	public void Run(Waypoint wp)
	{
        // Only these three destination names are counted; any other destination still triggers a
        // log entry with unchanged counts.
        if (wp.name == "WPBar")
            runbar++;
        else if (wp.name == "WPPatron")
            runpatron++;
        else if (wp.name == "WPStart")
            runstart++;        
        Log();
		state = State.Running;
		goingTo = wp;
		plan = true;
		// Full forward speed in the character's own frame; Walk scales the same vector by
		// walkMultiplier, 0.5 by default.
		motor.desiredMovementDirection = Vector3.forward;
	}
	public void Walk(Waypoint wp)
	{
        if (wp.name == "WPBar")
            walkbar++;
        else if (wp.name == "WPPatron")
            walkpatron++;
        else if (wp.name == "WPStart")
            walkstart++;
        Log();
		state = State.Moving;
		goingTo = wp;
		plan = true;
		motor.desiredMovementDirection = Vector3.forward * walkMultiplier;
	}
	
	public void Teleport(Waypoint wp)
	{
        if (wp.name == "WPBar")
            telebar++;
        else if (wp.name == "WPPatron")
            telepatron++;
        else if (wp.name == "WPStart")
            telestart++;
        Log();
		goingTo = wp;
		plan = true;
		state = State.Teleporting;
		teleportInitiated = Time.frameCount;
	}
	
	private void DoTeleport()
	{
		if(goingTo != null)
		{
			// The character jumps straight to the target with no path or motor movement, and
			// lastState becomes Teleporting.
			transform.position = goingTo.transform.position;
			goingTo = null;
			lastState = state;
			state = State.Idle;
		}
	}
	
	private void UpdateFacing(Waypoint wp)
	{
		if(wp != null)
		{
			// Height difference is dropped, so the character only turns around its vertical axis;
			// the vector's length equals the horizontal distance.
			Vector3 direction = new Vector3(wp.transform.position.x-motor.transform.position.x, 0, wp.transform.position.z-motor.transform.position.z);
			motor.desiredFacingDirection = direction;
		}
		else
		{
			state = State.Idle;
		}
	}
	
	public Vector3 CharacterPosition()
	{
		return motor.transform.position;
	}
	
	public bool IsAtPosition(Vector3 location)
	{
        // Strictly less than precision: with 0.25, a point 0.2 away counts as reached and one
        // exactly 0.25 away does not.
        if ((location - motor.transform.position).magnitude < precision)
        {
            return true;
        }
		return false;
	}
    //WPBar
    public bool IsAtWPBar()
    {
        return IsAtPosition(waypoints.First(wp => wp.name == "WPBar").transform.position);
    }
    //WPStart
    public bool IsAtWPStart()
    {
        return IsAtPosition(waypoints.First(wp => wp.name == "WPStart").transform.position);
    }
    //WPR4O
    public bool IsAtWPR4O()
    {
        return IsAtPosition(waypoints.First(wp => wp.name == "WPR4O").transform.position);
    }
    //WPPatron
    public bool IsAtWPPatron()
    {
        return IsAtPosition(waypoints.First(wp => wp.name == "WPPatron").transform.position);
    }
    //WPR1O
    public bool IsAtWPR1O()
    {
        return IsAtPosition(waypoints.First(wp => wp.name == "WPR1O").transform.position);
    }
    //WPR1
    public bool IsAtWPR1()
    {
        return IsAtPosition(waypoints.First(wp => wp.name == "WPR1").transform.position);
    }
    //WPR1I
    public bool IsAtWPR1I()
    {
        return IsAtPosition(waypoints.First(wp => wp.name == "WPR1I").transform.position);
    }

	public bool IsAtDoor()
	{
		// Either waypoint on the two sides of the door counts as being at it.
		return IsAtWPR1O() || IsAtWPR1I();
	}
    public bool IsAtPosition(Waypoint wp)
    {
        return IsAtPosition(wp.transform.position);
    }
    /*
    ** POLISHING FUNCTIONS
    **
    ********************************/
    public bool RanToBar()
    {
        // Both conditions must hold: standing at the bar now and the last finished trip having
        // been a run.
        return IsAtWPBar() && RanTo();
    }
    public bool WalkedToBar()
    {
        return IsAtWPBar() && WalkedTo();
    }
    public bool TeleportedToBar()
    {
        return IsAtWPBar() && TeleportedTo();
    }
    public bool RanToPatron()
    {
        return IsAtWPPatron() && RanTo();
    }
    public bool WalkedToPatron()
    {
        return IsAtWPPatron() && WalkedTo();
    }
    public bool TeleportedToPatron()
    {
        return IsAtWPPatron() && TeleportedTo();
    }
    public bool RanToStart()
    {
        return IsAtWPStart() && RanTo();
    }
    public bool WalkedToStart()
    {
        return IsAtWPStart() && WalkedTo();
    }
    public bool TeleportedToStart()
    {
        return IsAtWPStart() && TeleportedTo();
    }
    /** !POLISHING FUNCTIONS
    **
    ********************************/
	public State State
	{
		get {return state;}
	}
	
	public Waypoint GetNextWaypoint()
	{
		// Needs a non-empty path. When the last entry is reached it is removed, and null comes
		// back once the path is used up, which Update handles by leaving the facing unchanged.
		if(IsAtPosition(aStar.path[aStar.path.Count-1].transform.position))
		{
					aStar.path.Remove(aStar.path[aStar.path.Count-1]);
                    if (aStar.path.Count <= 0)
                    {
                        return null;
                    }                        
                    else
                    {
                        return aStar.path[aStar.path.Count-1];
                    }                        
		}
		return aStar.path[aStar.path.Count-1];
		
	}
	
	private bool WalkedTo()
	{
		if(lastState == State.Moving)
            return true;
        return false;
	}
	
	private bool RanTo()
	{
		if(lastState == State.Running)
            return true;
        return false;
	}
	
	private bool TeleportedTo()
	{
		if(lastState == State.Teleporting)
            return true;
        return false;
	}
	
	public bool IsDoorOpen()
	{
		return GetClosestDoor().open;
	}
	public bool IsDoorUnlocked()
	{
		return !GetClosestDoor().locked;
	}
	
	public void OpenDoor()
	{
		doorcontrollerontrigger door = GetClosestDoor();
		if(door != null && !door.open)
			door.OpenDoor();
	}
	
	public void CloseDoor()
	{
		doorcontrollerontrigger door = GetClosestDoor();
		// Only an open door is passed to OpenDoor here, so closing goes through the same call as
		// opening.
		if(door != null && door.open)
			door.OpenDoor();
	}
	
	public bool UnlockDoor()
	{
		// Success is judged after the attempt by reading the door's jammed and locked flags again.
		GetClosestDoor().UnlockDoor();
		if(GetClosestDoor().jammed || GetClosestDoor().locked)
		{
			return false;
		}
		return true;
	}
	
	public doorcontrollerontrigger GetClosestDoor()
	{
		// Scans every door in the scene on each call and keeps the one with the smallest distance;
		// the result is null when there are no doors, which OpenDoor and CloseDoor check for.
		float distance = Mathf.Infinity;
		doorcontrollerontrigger[] doors = FindSceneObjectsOfType(typeof(doorcontrollerontrigger)) as doorcontrollerontrigger[];
		doorcontrollerontrigger closest = null;
		foreach(doorcontrollerontrigger door in doors)
		{
			Vector3 diff = door.transform.position - CharacterPosition();
			if(diff.magnitude < distance)
			{
				closest = door;
				distance = diff.magnitude;
			}
		}
		return closest;
	}
	public void SmashDoor()
	{
		doorcontrollerontrigger door = GetClosestDoor();
		door.SmashDoor();
	}
    private void Log()
    {
        // Each request appends all nine counters as one line, with no separator between the three
        // groups before the newline.
        log += "WalkBar: " + walkbar + ", RunBar: " + runbar + ", TeleportBar: " + telebar;
        log += "WalkPatron: " + walkpatron + ", RunPatron: " + runpatron + ", TeleportPatron: " + telepatron;
        log += "WalkStart: " + walkstart + ", RunStart: " + runstart + ", TeleportStart: " + telestart;
        log += System.Environment.NewLine;
    }
}
