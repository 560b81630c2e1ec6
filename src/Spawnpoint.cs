/*
 * Holds only an Inspector flag for the initial facing direction at this point.
 */
using UnityEngine;

public class Spawnpoint : MonoBehaviour
{
    public bool facingRightAtStart;
}
