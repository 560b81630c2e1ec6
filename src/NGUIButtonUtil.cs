using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps one shared GameObject holding every active ButtonFunctionObject, plus a list of them.
/// </summary>
public static class NGUIButtonUtil
{

	public static GameObject go;
	static List<ButtonFunctionObject> buttonFunctionObjects; 

	//use to provide a button (target button) functionality that will not be halted by UIButton's internals. The Button functionality is specified in args.
	public static void ButtonFunction(UIButton nguiFunctionTargetButton, UIButton nguiConditionButton, ButtonFunctionObject.BUTTONFUNCTION func = ButtonFunctionObject.BUTTONFUNCTION.BLINK, ButtonFunctionObject.DOUNTILEVENT until=ButtonFunctionObject.DOUNTILEVENT.CLICKED, float time = 1.0f)
	{

		//make sure go exists
		if (go == null)
			go = new GameObject("NGUIButtonUtilGO");

		// Every call adds a new component, so calling twice for the same button stacks two
		// effects.
		var bfo = go.AddComponent<ButtonFunctionObject>();

		bfo.initialize(nguiFunctionTargetButton, nguiConditionButton, func, until, time);

		// The list is created after initialize, so a TIME handler firing early still finds
		// removeBFO tolerant of a null list.
		if (buttonFunctionObjects == null)
			buttonFunctionObjects = new List<ButtonFunctionObject>();

		buttonFunctionObjects.Add(bfo);
		
	}


	public static void removeBFO(ButtonFunctionObject bfo)
	{
		if (buttonFunctionObjects != null)
		{
			buttonFunctionObjects.Remove(bfo);
		}
	}
}
