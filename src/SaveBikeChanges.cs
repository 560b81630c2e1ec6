using UnityEngine;

/// <summary>
/// Old script, isn't used anymore..
/// </summary>
public class SaveBikeChanges : MonoBehaviour {
}
