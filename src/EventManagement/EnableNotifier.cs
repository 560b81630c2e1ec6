/*
 * Raises a switch event through EventHub whenever this component or its GameObject becomes enabled
 * (true) or disabled (false). The event carries SwitchID and GroupID, with the GameObject as
 * sender.
 */
using System;

using UnityEngine;


using EventManagement;


namespace EventManagement 
{
    [Serializable]
    public class EnableNotifier : MonoBehaviour
    {
        public string SwitchID = "defaultEnableNotifierSwitchID";
        public string GroupID = "defaultEnableNotifierGroupID";
        void OnEnable()
        {
            EventHub.SwitchToggled(this.gameObject, SwitchID, GroupID, true);
        }
        void OnDisable()
        {
            EventHub.SwitchToggled(this.gameObject, SwitchID, GroupID, false);
        }
    }
}
