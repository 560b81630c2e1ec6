/*
 * Holds the payload of EventHub.CollisionEvent, set once in the constructor: the notifier's ID,
 * its target group, and a Collision or Collider. CollisionNotifier fills only one of the last two.
 */
using System;

using UnityEngine;

namespace EventManagement
{
    public class CollisionEventArgs
    {
        public CollisionEventArgs(String cdID, String gID, Collision cols, Collider colr)
        {
			collisionDetectorID = cdID;
			groupID = gID;
			collision = cols;
			collider = colr;

        }
		public String collisionDetectorID { get; private set; }
        
        public String groupID { get; private set; }
		
		public Collision collision { get; private set; }
		public Collider collider { get; private set; }

    }
}
