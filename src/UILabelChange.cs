using UnityEngine;
using System;

/// <summary>
/// Cycles through texts on its label, one step every timeBetweenChanges seconds of real time.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class UILabelChange : MonoBehaviour 
{
	public string[] texts = null;
	public float timeBetweenChanges = 1f;
	
	public UILabel cachedLabel = null;
	
	private int currentTextIndex = 0;
	private double lastChange = 0;
	
	// Use this for initialization
	void Start () 
	{
		cachedLabel = this.gameObject.GetComponent<UILabel>();
		
		if(cachedLabel == null)
		{
			cachedLabel = this.gameObject.AddComponent<UILabel>();
		}
		
		// Falls back to a single empty text so indexing never fails on an unset or empty array.
		if(texts == null || texts.Length == 0)
		{
			texts = new String[]{String.Empty};
		}
		
		currentTextIndex = 0;
		
		cachedLabel.text = texts[currentTextIndex]; 
		
		lastChange = Time.realtimeSinceStartup;
	}
	

	void Update () 
	{
		// realtimeSinceStartup is not scaled by Time.timeScale, so the cycle keeps running while
		// the game is paused.
		if(Time.realtimeSinceStartup > lastChange + timeBetweenChanges)
		{
			lastChange = Time.realtimeSinceStartup;
            
			if(currentTextIndex + 1 < texts.Length)
			{
				currentTextIndex++;
			}
			else
			{
				//return this cycling to first text again.
				currentTextIndex = 0;
			}  
			
			cachedLabel.text = texts[currentTextIndex]; 
			
		}
	}
}
