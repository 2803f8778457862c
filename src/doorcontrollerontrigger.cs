using UnityEngine;

/// <summary>
/// A room's door. A locked or jammed door will not open or close; a jammed one will not unlock
/// either, but smashing leaves any door open.
/// </summary>
public class doorcontrollerontrigger : MonoBehaviour {
	public bool open = false;
	public bool locked = false;
	public bool jammed = false;
	
	/// <summary>
	/// Opens a shut door and shuts an open one.
	/// </summary>
	public void OpenDoor() {
		if(!locked && !jammed)
			open = !open;
	}
	
	public void UnlockDoor() {
		if(!jammed)
			locked = false;
	}
	
	public void SmashDoor() {
		open = true;
	}
}
