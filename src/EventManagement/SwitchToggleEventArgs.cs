/*
 * Holds the immutable payload of EventHub.SwitchToggledEvent, set once by the constructor.
 */
using System;

namespace EventManagement
{
    public class SwitchToggleEventArgs
    {

        public SwitchToggleEventArgs(String switchID, String groupID, Boolean value)
        {
            // SwitchID names the raiser so that Switch can skip its own events; SwitchGroupID is
            // matched against EnableToggler.SwitchGroup and Switch.OwnGroupID.
            SwitchID = switchID;
            SwitchGroupID = groupID;
            Value = value;

        }
        public String SwitchID { get; private set; }
        public String SwitchGroupID { get; private set; }
        /*
         * enable or disable a group
         * */
        public Boolean Value { get; private set; }

    }
}
