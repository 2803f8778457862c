/*
 * Defines the leaf actions that a loaded behaviour tree runs against a character controller, plus
 * the Translator that builds those actions from node names in the tree file. Each action fetches
 * the controller from the blackboard named by its tree. The door actions settle their status
 * within one Execute call. Run, Walk and Teleport issue their move once, then stay RUNNING until
 * the character is at the waypoint and Idle, and then record the kind of move under
 * LastMovementWas.
 */
using BehaviorCraft2Common;
using BehaviorCraft2.Planning;
using BehaviorCraft2.Planning.Utils;
using BehaviorCraft2Common.Utils;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using Action = BehaviorCraft2Common.Action;

//Behavior for every node
public class CloseDoor : Action {
	private PlatformCharacterController controller;

	public CloseDoor() : base() {
	}
	public override void Clear() {
		base.Clear();
	}
	public override void Execute() {
		if (status == NodeStatus.IDLE) {
			status = NodeStatus.RUNNING;
		}

		// The controller is looked up again on every call, so it must already be on the tree's
		// blackboard under "controller".
		controller = BlackBoard.GetValueFromBlackBoard<PlatformCharacterController>(parentTree.BlackBoardName, "controller");
		controller.CloseDoor();
		// Success is judged from the nearest door's state after the call, not from anything the
		// call returns.
		if(!controller.GetClosestDoor().open){
			status = NodeStatus.SUCCESS;
		}else{
			status = NodeStatus.FAILED;
		}
	}
}
public class OpenDoor : Action {
	private PlatformCharacterController controller;
	public OpenDoor() : base() {
	}
	public override void Clear() {
		base.Clear();
	}
	public override void Execute() {
		if (status == NodeStatus.IDLE) {
			status = NodeStatus.RUNNING;
		}

		controller = BlackBoard.GetValueFromBlackBoard<PlatformCharacterController>(parentTree.BlackBoardName, "controller");
		controller.OpenDoor();
		if(controller.GetClosestDoor().open){
			status = NodeStatus.SUCCESS;
		}else{
			status = NodeStatus.FAILED;
		}
	}
}
public class Run : Action {
	private Waypoint goTo;
	private bool isRunning;
	private PlatformCharacterController controller;

	public Run(Waypoint to) : base() {
		goTo = to;
	}
	public override void Clear() {
		base.Clear();
		// Resetting the flag lets the next run issue a fresh Run order; the cached controller is
		// kept.
		isRunning = false;
	}
	public override void Execute() {
		if (status == NodeStatus.IDLE) {
			status = NodeStatus.RUNNING;
		}
		// Run fetches the controller only once and keeps it across Clear, unlike Walk and
		// Teleport.
		if(controller == null){
			controller = BlackBoard.GetValueFromBlackBoard<PlatformCharacterController>(parentTree.BlackBoardName, "controller");
		}
		if (!isRunning && controller != null) {
			controller.Run(goTo);
			isRunning = true;
		}

		// While the character is still travelling, the node stays RUNNING. If it has arrived but
		// is not yet Idle, neither branch fires, and it also stays RUNNING for another tick.
		if (isRunning && controller != null && !controller.IsAtPosition(goTo)) {
			return;
		} else if (controller != null && controller.IsAtPosition(goTo) && controller.State == State.Idle) {
			status = NodeStatus.SUCCESS;
			isRunning = false;
			// This is written only on arrival, so LastMovementWas names the last completed
			// movement.
			BlackBoard.WriteValueOnBlackBoard(parentTree.BlackBoardName,"LastMovementWas","Run");
		}
	}
}
public class SmashDoor : Action {
	private PlatformCharacterController controller;

	public SmashDoor() : base() {
	}
	public override void Clear() {
		base.Clear();
	}
	public override void Execute() {
		if (status == NodeStatus.IDLE) {
			status = NodeStatus.RUNNING;
		}

		controller = BlackBoard.GetValueFromBlackBoard<PlatformCharacterController>(parentTree.BlackBoardName, "controller");
		controller.SmashDoor();
		// Always succeeds, whatever state the door ends up in.
		status = NodeStatus.SUCCESS;
	}
}
public class Teleport : Action {
	private Waypoint goTo;
	private bool isTeleporting;
	private PlatformCharacterController controller;

	public Teleport(Waypoint to) : base() {
		goTo = to;
	}
	public override void Clear() {
		base.Clear();
		isTeleporting = false;
	}
	public override void Execute() {
		if (status == NodeStatus.IDLE) {
			status = NodeStatus.RUNNING;
		}

		// The teleport is ordered only once per run; arrival still has to be seen on a tick where
		// the state is Idle.
		if (!isTeleporting) {
			controller = BlackBoard.GetValueFromBlackBoard<PlatformCharacterController>(parentTree.BlackBoardName, "controller");
			controller.Teleport(goTo);
			isTeleporting = true;
		}

		if (isTeleporting && controller != null && !controller.IsAtPosition(goTo)) {
			return;
		} else if (controller != null && controller.IsAtPosition(goTo) && controller.State == State.Idle) {
			status = NodeStatus.SUCCESS;
			isTeleporting = false;
			BlackBoard.WriteValueOnBlackBoard(parentTree.BlackBoardName,"LastMovementWas","Teleport");
		}
	}
}
public class UnlockDoor : Action {
	private PlatformCharacterController controller;
	public UnlockDoor() : base() {
	}
	public override void Clear() {
		base.Clear();
	}
	public override void Execute() {
		if (status == NodeStatus.IDLE) {
			status = NodeStatus.RUNNING;
		}

		controller = BlackBoard.GetValueFromBlackBoard<PlatformCharacterController>(parentTree.BlackBoardName, "controller");
		// The boolean that UnlockDoor returns decides the status directly.
		if(controller.UnlockDoor()){
			status = NodeStatus.SUCCESS;
		}else{
			status = NodeStatus.FAILED;
		}
	}
}
public class Walk : Action {
	private Waypoint goTo;
	private bool isWalking;
	private PlatformCharacterController controller;

	public Walk(Waypoint to) : base() {
		goTo = to;
	}
	public override void Clear() {
		base.Clear();
		isWalking = false;
	}
	public override void Execute() {
		if (status == NodeStatus.IDLE) {
			status = NodeStatus.RUNNING;
		}

		// The move order is given only on the first tick after a Clear; later ticks just poll the
		// position.
		if (!isWalking) {
			controller = BlackBoard.GetValueFromBlackBoard<PlatformCharacterController>(parentTree.BlackBoardName, "controller");
			controller.Walk(goTo);
			isWalking = true;
		}

		if (isWalking && controller != null && !controller.IsAtPosition(goTo)) {
			return;
		} else if (controller != null && controller.IsAtPosition(goTo) && controller.State == State.Idle) {
			status = NodeStatus.SUCCESS;
			isWalking = false;
			BlackBoard.WriteValueOnBlackBoard(parentTree.BlackBoardName,"LastMovementWas","Walk");
		}
	}
}

//Instantiates action nodes by their names
public class Translator : NodeInstantiator {
	private List<Waypoint> waypoints;
	public Translator(List<Waypoint> waypoints){
		this.waypoints = waypoints;
	}
	/// <summary>
	/// Parameters are scanned for the first one keyed "Waypoint". Its value must name a waypoint in
	/// the list, or First throws InvalidOperationException.
	/// </summary>
	public override Action InstantiateActionNode(string nodeType, string nodeName, params KeyValuePair<string, string>[] parameters) {
		/* We assume we receive valid parameters to each node */

		Waypoint goTo = null;
		foreach(KeyValuePair<string,string> kvp in parameters){
			if(kvp.Key == "Waypoint"){
				goTo = waypoints.First(wp=>wp.name == kvp.Value);
				break;
			}
		}

		// Nodes are picked by nodeName, not nodeType. A Run, Walk or Teleport without a Waypoint
		// parameter falls through to the final else and throws.
		if (nodeName == "Run" && goTo != null) {
			return new Run(goTo);
		} else if (nodeName == "Walk" && goTo != null) {
			return new Walk(goTo);
		} else if (nodeName == "Teleport" && goTo != null) {
			return new Teleport(goTo);

		} else if (nodeName == "OpenDoor") {
			return new OpenDoor();
		} else if (nodeName == "SmashDoor") {
			return new SmashDoor();
		} else if (nodeName == "CloseDoor") {
			return new CloseDoor();
		} else if (nodeName == "UnlockDoor") {
			return new UnlockDoor();
		} else {
			throw new Exception("Could not make Node");
		}

	}

	/// <summary>
	/// Any condition node in a tree file makes this throw, and decorators do the same below.
	/// </summary>
	public override Condition InstantiateConditionNode(string nodeType, string nodeName, params KeyValuePair<string, string>[] parameters) {
		throw new NotSupportedException("Condition nodes are not supported");
	}

	public override Decorator InstantiateDecoratorNode(string nodeType, string nodeName, Node child, params KeyValuePair<string, string>[] parameters) {
		throw new NotSupportedException("Decorator nodes are not supported");
	}
}
