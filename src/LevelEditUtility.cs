using UnityEngine;

/// <summary>
/// Editor helper that clears the preview ground object when the level starts.
/// </summary>
public class LevelEditUtility : MonoBehaviour 
{
    public GameObject groundPrefab;
    [HideInInspector]
    public GameObject editorGround;
    
    private void Awake()
    {
        if (editorGround != null)
        {
            // DestroyImmediate removes the object at once rather than at the end of the frame.
            DestroyImmediate(editorGround);
        }
    }
}
