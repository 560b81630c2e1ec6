using System;
using UnityEngine;
using System.Collections;
using EventManagement;

namespace EventManagement
{
    /*
     * Class representing a switch.
     * */
    public class Switch : MonoBehaviour, IActivatable, IResettable
    {
        // backup of enable values
        [SerializeField] private bool activatableResetValue;
        [SerializeField] private bool isActiveResetValue;
        [SerializeField] private bool resetValuesStored = false;

        public bool isActive;
        public bool activatable = true;
        public bool IsASubSwitch = false;
        /// <summary>
        /// Subscriptions are made only in OnEnable, so changing these flags while enabled leaves an
        /// old handler registered.
        /// </summary>
        public bool signToSwitchToggledEvent = false;
        public bool signToCollisionEvent = false;

        public String SwitchID = "defaultSwitch001";
        public String OwnGroupID = "defaultOwnGroup001";
        public String EffectGroupID = "defaultGroup001";
        // Use this for initialization
        void Awake()
        {
            if(!resetValuesStored)
            {
                StoreResetValues();
            }
        }

        void Start()
        {


        }

        // Update is called once per frame
        void Update()
        {
            
        }

        void OnEnable()
        {
            if (!resetValuesStored)
            {
                StoreResetValues();
            }
            //if this swithc is a sub switch
            if (IsASubSwitch)
			{
				//let it listen to the SwitchToggled Event
				if(signToSwitchToggledEvent)
				{
                    // subscriben toh the events
                    EventHub.SwitchEventHandler switchEvent = new EventHub.SwitchEventHandler(SwitchEventHandler);
                    if(!EventHub.SubscribeToEvent(switchEvent))
                    {
                        Debug.LogWarning("Switch (" + SwitchID + ") failed to subscibe to an event!");
                    }
				}
				//let it listen to the CollisionEvent
				if(signToCollisionEvent)
				{
                    // subscriben toh the events
                    EventHub.CollisionEventHandler colEvent = new EventHub.CollisionEventHandler(CollisionEventHandler);
                    if (!EventHub.SubscribeToEvent(colEvent))
                    {
                        Debug.LogWarning("Switch (" + SwitchID + ") failed to subscibe to an event!");
                    }
				}
            }
        }

        void OnDisable()
        {
            if (IsASubSwitch)
            {
				if(signToSwitchToggledEvent)
				{
                    // resign from the events
                    EventHub.SwitchEventHandler switchEvent = new EventHub.SwitchEventHandler(SwitchEventHandler);
                    if (!EventHub.ResignFromEvent(switchEvent))
                    {
                        Debug.LogWarning("Switch (" + SwitchID + ") failed to resign from an event!");
                    }
				}
				if(signToCollisionEvent)
				{
                    // resign from the events
                    EventHub.CollisionEventHandler colEvent = new EventHub.CollisionEventHandler(CollisionEventHandler);
                    if (!EventHub.ResignFromEvent(colEvent))
                    {
                        Debug.LogWarning("Switch (" + SwitchID + ") failed to resign from an event!");
                    }
				}
                }
            }

        public void Toggle()
        {
            if(isActive)
            {
                Deactivate();
            }
            else
            {
                Activate();
            }
        }

		public void Toggle(bool active)
		{
			if(active)
            {
                Activate();
            }
            else
            {
                Deactivate();
            }
		}

        /// <summary>
        /// A switch that is not activatable neither changes state nor raises an event.
        /// </summary>
        public void Activate()
        {
            if (activatable)
            {
                isActive = true;
                // Raising while handling an event can chain into other sub switches, which follow
                // only a value they do not hold yet.
                EventHub.SwitchToggled(this, SwitchID, EffectGroupID, isActive);
            }
            
        }
        public void ActivateWithDelay(float time)
        {
            StartCoroutine(WaitAndActivate(time));
        }
        IEnumerator WaitAndActivate(float seconds)
		{
			yield return new WaitForSeconds(seconds);
			Activate ();
		}

        public bool IsActive()
        {
            return isActive;
        }

        public void Deactivate()
        {
            if (activatable)
            {
                isActive = false;
                EventHub.SwitchToggled(this, SwitchID, EffectGroupID, isActive);
            }
        }

        public bool IsActivatable()
        {
            return activatable;
        }

        public void SetActivatable(bool activatable)
        {
            this.activatable = activatable;
        }

        public void SwitchEventHandler(System.Object sender, SwitchToggleEventArgs args)
        {
			Debug.Log("Switch ("+SwitchID+") receiving SwitchToggleEvent...");
            // Skips events carrying its own SwitchID, so a switch sharing OwnGroupID and
            // EffectGroupID does not react to itself, and events that match its state already, so
            // two sub switches effecting each other's group stop after one round.
            if (IsASubSwitch && args.SwitchID != SwitchID  && args.SwitchGroupID == OwnGroupID && args.Value != isActive)
            {
                Toggle(args.Value);
            }
        }
        public void CollisionEventHandler(System.Object sender, CollisionEventArgs args)
        {
            if (IsASubSwitch && args.groupID == OwnGroupID)
            {
				Debug.Log("Switch ("+SwitchID+") receiving CollisionEvent... causing Toggle()");
                // Any collision event for the group flips the state, so an even number of hits
                // leaves it unchanged.
                Toggle();
            }
        }

        private void StoreResetValues()
        {
            activatableResetValue = activatable;
            isActiveResetValue = isActive;
            resetValuesStored = true;
        }
        /// <summary>
        /// Restores the fields only; no event is raised, so listeners keep their current state.
        /// </summary>
        public void Reset()
        {
			Debug.Log("RESET: Switch " + SwitchID );
            activatable = activatableResetValue;
            isActive = isActiveResetValue;
        }
    }
}
