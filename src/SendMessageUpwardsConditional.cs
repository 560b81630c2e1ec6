/*
 * Forwards a click or a collision on this object to its ancestors as an OnChildCollisionEnter
 * message, choosing which by the condition field. Clicks use the same message name, so one
 * receiver method handles both.
 */
using UnityEngine;

public class SendMessageUpwardsConditional : MonoBehaviour
{
    public enum TriggerCondition { OnCollisionEnter, OnClick };
    public TriggerCondition condition;
    public bool sendCollisionAsArgument;
    public float velocityThreshold;
    public SendMessageOptions smOptions = SendMessageOptions.DontRequireReceiver;

    void OnMouseDown()
    {
        if (condition == TriggerCondition.OnClick)
        {
            SendMessageUpwards("OnChildCollisionEnter", smOptions);
        }
    }

    void OnCollisionEnter(Collision hit)
    {
        if (condition == TriggerCondition.OnCollisionEnter)
        {
            // A threshold of 0 forwards every hit. Otherwise only slower hits pass: with threshold
            // 5, a 3-unit impact is forwarded and a 6-unit one is dropped.
            if (velocityThreshold == 0 || velocityThreshold > hit.relativeVelocity.magnitude)
            {
                if (sendCollisionAsArgument)
                {
                    SendMessageUpwards("OnChildCollisionEnter", hit, smOptions);
                }
                else
                {
                    SendMessageUpwards("OnChildCollisionEnter", smOptions);
                }
            }
        }
    }
}
