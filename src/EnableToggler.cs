/*
 * Turns a configured set of GameObjects and MonoBehaviour scripts on or off together whenever
 * EventHub raises a switch event for its SwitchGroup. Reset restores the on/off states captured on
 * the first Awake or OnEnable, and the flag guarding that capture is serialized.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using EventManagement;

/*
 * Script to enable or disable a set of mulitiple gameobjects or MonoBehaviour scripts
 * */
public class EnableToggler : MonoBehaviour, IResettable
{
	public String SwitchGroup = "defaultSubSwitchGroup001";
	public List<GameObject> gameObjects = new List<GameObject>();
	public List<MonoBehaviour> monoBehaviors = new List<MonoBehaviour>();
	
	// backup of enable values
	[SerializeField] bool[] gameObjectsEnabledInReset;
	[SerializeField] bool[] monoBehaviorsEnabledInReset;
	[SerializeField] bool resetValuesStored = false;

	void Awake()
	{
		if(!resetValuesStored)
		{
			StoreResetValues();
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	void OnEnable()
	{
		// OnDisable builds a new delegate to unsubscribe, and removal still works because
		// delegates compare equal by target and method.
		EventHub.SubscribeToEvent(new EventHub.SwitchEventHandler(SwitchEventHandler));
		
		if(!resetValuesStored)
		{
			StoreResetValues();
		}
	}
	
	void OnDisable()
	{
		EventHub.ResignFromEvent(new EventHub.SwitchEventHandler(SwitchEventHandler));
	}
	
	public void SwitchEventHandler(System.Object sender, SwitchToggleEventArgs args)
	{
		// Events for other groups are ignored; a matching event applies args.Value to every entry,
		// whatever its current state.
		if(args.SwitchGroupID == SwitchGroup)
		{
			Debug.Log ("EnableToggler (group=" + SwitchGroup + " sender=" +sender.ToString()+ "): toggle gameObjects (" + gameObjects.Count + ") and monoBehaviours (" + monoBehaviors.Count +") " +(args.Value ? "ON" : "OFF") +".");
			foreach (GameObject go in gameObjects)
			{
				go.SetActive(args.Value);
			}
			
			foreach (MonoBehaviour mono in monoBehaviors)
			{
				mono.enabled = args.Value;
			}
		}
		
	}
	
	
	
	private void StoreResetValues()
	{
		
		//save gameObject status
		gameObjectsEnabledInReset = new bool[gameObjects.Count];
		for(int i = 0; i < gameObjectsEnabledInReset.Length; i++)
		{
			// This records activeInHierarchy, so an object that is active itself but sits under an
			// inactive parent is stored as false, and Reset will then call SetActive(false) on it.
			gameObjectsEnabledInReset[i] = gameObjects[i].activeInHierarchy;
		}
		//save monoBehaviors status
		monoBehaviorsEnabledInReset = new bool[monoBehaviors.Count];
		for(int i = 0; i < monoBehaviorsEnabledInReset.Length; i++)
		{
			monoBehaviorsEnabledInReset[i] = monoBehaviors[i].enabled;
		}
		resetValuesStored = true;
	}
	public void Reset()
	{
		Debug.Log ("RESET: EnableToggler at " + this.gameObject.name );
		// The loop is bounded by both lengths, so entries added to the lists after the states were
		// stored are left alone rather than indexed out of range.
		for(int i = 0; i < gameObjectsEnabledInReset.Length &&i < gameObjects.Count; i++)
		{
			gameObjects[i].SetActive(gameObjectsEnabledInReset[i]);

			foreach(IResettable resettableObject in gameObjects[i].GetInterfaces<IResettable>())
			{
				resettableObject.Reset();
			}
		}
		//load monoBehaviors status
		for(int i = 0; i < monoBehaviorsEnabledInReset.Length&& i < monoBehaviors.Count; i++)
		{
			monoBehaviors[i].enabled = monoBehaviorsEnabledInReset[i];
		}
		
	}

	
	
	
}
