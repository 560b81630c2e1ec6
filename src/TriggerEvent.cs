/*
 * Hosts a tree of TriggerConditionContainer nodes on a GameObject and runs its TriggeredEvent list
 * once the tree's root reports a firing. Awake flattens the tree into its leaf conditions, and the
 * collision, trigger, mouse and update callbacks are then forwarded to each of them. A firing
 * climbs the tree to OnTriggerEvent, which runs the events once, latches and disables the
 * component until Reset clears the tree and the events. Save gathers the tree nodes and events
 * into a serialized list, and Load picks the root node back out of it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MelledorUtilities;

[Serializable]
public class TriggerEvent : MonoBehaviour, IResettable  {
	[SerializeField]
	public bool isDirty = false;
	
	[SerializeField]
	public IResettable[] subResettables;
	
	/// <summary>
	/// Leaf conditions gathered in Awake; every forwarding callback iterates this list.
	/// </summary>
	[SerializeField]
	private List<TriggerCondition> triggerConditions = null;
	[SerializeField]
	private TriggerConditionContainer triggerConditionContainer_m = null;
	
	[SerializeField]
	private List<TriggeredEvent> triggeredEvents_m = null;
	
	/// <summary>
	/// Latch that lets OnTriggerEvent run the events at most once until Reset.
	/// </summary>
	private bool TETriggered = false;
	
	/// <summary>
	/// Set in Awake so Update and FixedUpdate skip the condition loop when no TIME or FIXEDTIME
	/// condition exists.
	/// </summary>
	private bool hasTimeConditions = false;
	private bool hasFixedTimeConditions = false;
	
	/// <summary>
	/// Filled by Save with each tree node and each event once, starting with the root node.
	/// </summary>
	[SerializeField]
	private List<ScriptableObject> scriptableObjects;
	
	[SerializeField]
	public static bool isResponsibleOfTargetsReset=true;
	
	//-------------------------------
	
	[Serializable]
	public enum COUNT{
		NONE,
		SINGLE,
		MULTIPLE
	}
	
	[Serializable]
	public enum EVENTTARGETTYPE{
		GAMEOBJECT,
		COMPONENT
	}
	
	
	[Serializable]
	public enum EVENTTYPE {
		DISABLE,
		ENABLE,
		FUNCTION,
		INSTANTIATE,
		RESET
	}
	
	public enum OPERATOR{
		NONE,
		NOT,
		AND,
		OR
	}
	
	[Serializable]
	public enum TIGGERERTYPE{
		ANY,
		GAMEOBJECT,
		TAGEDOBJECT
	}
	
	
	[Serializable]
	public enum TRIGGERTYPE{
		ENTER,
		STAY,
		EXIT,
		TIME,
		FIXEDTIME,
		CLICK
	}
	
	/// <summary>
	/// Lazily creates the root. A root that has lost both parent links is replaced by a new root
	/// bound to this component, and the old subtree is no longer reachable from here.
	/// </summary>
	public TriggerConditionContainer triggerConditionContainer {
		get{
			if(triggerConditionContainer_m==null || !triggerConditionContainer_m.hasParent){
				triggerConditionContainer_m = ScriptableObject.CreateInstance<TriggerConditionContainer>();
				Debug.Log("triggerConditionContainer_m==null => "+(triggerConditionContainer_m==null));
				triggerConditionContainer_m.init(this, null);
			}
			return triggerConditionContainer_m;
		}
	}
	
	public void addEvent(){
		TriggeredEvent te =  ScriptableObject.CreateInstance<TriggeredEvent>();
		triggeredEvents.Add(te.init(this));
	}
	
	public void removeEvent(TriggeredEvent removable){
		triggeredEvents_m.Remove(removable);
	}
	
	/// <summary>
	/// Never returns an empty list: a null or empty list gets one new TriggeredEvent.
	/// </summary>
	public List<TriggeredEvent> triggeredEvents {
		get{
			if(triggeredEvents_m==null){
				triggeredEvents_m = new List<TriggeredEvent>();
			}
			if(triggeredEvents_m.Count==0){
				triggeredEvents_m.Add(ScriptableObject.CreateInstance<TriggeredEvent>());
			}
			return triggeredEvents_m;
		}
	}
	
	private void Awake() {
		// Collects this GameObject's components that implement IResettable, cast to the interface.
		subResettables = Array.ConvertAll<Component,IResettable>(this.gameObject.GetComponentsImplementingInterface<IResettable>(), value => {
			return (IResettable)value;
		});
		
		if(!triggerConditionContainer.hasParent){
			throw new Exception("TriggerEvent.Awake(): initial containers parent is null;");
		}
		
		// Flattening once here lets the per-frame and physics callbacks iterate a plain list
		// instead of walking the tree.
		triggerConditions = getAllConditions(triggerConditionContainer);
		foreach(TriggerCondition tc in triggerConditions){
			if(tc.triggerType==TRIGGERTYPE.TIME) {hasTimeConditions = true;}
			if(tc.triggerType==TRIGGERTYPE.FIXEDTIME) {hasFixedTimeConditions = true;}
		}
		
		foreach(TriggeredEvent te in triggeredEvents){
			te.Awake();
		}
	}
	
	/// <summary>
	/// Runs after Awake and checks that each gathered condition's container is still linked into a
	/// tree. A detached container throws.
	/// </summary>
	private void Start(){
		foreach(TriggerCondition tc in triggerConditions){
			if(!tc.parent.hasParent){
				throw new Exception("TriggerEvent.Start(): conditions parents parent is null;");
			}
		}
			
	}
	
	/// <summary>
	/// Called by the root container when the tree is satisfied. Disabling the component stops Unity
	/// from calling Update and FixedUpdate, so time conditions stop ticking.
	/// </summary>
	public void OnTriggerEvent(){
		if(!TETriggered){
			TETriggered = true;
			Debug.Log("TriggerEvent.OnTriggerEvent(): events activated");
			
			foreach(TriggeredEvent te in triggeredEvents){
				te.OnTriggerEvent();
			}
		
			this.enabled = false;
		}
	}
	
	/// <summary>
	/// Clears condition state from the root down and resets every event before reopening the latch.
	/// </summary>
	public void Reset() {
		triggerConditionContainer.reset();
		foreach(TriggeredEvent te in triggeredEvents){
			te.reset();
		}
			
		TETriggered = false;
		// Firing disabled the component; time conditions need Update and FixedUpdate again.
		this.enabled = true;
	}
	
	/// <summary>
	/// Flattens the tree depth-first. A MULTIPLE node contributes its children's conditions in list
	/// order, a SINGLE node its own condition, and a NONE node nothing. For a root AND node with
	/// leaf A and a MULTIPLE child holding leaves C and D, the result is the conditions of A, C and
	/// D. Missing parent links found on the way are repaired and logged.
	/// </summary>
	private List<TriggerCondition> getAllConditions(TriggerConditionContainer container){
		if(!container.hasParent){
			throw new Exception("TriggerEvent.getAllConditions(): TriggerConditionContainer.parent is missing parent!");
		}
		
		List<TriggerCondition> tcList = new List<TriggerCondition>();
		if(container.count==TriggerEvent.COUNT.MULTIPLE && container.triggerConditionContainers!=null){
			foreach(TriggerConditionContainer tcc in container.triggerConditionContainers){
				if(!tcc.hasParent){
					tcc.parent = container;
					Debug.Log("TriggerEvent.getAllConditions(): backup fix 1 used");
				}
				tcList.AddRange( getAllConditions(tcc) );
			}
		}else if(container.count==TriggerEvent.COUNT.SINGLE && container.condition!=null){
			if(container.condition.parent==null){
					container.condition.parent=container;
					Debug.Log("TriggerEvent.getAllConditions(): backup fix 2 used");
			}
			tcList.Add(container.condition);		
		}
		
		return tcList;
	}
	
	private void Update() {
		if(hasTimeConditions){
			foreach(TriggerCondition tc in triggerConditions){
				tc.Update();
			}
		}
	}
	
	private void FixedUpdate(){
		if(hasFixedTimeConditions){
			foreach(TriggerCondition tc in triggerConditions){
				tc.FixedUpdate();
			}
		}
	}
	
	public void OnCollisionEnter(Collision collision){
		foreach(TriggerCondition tc in triggerConditions){
			tc.OnCollisionEnter(collision);
		}
	}
	
	public void OnCollisionStay(Collision collision){
		foreach(TriggerCondition tc in triggerConditions){
			tc.OnCollisionStay(collision);
		}
		
	}
	
	public void OnCollisionExit(Collision collision){
		foreach(TriggerCondition tc in triggerConditions){
			tc.OnCollisionExit(collision);
		}
	}
	
	public void OnTriggerEnter(Collider collider){
		foreach(TriggerCondition tc in triggerConditions){
			// Logs once per condition, not once per call.
			Debug.Log("TriggerEvent.OnTirggerEnter");
			tc.OnTriggerEnter(collider);
		}
	}
	
	public void OnTriggerStay(Collider collider){
		foreach(TriggerCondition tc in triggerConditions){
			tc.OnTriggerStay(collider);
		}
	}
	
	public void OnTriggerExit(Collider collider){
		foreach(TriggerCondition tc in triggerConditions){
			tc.OnTriggerExit(collider);
		}
	}
	
	public void OnMouseClick(){
		foreach(TriggerCondition tc in triggerConditions){
			tc.OnMouseClick();
		}
	}
	
	/// <summary>
	/// The list is rebuilt on each call, and the Contains checks keep each object only once.
	/// </summary>
	public void Save(){
		scriptableObjects = new List<ScriptableObject>();
		foreach(ScriptableObject so in getSOTCC(triggerConditionContainer)){
			if(!scriptableObjects.Contains(so)){
				scriptableObjects.Add(so);
			}
		}
		foreach(ScriptableObject so in triggeredEvents){
			if(!scriptableObjects.Contains(so)){
				scriptableObjects.Add(so);
			}
		}
		Debug.Log("SAVED: count="+scriptableObjects.Count);
	}
			
	
	/// <summary>
	/// Returns the node followed by its subtree in pre-order. Children of NONE and NOT nodes are
	/// not visited, since those operators pair with a single condition.
	/// </summary>
	private List<ScriptableObject> getSOTCC(TriggerConditionContainer tcc){
		List<ScriptableObject> myList = new List<ScriptableObject>();
		myList.Add(tcc);
		if(tcc.boolOperator!=TriggerEvent.OPERATOR.NONE && tcc.boolOperator!=TriggerEvent.OPERATOR.NOT){
			foreach(TriggerConditionContainer tempTCC in tcc.triggerConditionContainers){
				myList.AddRange( getSOTCC(tempTCC) );
			}
		}
		
		return myList;
		
	}
	
	/// <summary>
	/// A container counts as the root if it has TEParent or depth 0. When several match, the last
	/// one in the list wins.
	/// </summary>
	public void Load(){
		Debug.Log("TRIGGEREVENT.scriptableObjects.Count = "+scriptableObjects.Count);
		foreach(ScriptableObject so in scriptableObjects){
			TriggerConditionContainer tcc = so as TriggerConditionContainer;
			if(tcc!=null){
				if(tcc.TEParent!=null || tcc.depth==0){
					Debug.Log("Root TriggerConditionContainer LOADED!");
					triggerConditionContainer_m = tcc;
				}
			}
		}
		
		Debug.Log("LOADED: count="+scriptableObjects.Count);
	}
	
}
