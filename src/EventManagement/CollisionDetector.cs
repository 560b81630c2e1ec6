/*
 * Responds to physics collisions and trigger contacts by calling methods on a list of IActivatable
 * scripts chosen in the Inspector. Each of the six Unity callbacks passes only if Enabled, its own
 * use flag and the tag filter allow it, and then runs Activate. On its first run Activate uses
 * reflection to resolve one IActivatable method per script from methodNames and caches them. Later
 * activations reuse that cache and invoke the methods without arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using System.Reflection;

namespace EventManagement
{
    [Serializable]
    public class CollisionDetector : MonoBehaviour
	{
		
		
		[SerializeField] public bool useOnCollisionEnter;
		[SerializeField] public bool useOnCollisionExit;
		[SerializeField] public bool useOnCollisionStay;
        [SerializeField] public bool singleShot = true;
        [SerializeField] private bool Enabled = true;

		
		[SerializeField] public bool useOnTriggerEnter = true;
		[SerializeField] public bool useOnTriggerExit;
		[SerializeField] public bool useOnTriggerStay;

        [SerializeField] public List<String> tags = new List<string>();
        [SerializeField] public List<String> methodNames = new List<string>();

		[SerializeField] private List<Component> activatableComponents_m;

		/// <summary>
		/// This is the interface view of activatableComponents_m; the property keeps the two lists
		/// mirrored entry by entry.
		/// </summary>
		[SerializeField] private List<IActivatable> activatableScripts_m;
		[SerializeField]
		public List<IActivatable> activatableScripts
		{
			get{
				// When the interface list is null it is rebuilt from the component list with an
				// as-cast, so a component that does not implement IActivatable becomes a null
				// entry at the same index.
				if (activatableScripts_m == null)
				{
					if (activatableComponents_m != null)
					{
						
						activatableScripts_m = activatableComponents_m.ConvertAll<IActivatable>(comp => comp as IActivatable);
					}
					else
					{
						// This assigns through the setter, so both lists end up as new empty
						// lists.
						activatableScripts = new List<IActivatable>();
					}
				}
				return activatableScripts_m;
			}
			
			set{
				// A null value clears both lists, and the getter rebuilds empty ones on the next
				// access.
				if(value == null)
				{
					activatableScripts_m = null;
					activatableComponents_m = null;
					return;
				}
				activatableScripts_m = value;
				ActivatableScriptsUpdated();
				
			}
			
		}
		
		
		public void ActivatableScriptsUpdated()
		{
			activatableComponents_m = activatableScripts_m.ConvertAll<Component>(ia => ia as Component);
		}
		
		
		[SerializeField] protected List<MethodInfo> methodInfos;


		void Awake()
		{
		}

        public void OnCollisionEnter(Collision collision)
        {
			if (Enabled && useOnCollisionEnter)
            {
                // An empty tags list accepts every collider; otherwise the other collider's tag
                // must be in the list. The other five callbacks filter the same way.
                if (tags.Count == 0 || tags.Contains(collision.collider.transform.tag))
                {
                    Activate();
                }
            }
        }

        public void OnCollisionExit(Collision collision)
        {
            if (Enabled && useOnCollisionExit)
            {
                if (tags.Count == 0 || tags.Contains(collision.collider.transform.tag))
                {
                    Activate();
                }
            }

        }

        public void OnCollisionStay(Collision collision)
        {
            if (Enabled && useOnCollisionStay)
            {
                if (tags.Count == 0 || tags.Contains(collision.collider.transform.tag))
                {
                    Activate();
                }
            }
        }

       
        public void OnTriggerEnter(Collider collider)
        {
            if (Enabled && useOnTriggerEnter)
            {
                if (tags.Count == 0 || tags.Contains(collider.transform.tag))
                {
                    Activate();
                }
            }
        }

        public void OnTriggerExit(Collider collider)
        {
            if (Enabled && useOnTriggerExit)
            {
                if (tags.Count == 0 || tags.Contains(collider.transform.tag))
                {
                    Activate();
                }
            }

        }

        public void OnTriggerStay(Collider collider)
        {
            if (Enabled && useOnTriggerStay)
            {
                if (tags.Count == 0 || tags.Contains(collider.transform.tag))
                {
                    Activate();
                }
            }
        }
		
		private void LoadMethodInfos()
		{
			
            methodInfos = new List<MethodInfo> ();
            MethodInfo[] interfaceMethods = typeof(IActivatable).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
			if(interfaceMethods.Length > 0)
            {
                // One entry is added per script, either a MethodInfo or null, so methodInfos stays
                // index-aligned with activatableScripts. For example, two scripts whose
                // methodNames are an IActivatable method name and an unknown name give [that
                // method, null], and only the first script is called.
                for (int i = 0; i < activatableScripts.Count; i++)
				{
                    int index = interfaceMethods.FindIndex(method => method.Name.Equals(methodNames[i]));
                    if(index >= 0 && activatableScripts[i] != null && interfaceMethods[index] != null)
                    {
                        methodInfos.Add(interfaceMethods[index]);
                    }
					else
                    {
                        methodInfos.Add(null);
                    }
                }
            }
        }

        private void Activate()
        {
            if (!Enabled)
            {
                return;
            }

            // Enabled is cleared before the calls, so a single-shot detector ignores every later
            // callback; nothing in this class sets it back.
            if (singleShot)
            {
                Enabled = false;
            }
            // The method infos are loaded only on the first activation, so later edits to
            // activatableScripts or methodNames are not seen while the cache exists.
            if(methodInfos == null)
            {
                LoadMethodInfos();
            }
            for (int i = 0; i < activatableScripts.Count; i++)
            {
                if (methodInfos[i] != null)
                {
                    methodInfos[i].Invoke(activatableScripts[i], null);
                }
            }
        }
    }

}
