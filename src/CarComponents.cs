using UnityEngine;

/// <summary>
/// Seats and doors a driver or passenger uses while getting into or out of this car.
/// </summary>
public class CarComponents : MonoBehaviour
{
    public Transform[] sitPoint;                      // Seats: 0 the driver's, 1 the front passenger's.
    /// <summary>
    /// One per seat, in the order of sitPoint: door is the door that swings open, exit the handle
    /// point beside it where a character stands to open it and where it gets out.
    /// </summary>
    public Door[] doors;
}
