using UnityEngine;

/// <summary>
/// Editor helper that clears a preview ground object left on a disabled object.
/// </summary>
public class LevelEditUtility : MonoBehaviour 
{
    public GameObject groundPrefab;
    [HideInInspector]
    public GameObject editorGround;
    
    private void Awake()
    {
        // Only runs the cleanup when this object is inactive in the hierarchy.
        if (editorGround != null && !gameObject.activeInHierarchy)
        {
            // DestroyImmediate removes the object at once rather than at the end of the frame.
            DestroyImmediate(editorGround);
        }
    }
}
