/*
 * Sits on a child of a wheel and calls LevelManager.WheelCrush after the wheel has spent longer
 * than crushTimeWindow pressed against a tagged crusher while touching at least two objects.
 */
using UnityEngine;

public class CrushDetection : MonoBehaviour {

    
    #region Privates
    private LevelManager    lvlMgr;
    private WheelScript     wheelScript;
    public float timer;
    public float crushTimeWindow = 0.1f;

    public static string[]  crushingObjectsTags = { "MovingPlatform", "Slidedoor" };
    #endregion

	// Use this for initialization
	void Start () {
        lvlMgr = GameObject.FindWithTag("LevelManager").GetComponent<LevelManager>();
        // The parent object must carry a WheelScript, and a LevelManager-tagged object must exist,
        // or these lookups throw.
        wheelScript = transform.parent.GetComponent<WheelScript>();
	}
	
	
   void OnTriggerStay(Collider other)
   {
	  // Needs a solid collider, a living player and more than one object touching the wheel, since
	  // a crush takes two surfaces.
	  if(!other.isTrigger && !lvlMgr.playerDead && wheelScript.collidingObjects.Count > 1){
			       
		// Crush testing
		bool isCrushedByWall = false;
		foreach(GameObject collidingGO in wheelScript.collidingObjects){
			foreach(string tag in crushingObjectsTags){
				if(collidingGO.tag == tag) {
					isCrushedByWall = true;
				}
			}
		}
		if(isCrushedByWall ) {
			
			// Time builds up across frames while the condition holds. At 60 fps, a 0.1 s window
			// takes about 7 frames, after which the timer restarts, so WheelCrush can fire again.
			// Leaving the trigger resets the timer.
			timer += Time.deltaTime;			
			if(timer > crushTimeWindow){
				timer = 0;
				print("CrushDetection:OnTriggerEnter(): wheel crushed by : " + other.name);
            	lvlMgr.WheelCrush();	
			}
		}
		
	   }
   }
   void OnTriggerExit()
   {
	   timer = 0;
   }
}
