/*
 * Runs in edit mode as well as play mode, and every frame sets every vertex colour of the attached
 * MeshFilter's shared mesh to newColor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class NewBehaviourScript : MonoBehaviour {

	public Color newColor = Color.gray;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Mesh mesh = GetComponent<MeshFilter> ().sharedMesh;
		Color[] colors = new Color[mesh.vertices.Length];
		for(int vertIndex = 0; vertIndex < mesh.vertices.Length; vertIndex++)
		{
			colors[vertIndex] = newColor;
		}

		mesh.colors = colors;
	}
}
