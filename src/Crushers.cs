/*
 * Reports whether a tag, or a GameObject's tag, is one of the crusher tags, using an exact
 * case-sensitive comparison.
 */
using UnityEngine;

public static class Crushers {
	public static string[] crusherTags = new string[]{"MovingPlatform", "Slidedoor"};
	
	public static bool isCrusher (string tag){
		for (int i=0; i<crusherTags.Length; i++){
			if (crusherTags[i] == tag){
				return true;
			}
		}
		return false;
	}
	
	public static bool isCrusher (GameObject go){
		return isCrusher(go.tag);
	}
}
