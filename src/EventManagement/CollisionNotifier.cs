/*
 * Broadcasts physics collisions and trigger contacts through EventHub.CollisionOccurred instead of
 * calling scripts directly. Each of the six Unity callbacks is gated by Enabled, its use flag and
 * the tag filter. Activate then sends collisionNotifierID and effectGroupID with whichever of
 * Collision or Collider the callback received. Sub switches subscribed to collision events toggle
 * when effectGroupID equals their OwnGroupID. Enabled and singleShot are captured in Awake so that
 * Reset can re-arm a notifier that has already fired.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using UnityEngine;
using EventManagement;

namespace EventManagement 
{
    [Serializable]
    public class CollisionNotifier : MonoBehaviour, IResettable
	{
		[SerializeField] private bool resetValuesStored = false;
		
		 [SerializeField] public bool useOnCollisionEnter;
         [SerializeField] public bool useOnCollisionExit;
         [SerializeField] public bool useOnCollisionStay;
         [SerializeField] public bool useOnTriggerExit;
         [SerializeField] public bool useOnTriggerStay;
        [SerializeField] public string collisionNotifierID = "defaultCollisionNotifier001";
        [SerializeField] public string effectGroupID = "defaultGroup001";

        /// <summary>
        /// These are reset copies of singleShot and Enabled, taken from the Inspector values in
        /// Awake.
        /// </summary>
        [SerializeField] private bool singleShotResetValue = true;
        [SerializeField] public bool singleShot = true;
        [SerializeField] private bool EnabledResetValue = true;
        [SerializeField] private bool Enabled = true;

        [SerializeField] 
		public bool useOnTriggerEnter = true;

		[SerializeField] public List<string> tags = new List<string>();


        void Awake()
        {
            if(!resetValuesStored)
            {
                StoreResetValues();
            }
        }


        public void OnCollisionEnter(Collision collision)
        {
        
            if (Enabled && useOnCollisionEnter)
            {
                // An empty tags list accepts any collider; otherwise the other collider's tag must
                // be listed. The other callbacks filter the same way.
                if (tags.Count == 0 || tags.Contains(collision.collider.transform.tag))
                {
                    Activate(collision);
                }
            }
        }

        public void OnCollisionExit(Collision collision)
        {
            if (Enabled && useOnCollisionExit)
            {
                if (tags.Count == 0 || tags.Contains(collision.collider.transform.tag))
                {
                    Activate(collision);
                }
            }

        }

        public void OnCollisionStay(Collision collision)
        {
            if (Enabled && useOnCollisionStay)
            {
                if (tags.Count == 0 || tags.Contains(collision.collider.transform.tag))
                {
                    Activate(collision);
                }
            }
        }

       
        public void OnTriggerEnter(Collider collider)
        {
            if (Enabled && useOnTriggerEnter)
            {
                if (tags.Count == 0 || tags.Contains(collider.transform.tag))
                {
                    Activate(collider);
                }
            }
        }

        public void OnTriggerExit(Collider collider)
        {
            if (Enabled && useOnTriggerExit)
            {
                if (tags.Count == 0 || tags.Contains(collider.transform.tag))
                {
                    Activate(collider);
                }
            }
        }

        public void OnTriggerStay(Collider collider)
        {
            if (Enabled && useOnTriggerStay)
            {
                if (tags.Count == 0 || tags.Contains(collider.transform.tag))
                {
                    Activate(collider);
                }
            }
        }


        private void Activate(Collider col)
        {
            if (!Enabled)
            {
                return;
            }

            // A single-shot notifier turns itself off before raising the event, so only its first
            // contact is reported until Reset restores Enabled.
            if (singleShot)
            {
                Enabled = false;
            }


            // Trigger contacts carry no Collision, so that argument is null and the Collider is
            // passed instead.
            EventHub.CollisionOccurred(this, collisionNotifierID, effectGroupID,null,col);
        }

		private void Activate(Collision col)
		{
			
			
			if (!Enabled)
            {
                return;
            }

            if (singleShot)
            {
                Enabled = false;
            }

			// Collision callbacks pass the Collision and leave the Collider null.
			EventHub.CollisionOccurred(this, collisionNotifierID, effectGroupID, col, null);
		}

        private void StoreResetValues()
        {
            EnabledResetValue = Enabled;
            singleShotResetValue = singleShot;

        }

        public void Reset()
        {
            // Restoring Enabled re-arms a single-shot notifier that has already fired.
            Enabled = EnabledResetValue;
            singleShot = singleShotResetValue;

        }

    }
}
