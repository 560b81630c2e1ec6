/*
 * Each frame eases this object's position toward the target's with SmoothDamp, reaching it in
 * roughly followDamping seconds. Turning follow off or clearing the target freezes the object in
 * place.
 */
using UnityEngine;

public class FollowTransform : MonoBehaviour {
    /// <summary>
    /// Carried between frames for SmoothDamp, and not reset when following pauses.
    /// </summary>
    private Vector3 m_refVelocity;
    private Transform m_cachedTransform;
    
    private bool m_follow = true; // should we reposition the GO or not?
    public bool follow {get{return m_follow;} set{m_follow = value;}}

    private Transform m_target; // the target we should follow
    public Transform target {get{return m_target;} set{m_target = value;}}

    public float followDamping = 1;

    void Awake() {
        m_cachedTransform = transform;
    }

    void Update() {
        if(m_follow && m_target != null) {
            Vector3 targetPosition = m_target.position;
            m_cachedTransform.position = Vector3.SmoothDamp(m_cachedTransform.position, targetPosition, ref m_refVelocity, followDamping);
        }
    }
}
