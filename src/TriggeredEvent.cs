/*
 * Holds one configured reaction of a TriggerEvent as a ScriptableObject: a target GameObject or
 * Component, and an action to perform on it. OnTriggerEvent carries out the action, which can
 * switch the target on or off or call a chosen public method by reflection with stored arguments.
 * reset undoes the action, using the enabled state that Awake recorded at scene start. Components
 * are switched through reflection, trying known fields first and then known accessor methods. The
 * setters form a chain while isDirty reads false: changing the target clears the component, which
 * clears the chosen method, which clears its arguments.
 */
using System;
using System.Linq;

using UnityEngine;

using System.Reflection;

[System.Serializable]
public class TriggeredEvent : ScriptableObject
{
    [SerializeField]
    TriggerEvent.EVENTTYPE eventType_m = TriggerEvent.EVENTTYPE.FUNCTION;

    /// <summary>
    /// Target's enabled state as recorded by Awake at scene start; reset restores it for DISABLE
    /// events.
    /// </summary>
    [SerializeField]
    bool eventTargetEnabled = false;
    /// <summary>
    /// Owner whose subResettables list names Resettable components that reset leaves alone.
    /// </summary>
    [SerializeField]
    TriggerEvent TEParent;

	[SerializeField]
	public bool isDirty_m = false;
	/// <summary>
	/// Returns the serialized flag; each value-comparing setter below accepts a change only while
	/// this reads false.
	/// </summary>
	public bool isDirty
	{
		get { return this.isDirty_m; }
		set { }
	}
	
    [SerializeField]
	GameObject instantiatePrefab_m;
	public GameObject instantiatePrefab
	{
		get { return this.instantiatePrefab_m; }
		set { }
	}
	
    /// <summary>
    /// Spawned object that reset destroys for INSTANTIATE events.
    /// </summary>
    [SerializeField]
    GameObject eventPrefabInstance;
	
	bool isIndicatorInited = false;
    [SerializeField]
	Vector3 insPrefabPosition_m = new Vector3();
	public Vector3 insPrefabPosition
	{
		get { return this.insPrefabPosition_m; }
		set {
			// Assigns only when the position actually differs, so writing the same value again
			// changes nothing.
			if (!isDirty 
			&& value !=this.insPrefabPosition_m)
			{
				this.insPrefabPosition_m = value;
				isDirty = true;
			}
		}
	}
    [SerializeField]
	Quaternion insPrefabRotation_m = new Quaternion();
	public Quaternion insPrefabRotation
	{
		get { return this.insPrefabRotation_m; }
		set {
			if (!isDirty)
			{
				// Compares the four components exactly, so any change, however small, counts as
				// new.
				if (value.x != this.insPrefabRotation_m.x
				||  value.y != this.insPrefabRotation_m.y
				||  value.z != this.insPrefabRotation_m.z
				||  value.w != this.insPrefabRotation_m.w)
				{
					this.insPrefabRotation_m = value;
					isDirty = true;
				}
			}
		}
	}

    [SerializeField]
    public TriggerEvent.EVENTTARGETTYPE eventTargetType = TriggerEvent.EVENTTARGETTYPE.GAMEOBJECT;
    [SerializeField]
    GameObject eventTarget_m = null;
    public GameObject eventTarget
    {
        get { return this.eventTarget_m; }
        set
        {
            // Assigning null to eventTargetComponent goes through its setter, which in turn clears
            // the chosen method and its arguments, so a new target does not keep a component taken
            // from the old one.
            if (!isDirty && this.eventTarget_m != value)
            {
                eventTargetComponent = null;
				isDirty = false;
                this.eventTarget_m = value;
				isDirty = true;
            }
        }
    }
    
    [SerializeField]
    Component eventTargetComponent_m = null;
    public Component eventTargetComponent
    {
        get { return this.eventTargetComponent_m; }
        set 
        {
            if (!isDirty && this.eventTargetComponent_m != value)
            {
                // Clears the cached method, and through its setter the arguments, because the
                // method was picked from the old component's method list.
                this.eventTargetFunction = null;

                this.eventTargetComponent_m = value;
				isDirty = true;
            }
        }
    }
    public TriggerEvent.EVENTTYPE eventType
    {
        get { return this.eventType_m; }
        set
        {
            if (!isDirty && eventType_m != value)
            {
				isDirty = true;
                eventType_m = value;
            }
        }
    }

    /// <summary>
    /// Index into the component's public instance method list, as returned by GetMethods;
    /// eventTargetFunction resolves from it lazily.
    /// </summary>
    [SerializeField]
	public int targetFunctionPopID;
    [SerializeField]
    MethodInfo eventTargetFunction_m = null;
    public MethodInfo eventTargetFunction
    {
        get
        {
            // Resolves on first read and caches the result: with targetFunctionPopID 2 it takes
            // the third entry of the component's public instance methods. It returns null when no
            // component is set, and an index past the end of the list throws.
            if (eventTargetFunction_m != null) return eventTargetFunction_m;
            else return (eventTargetComponent != null) ? eventTargetFunction_m = eventTargetComponent.GetType().GetMethods(BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Instance)[targetFunctionPopID] : null;
        }
        set
        {
            // Refuses a method when no component is set, since there is nothing to call it on;
            // accepting a new method drops the old arguments.
            if (!this.isDirty && this.eventTargetComponent != null && this.eventTargetFunction_m != value)
            {
                this.eventTargetFunction_m = value;
                this.eventTargetFunctionArgs_m = null;
                this.isDirty = true;
            }
        }
    }
    [SerializeField]
    object[] eventTargetFunctionArgs_m = null;
    public object[] eventTargetFunctionArgs
    {
        // Never returns null: a missing array is replaced by an empty one, which is then kept.
        get { return this.eventTargetFunctionArgs_m ?? (this.eventTargetFunctionArgs_m = new object[] { }); }
        set
        {
            if (!isDirty)
            {
                var different = false;

                // A missing stored array counts as a change, except that writing null over null is
                // ignored.
                if (this.eventTargetFunctionArgs_m == null)
                {
                    different = true;
                }

                if (different && value == null)
                {
                    return;
                }

                // Otherwise a null new array or a different length counts as a change; arrays of
                // equal length are compared element by element, and the first mismatch ends the
                // scan.
                if (different || value == null || value.Length != this.eventTargetFunctionArgs_m.Length)
                    different = true;
                else
                    for (var i = 0; i < this.eventTargetFunctionArgs_m.Length; i++)
                    {
                        if 
                        (
                        (value[i] != null && this.eventTargetFunctionArgs_m[i] != null && !value[i].Equals(this.eventTargetFunctionArgs_m[i]))
                        || value[i] != this.eventTargetFunctionArgs_m[i]
                        )
                        {
                            different = true;
                            break;
                        }
                    }

                if (different)
                {
                    isDirty = true;

                    this.eventTargetFunctionArgs_m = value;
                }
            }
        }
    }
    
    public bool isReseting = false;

    public TriggeredEvent()
    {
 
	}
	
	public TriggeredEvent init(TriggerEvent TEParent)
	{
        // eventType is set through its setter, so it takes effect only while isDirty reads false;
        // returning this lets the call be chained.
        this.TEParent = TEParent;
		
		this.eventType = TriggerEvent.EVENTTYPE.DISABLE;
		
		return this;
	}
    public void Awake()
    {
        // Runs its setup only at scene start, before Time.time has advanced, and only when a
        // target is set.
        if (this.eventTarget != null && Time.time <= 0.0f)
        {
            // Recorded so that reset can put the target back into this state.
            eventTargetEnabled = isTargetEnabled();

            Debug.Log("TriggeredEvent.eventTargetEnabled = " + eventTargetEnabled);

            {
                if (this.eventType == TriggerEvent.EVENTTYPE.FUNCTION)
                {
                    // Drops null entries, so the array later passed to Invoke holds only the
                    // values that were set.
                    eventTargetFunctionArgs = eventTargetFunctionArgs.Where(value => value != null).ToArray();
                }
            }
        }
    }
    public void OnTriggerEvent()
    {
        // Dispatches on the event type; an unlisted type throws.
        switch(eventType)
        {
            case TriggerEvent.EVENTTYPE.DISABLE:
                setTargetEnabled(false);
                break;
            case TriggerEvent.EVENTTYPE.ENABLE:
                setTargetEnabled(true);
                break;
            case TriggerEvent.EVENTTYPE.RESET:
                {
                    var provider = eventTarget.GetComponent<Resettable>();
                }
                break;
            case TriggerEvent.EVENTTYPE.FUNCTION:            
                if (eventTarget != null)
                {
					try
					{
						// The method is invoked on eventTargetComponent, not on eventTarget. Any
						// exception from the lookup or the call is logged and swallowed, so a
						// failing event does not propagate to the caller.
						if (eventTargetFunction != null)
                        	eventTargetFunction.Invoke(eventTargetComponent, eventTargetFunctionArgs);
						else
							Debug.Log("TriggerEvent.TriggeredEvent: eventTargetFunction is null");

					}
					catch (Exception ex)
					{
						Debug.Log ("TriggerEvent.TriggeredEvent.OnTriggerEvent(): " + ex.ToString());
					}
                }
                break;
            case TriggerEvent.EVENTTYPE.INSTANTIATE:
                break;
			default:
				throw new Exception("TriggerEvent: Unknown event type!");
        }
    }

    /// <summary>
    /// Reads the target's state the same way setTargetEnabled changes it, so that Awake can record
    /// it.
    /// </summary>
    public bool isTargetEnabled()
    {
        switch (eventTargetType)
        {
            case TriggerEvent.EVENTTARGETTYPE.GAMEOBJECT:
                // Uses activeInHierarchy, so a GameObject under an inactive parent reads as
                // disabled even when its own flag is set.
                return eventTarget.activeInHierarchy;
            case TriggerEvent.EVENTTARGETTYPE.COMPONENT:
                if (eventTargetComponent == null) return false;

                //trying to get "enabled" field:
                Type type = eventTargetComponent.GetType();
                    
                // Public fields are tried first, in this order, and the first one found decides
                // the result.
                string[] fieldNames = { "enabled", "active", "isKinematic" };
                
                foreach (var fieldName in fieldNames)
                {
                    var fieldInfo = type.GetField(fieldName);


                    if (fieldInfo != null)
                    {
                        return (bool)fieldInfo.GetValue(eventTargetComponent);
                    }
                }

                //trying to get "get_enabled" function:
                {
                    // Accessor methods are tried next, in this order; if none matches, the method
                    // ends by returning false.
                    string[] methodNames = { "get_isKinematic", "get_enabled", "get_active", "GetActive", "GetEnabled" };

                    foreach (var methodName in methodNames)
                    {
						var methodInfo = type.GetMethod(methodName);

                        if (methodInfo != null)
                        {
                            // isKinematic is the inverse of enabled, as in setTargetEnabled.
                            bool value = (bool)methodInfo.Invoke(eventTargetComponent, new object[] { });
                            return methodName == "get_isKinematic" ? !value : value;
                        }
                    }
                }
                break;
            default:
                throw new Exception("TriggerEvent.TriggeredEvent: Undefined TriggerEvent.EVENTTARGETTYPE");
        }
        return false;
    }
    /// <summary>
    /// Mirrors isTargetEnabled. GameObject targets are toggled with SetActive. Components are
    /// changed through the first matching field, or else the first matching setter method, and a
    /// component with none of them is left unchanged.
    /// </summary>
    public void setTargetEnabled(bool enabled)
    {
        switch(eventTargetType)
        {
            case TriggerEvent.EVENTTARGETTYPE.GAMEOBJECT:
                    if (eventTarget != null)
                        eventTarget.SetActive(enabled);
                break;
            case TriggerEvent.EVENTTARGETTYPE.COMPONENT:
                if (eventTargetComponent != null)
                {
                    //trying to get "enabled" field:
                    Type type = eventTargetComponent.GetType();
                    
                    string[] fieldNames = { "enabled", "active", "isKinematic" };
                
                    foreach (var fieldName in fieldNames)
                    {
						var fieldInfo = type.GetField(fieldName);

                        if (fieldInfo != null)
                        {
                            fieldInfo.SetValue(eventTargetComponent, enabled);
                            return;
                        }
                    }

                    //trying to get "set_enabled" function:
                    {
                        string[] methodNames = { "set_isKinematic", "set_enabled", "set_active", "SetActive", "SetEnabled" };

                        foreach (var methodName in methodNames)
                        {
							var methodInfo = type.GetMethod(methodName);

                            if (methodInfo != null)
                            {
                                Debug.Log("TE.TEed.setTargetEnabled: TriggerEvent.EVENTTARGETTYPE.COMPONENT 3 SUCCESS, methodName=" + methodName);

								// isKinematic turns physics off, so it is written inverted:
								// enabled true sets it to false and then calls WakeUp on the same
								// component.
								if (methodName == "set_isKinematic")
								{
									methodInfo.Invoke(eventTargetComponent, new object[] { !enabled });

									if (enabled == true)
									{
										type.GetMethod ("WakeUp").Invoke(eventTargetComponent, new object[]{});
									}
								}
								else
								{
                            		methodInfo.Invoke(eventTargetComponent, new object[] { enabled });
								}
                                return;
                            }
                        }
                    }
                }
                break;
            default:
				throw new Exception("TriggerEvent.TriggeredEvent: Undefined TriggerEvent.EVENTTARGETTYPE");
        }
        return;
    }
    /// <summary>
    /// Undoes what OnTriggerEvent did. isReseting makes a nested call, made while a reset is
    /// already running, return without doing anything.
    /// </summary>
    public void reset()
    {
        if (!isReseting)
        {
            isReseting = true;

            // When the static TriggerEvent flag allows it, every IResettable found on the target
            // is reset first.
            if (TriggerEvent.isResponsibleOfTargetsReset && eventTarget != null)
            {
				var targetResettables = Radical.GetInterfaces<IResettable>(this.eventTarget);
				foreach (var resettable in targetResettables)
				{
					resettable.Reset();
				}
            }
    
            switch (eventType)
            {
                case TriggerEvent.EVENTTYPE.DISABLE:
                    if (eventTarget != null)
                    {
                        // Restores the state recorded in Awake: if eventTargetEnabled is false,
                        // the target stays disabled.
                        setTargetEnabled((true && eventTargetEnabled)?true:false);
                    }
                    break;
                case TriggerEvent.EVENTTYPE.ENABLE:
                    if (eventTarget != null)
                    {
                        // ENABLE is undone by turning the target off, whatever its recorded state
                        // was.
                        setTargetEnabled(false);
                    }
                    break;
                case TriggerEvent.EVENTTYPE.RESET:
                    break;
                case TriggerEvent.EVENTTYPE.FUNCTION:
                    {
                        // Only a component implementing IResettable is reset; any other component
                        // keeps whatever the invoked method changed.
                        var provider = eventTargetComponent as IResettable;
                        if (provider != null)
                        provider.Reset();
                    }
                    break;
                case TriggerEvent.EVENTTYPE.INSTANTIATE:
                    GameObject.Destroy(eventPrefabInstance);
                    break;
                default:
					throw new Exception("TriggerEvent: Unknown event type!");
            }

            if (eventTarget != null)
            {
                var componentsToReset = eventTarget.GetComponents<Resettable>().ToList();

                if (componentsToReset != null)
                {
                    foreach (var component in componentsToReset)
                    {
						try
						{
							// Components listed in the parent's subResettables are skipped. Each
							// reset runs in its own try, so one failure does not stop the rest.
							if (Array.IndexOf(TEParent.subResettables, component) < 0)
                    		{
                        		component.reset();
                    		}
						}
						catch (Exception ex)
						{
							Debug.Log("TriggerEvent: Resettable reset failed: " + ex);
						}
                    }
                }
            }
            isReseting = false;
        }
    }
}
