/// <summary>
/// What PlatformCharacterController is doing: standing, walking, running, or waiting to teleport.
/// </summary>
public enum State { Idle, Moving, Running, Teleporting }
