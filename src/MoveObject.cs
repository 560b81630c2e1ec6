/*
 * Moves its transform every frame by movingSpeed scaled by frame time, so the speed is in units
 * per second.
 */
using UnityEngine;

public class MoveObject : MonoBehaviour
{
    private Transform cachedTransform;
    
    public Vector3 movingSpeed = new Vector3(1f, 0f, 0f);
    
    private void Start()
    {
        cachedTransform = transform;
    }

    private void Update()
    {
        cachedTransform.Translate(movingSpeed * Time.deltaTime);
    }
}
