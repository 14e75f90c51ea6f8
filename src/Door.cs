using System;
using UnityEngine;

// This class to setup Door.
[Serializable]
public class Door 
{
	/// <summary>
	/// Door setup data, shown in the inspector.
	/// </summary>
	public Transform door;      // Transform of door.
	public Transform exit;      // Closed transform.
	/// <summary>
	/// Tells which side the character opens the door from.
	/// </summary>
	public bool left;           // The character opens the door from left side.
    public bool open;           // Open door.
}
