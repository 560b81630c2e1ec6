/*
 * Provides a static hub through which switches, notifiers and togglers exchange switch-toggle and
 * collision events without holding references to each other.
 */
using System;
using UnityEngine;


namespace EventManagement
{
    public static class EventHub
    {
        //Delegates
        public delegate void SwitchEventHandler(System.Object sender, SwitchToggleEventArgs args);

        public static event SwitchEventHandler SwitchToggledEvent;

        public delegate void CollisionEventHandler(System.Object sender, CollisionEventArgs args);

        public static event CollisionEventHandler CollisionEvent;

        public static bool SubscribeToEvent(System.Delegate evntHandler)
        {
           // The check matches the exact runtime delegate type, so only the two handler delegates
           // declared here are accepted; any other delegate is not added, and the method returns
           // false.
           if(evntHandler.GetType() == typeof(SwitchEventHandler))
            {
                SwitchToggledEvent += evntHandler as SwitchEventHandler;
                return true;
            }
            if (evntHandler.GetType() == typeof(CollisionEventHandler))
            {
                CollisionEvent += evntHandler as CollisionEventHandler;
                return true;
            }
            return false;
        }

        public static bool ResignFromEvent(System.Delegate evntHandler)
        {
            // A newly built delegate removes an earlier subscription because delegates compare
            // equal by target and method.
            if (evntHandler.GetType() == typeof(SwitchEventHandler))
            {
                SwitchToggledEvent -= evntHandler as SwitchEventHandler;
                return true;
            }
            if (evntHandler.GetType() == typeof(CollisionEventHandler))
            {
                CollisionEvent -= evntHandler as CollisionEventHandler;
                return true;
            }
            return false;
        }

        public static void SwitchToggled(object switchObj, String switchID, String groupID, Boolean value)
        {
            try
            {
                SwitchToggleEventArgs args = new SwitchToggleEventArgs(switchID, groupID, value);
                // With no subscribers the event field is null and invoking it throws
                // NullReferenceException. That exception, like any NullReferenceException thrown
                // inside a handler, is logged as a warning rather than rethrown.
                SwitchToggledEvent(switchObj, args);
            }
            catch (NullReferenceException e)
            {

                Debug.LogWarning(e);
            }

        }
		
		public static void CollisionOccurred(object senderObj, String collisionDetectorID, String groupID, Collision collision, Collider collider) 
		{
			
			Debug.Log ("EventHub.CollisionOccurred");
			try
			{
                CollisionEventArgs args = new CollisionEventArgs(collisionDetectorID,groupID,collision, collider);
                // This uses the same null-event handling as SwitchToggled, and each call is also
                // logged before dispatch.
                CollisionEvent(senderObj,args);
			}
			catch (NullReferenceException e)
            {

                Debug.LogWarning (e);
            }
			
			
			
		}

       }
}
