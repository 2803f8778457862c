/*
 * Resolves precondition names from a planning file into check methods on the controller given at
 * construction. Each name maps to the controller method with the same name.
 */
using UnityEngine;
using BehaviorCraft2.Planning;
using BehaviorCraft2.Planning.Utils;


public class FunctionTranslator : PlanningInstantiator {
	/// <summary>
	/// Every delegate returned below is bound to this one instance, so every check queries this one
	/// character.
	/// </summary>
	PlatformCharacterController controller;
	public FunctionTranslator(PlatformCharacterController controller){
		this.controller = controller;
	}


	#region implemented abstract members of PlanningInstantiator
	public override PreconditionEntry.ConditionCheck CheckerMethod (string name)
	{
		// Matching is exact and case-sensitive, as with any C# string switch.
		switch(name){
		case "IsAtWPBar":
			return controller.IsAtWPBar;
		case "IsAtDoor":
			return controller.IsAtDoor;
		case "IsAtWPR1O":
			return controller.IsAtWPR1O;
		case "IsAtWPR1I":
			return controller.IsAtWPR1I;
		case "IsAtWPR1":
			return controller.IsAtWPR1;
		case "IsAtWPStart":
			return controller.IsAtWPStart;
		case "IsAtWPR4O":
			return controller.IsAtWPR4O;
		case "IsAtWPPatron":
			return controller.IsAtWPPatron;
		case "IsDoorOpen":
			return controller.IsDoorOpen;
		case "IsDoorUnlocked":
			return controller.IsDoorUnlocked;
		case "WalkedToBar":
			return controller.WalkedToBar;
		case "RanToBar":
			return controller.RanToBar;
		case "TeleportedToBar":
			return controller.TeleportedToBar;
		case "WalkedToPatron":
			return controller.WalkedToPatron;
		case "RanToPatron":
			return controller.RanToPatron;
		case "TeleportedToPatron":
			return controller.TeleportedToPatron;
		case "WalkedToStart":
			return controller.WalkedToStart;
		case "RanToStart":
			return controller.RanToStart;
		case "TeleportedToStart":
			return controller.TeleportedToStart;
		// An unmatched name throws here rather than yielding a null check.
		default:
			throw new System.Exception(name + ", is not recognized as a valid checker function");
		}
	}
	#endregion
}
