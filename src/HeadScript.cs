using UnityEngine;

/// <summary>
/// Marks the driver's head; BikeControl removes it when the bike becomes a garage dummy.
/// </summary>
public class HeadScript : MonoBehaviour
{
}
