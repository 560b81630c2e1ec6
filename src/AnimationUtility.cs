/*
 * Plays or stops, on request, every active ParticleSystem on this GameObject and its children, and
 * keeps a flag exposed through playParSys that nothing here reads.
 */
using UnityEngine;

public class AnimationUtility : MonoBehaviour {
    #region private properties
    bool playParSysInChildren;
    #endregion

    #region public properties
    public bool playParSys {
        get { return playParSysInChildren; }
        set { playParSysInChildren = value; }
    }
    #endregion

    void Awake() {
        // Disabling in Awake stops Unity from calling Update on this component, but the public
        // methods still work when called directly.
        this.enabled = false;
    }
    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public void PlayParticleSystemsInChildren() {
        ParticleSystem[] childParSys = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem pSys in childParSys){
            pSys.Play();
        }
    }

    public void StopParticleSystemsInChildren() {
        ParticleSystem[] childParSys = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem pSys in childParSys){
            pSys.Stop();
        }
    }
}
