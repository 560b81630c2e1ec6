/*
 * Requires a UIPlayTween on the same GameObject, which Unity adds when this component is added.
 */
using UnityEngine;

[RequireComponent(typeof(UIPlayTween))]
public class UIAnimateableLabel : MonoBehaviour {

    public void Animate()
    {

    }
}
