/*
 * Serializable condition that watches one kind of event (a countdown, collision or trigger
 * contact, or a click) and, when it matches, sets condition and notifies its parent
 * TriggerConditionContainer. triggerType picks which callbacks react, and triggererType picks
 * whether any object, one GameObject or a tagged object qualifies. The guarded properties change a
 * value only when it differs and isDirty is false, and reset restores the countdown captured in
 * Awake.
 */
using UnityEngine;

[System.Serializable]
public class TriggerCondition : ScriptableObject {
	
	[SerializeField]
	private bool isDirty_m = false;
	[SerializeField]
	public bool isDirty {
		get {
			return isDirty_m;
		}
		set {
		}
	}

	[SerializeField]
	public bool condition = false;
	[SerializeField]
	public TriggerConditionContainer parent;
	[SerializeField]
	private TriggerEvent.TRIGGERTYPE triggerType_m; // init in init
	[SerializeField]
	private TriggerEvent.TIGGERERTYPE triggererType_m; // init in init
	[SerializeField]
	private GameObject triggerer_m;
	/// <summary>
	/// Starting countdown captured in Awake and used by reset to restart TIME and FIXEDTIME
	/// conditions.
	/// </summary>
	[SerializeField]
	private float timeOrig;
	
	[SerializeField]
	public float conditionInterval = 0.0f;
	
	[SerializeField]
	public bool continuosInterval = false;
	
	[SerializeField]
	private float time_m = 1.0f;
	
	[SerializeField]
	private string triggererTag_m = "Player";
	
	public TriggerCondition(TriggerConditionContainer parent){
		init(parent);
	}
	
	/// <summary>
	/// Returns itself so creation and setup can be chained; defaults to reacting on ENTER from any
	/// triggerer.
	/// </summary>
	public TriggerCondition init(TriggerConditionContainer parent) {
		this.parent = parent;
		this.triggerType = TriggerEvent.TRIGGERTYPE.ENTER;
		this.triggererType = TriggerEvent.TIGGERERTYPE.ANY;		
		isDirty = true;
		return this;
	}
	
	/// <summary>
	/// The copy shares its parent and triggerer references with this one; only the value fields are
	/// independent.
	/// </summary>
	public TriggerCondition shallowCopy() {
		TriggerCondition shallow = ScriptableObject.CreateInstance<TriggerCondition>();
		shallow.init(parent);
		shallow.triggererTag = triggererTag;
		shallow.isDirty = false;
		shallow.conditionInterval = conditionInterval;
		shallow.isDirty = false;
		shallow.continuosInterval = continuosInterval;
		shallow.isDirty = false;
		shallow.time = time;
		shallow.isDirty = false;
		shallow.triggerer = triggerer;
		shallow.isDirty = false;
		shallow.triggerType = triggerType;
		shallow.isDirty = false;
		shallow.triggererType = triggererType;
		shallow.isDirty = false;
		shallow.timeOrig = timeOrig;
		shallow.isDirty = false;
		
		return shallow;
	}
	
	void Awake() {
		timeOrig = time;
	}
	
	#region Properties
	
	public TriggerEvent.TRIGGERTYPE triggerType {
		get {
			return triggerType_m;
		}
		set {
			if(triggerType_m != value && !isDirty) {
				isDirty = true;
				triggerType_m = value;
			}
		}
	}
	
	public TriggerEvent.TIGGERERTYPE triggererType {
		get {
			return triggererType_m;
		}
		set {
			if(triggererType_m != value && !isDirty) {
				isDirty = true;
				triggererType_m = value;
			}
		}
	}
	
	public GameObject triggerer {
		get {
			return triggerer_m;
		}
		set {
			if(triggerer_m != value && !isDirty) {
				isDirty = true;
				triggerer_m = value;
			}
		}
	}
	
	public float time {
		get {
			return time_m;
		}
		set {
			// Negative values are ignored too, so the countdown cannot be set below zero.
			if(time_m != value && !isDirty && value >= 0.0f) {
				isDirty = true;
				time_m = value;
			}
		}
	}
	
	public string triggererTag {
		get {
			return triggererTag_m;
		}
		set {
			if(triggererTag_m != value && !isDirty) {
				isDirty = true;
				triggererTag_m = value;
			}
		}
	}
	
	#endregion
	
	#region MonoBehaviour functions
	
	public void Update() {
		if(triggerType == TriggerEvent.TRIGGERTYPE.TIME) {
			// Counts down in scaled frame time, stopping at zero; once it reaches zero the parent is
			// notified on every later frame.
			time = Mathf.Max(time - Time.deltaTime, 0.0f);
			if(time <= 0.0f){
				parent.OnTriggerEvent();
			}
		}
	}
	public void FixedUpdate() {
		if(triggerType == TriggerEvent.TRIGGERTYPE.FIXEDTIME) {
			// This path goes through OnTriggerEvent, so condition is set as well; once at zero it
			// fires every fixed step.
			time = Mathf.Max(time - Time.fixedDeltaTime, 0.0f);
			if(time <= 0.0f) {
				OnTriggerEvent();
			}
		}
	}
	
	// Collision related
	public void OnCollisionEnter(Collision collision) {
		if(triggerType == TriggerEvent.TRIGGERTYPE.ENTER) {
			checkCollision(collision);
		}
	}
	public void OnCollisionStay(Collision collision) {
		if(triggerType == TriggerEvent.TRIGGERTYPE.STAY) {
			checkCollision(collision);
		}
	}
	public void OnCollisionExit(Collision collision) {
		if(triggerType == TriggerEvent.TRIGGERTYPE.EXIT) {
			checkCollision(collision);
		}
	}
	
	/// <summary>
	/// checkCollision and checkCollider apply the same triggerer rules to the other object.
	/// </summary>
	private void checkCollision(Collision collision) {
		switch(triggererType) {
			case TriggerEvent.TIGGERERTYPE.ANY:
				OnTriggerEvent();
			break;
			case TriggerEvent.TIGGERERTYPE.GAMEOBJECT:
				// A GameObject triggerer also matches when either object finds a child named like
				// the other, not only on identity.
				if(triggerer == collision.gameObject || triggerer.GetChildByName(collision.gameObject.name) || collision.gameObject.GetChildByName(triggerer.name))

					OnTriggerEvent();
			break;
			case TriggerEvent.TIGGERERTYPE.TAGEDOBJECT:
				if(collision.gameObject.tag == triggererTag)
					OnTriggerEvent();
			break;
			default:
				Debug.Log("TriggerEvent: Unknown triggerer type.");
			break;	
		}
	}
	
	// Trigger related
	public void OnTriggerEnter(Collider collider) {
		if(triggerType == TriggerEvent.TRIGGERTYPE.ENTER) {
			checkCollider(collider);
		}
	}
	
	public void OnTriggerStay(Collider collider) {
		if(triggerType == TriggerEvent.TRIGGERTYPE.STAY) {
			checkCollider(collider);
		}
	}
	public void OnTriggerExit(Collider collider) {
		if(triggerType == TriggerEvent.TRIGGERTYPE.EXIT) {
			checkCollider(collider);
		}
	}
	
	private void checkCollider(Collider collider) {
		switch(triggererType) {
			case TriggerEvent.TIGGERERTYPE.ANY:
				OnTriggerEvent();
			break;
			case TriggerEvent.TIGGERERTYPE.GAMEOBJECT:
				if(triggerer == collider.gameObject || triggerer.GetChildByName(collider.gameObject.name) || collider.gameObject.GetChildByName(triggerer.name))
					OnTriggerEvent();
			break;
			case TriggerEvent.TIGGERERTYPE.TAGEDOBJECT:
				if(collider.gameObject.tag == triggererTag)
					OnTriggerEvent();
			break;
			default:
				Debug.Log("TriggerEvent: Unknown triggerer type.");
			break;	
		}
	}
	
	// MouseClick related
	public void OnMouseClick() {
		if(triggerType == TriggerEvent.TRIGGERTYPE.CLICK) {
			OnTriggerEvent();
		}
	}
	
	/// <summary>
	/// Sets values back to its original values.
	/// </summary>
	public void reset() {
		// Goes through the guarded time setter, so the countdown is restored only while isDirty is
		// false.
		this.time = timeOrig;
		this.condition = false;
	}
	
	#endregion

	#region Event functions
	
	/// <summary>
	/// Notify all other TriggerConditions in parent's container about the trigger event
	/// </summary>
	public void OnTriggerEvent() {
		// condition stays true until OffTriggerEvent or reset clears it.
		this.condition = true;
		parent.OnTriggerEvent();
	}
	
	public void OffTriggerEvent() {
		this.condition = false;
	}
	#endregion
}
