using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// Ein RequireComponent erzwingt beim Einfügen des MonoBehaviours die Mitgift einer PhysikObject Komponente.
[RequireComponent(typeof(PhysicsObject))]
public class Destructible : MonoBehaviour, IResettable
{
    /// <summary>
    /// Destroyed is raised once per death, and again only after Reset clears the dead flag; Damaged
    /// is raised on every call to Damage, even when the amount is below the threshold.
    /// </summary>
    public event EventHandler<DestructibleEventArgs> Destroyed;
    public event EventHandler<DestructibleEventArgs> Damaged;
       
    public bool hasFirstTouchImmunity = true;
    public bool calculateHealth       = true;
    public float currentHealth        = 10;
    public float sizeFactor           = 1;

    public PhysicsObject cachedPhysicsObject;
    public Texture particleImage;
    

    private float health_m          = 10;
    private float damageThreshold_m = 12;
    private bool firstTouchImmunityInitialValue_m;
    private bool isDead_m           = false;

    
    /// The Partikelsystem used in case of a Wood, Stone, Glass or Ice collision. Used to instantiate copies of the GameObject.
    public GameObject breakParticleSystemObject; 
    
    /// Referenz auf das Partikelsystem welches in diesem Script instantiiert wird 
    private ParticleSystem breakParticleSystem_m;

    /// Determines, for how long should the game ignore collisions after the destructible has ben hit
    public float ignoreCollisionsTime = 0.2f;

    /// Objects currently colliding with wheels, and objects whose collisions are ignored for a while.
    /// Prevents destructible from being damaged by collisions with the same object.
    private List<GameObject> collisions_m = new List<GameObject>();
    private readonly List<GameObject> ignoreCollisionGameObjects_m = new List<GameObject>();

    // Important since Specialcollisions get called per frame
    private float collisionTime_m = 0;
    
    private const float damageMultiplier      = 1;
    private const float terrainDamageMultiplier = 2;
    private const float collisionInterval = 0.05f;     //Time that must pass, until Special Collision damages
    private const float bikeDamageMultiplier = 0.5f;
    
    /// <summary>
    /// Health and threshold come from the material in Awake, so materialType must already be set on
    /// the PhysicsObject. For example, stone with sizeFactor 4 gets health sqrt(4)*20 = 40 and
    /// threshold 6*4^0.25 ≈ 8.49.
    /// </summary>
    void Awake()
    {
        cachedPhysicsObject = gameObject.GetComponent<PhysicsObject>() ?? 
            gameObject.AddComponent<PhysicsObject>();

        // The starting immunity is kept here so Reset can bring it back after the first contact
        // has used it up.
        firstTouchImmunityInitialValue_m = hasFirstTouchImmunity;

        if (calculateHealth)
        {
            health_m = Mathf.Sqrt(sizeFactor) * DestructibleMaterialInfo.HEALTH(cachedPhysicsObject.materialType);
            currentHealth = health_m;
        }
        else
        {
            // With calculateHealth off, the currentHealth set in the inspector becomes the health
            // that Reset restores.
            health_m = currentHealth;
        }

        damageThreshold_m = DestructibleMaterialInfo.THRESHOLD(cachedPhysicsObject.materialType) * Mathf.Pow(sizeFactor, 0.25f);
    }

	// Use this for initialization
	void Start () 
	{
        InitializeParticleSystem();

        // The list is replaced before Reset so that Reset clears a fresh, empty list.
        collisions_m = new List<GameObject>();
        Reset();
	}
    
    //Initializing the Particle System for destructible according to size and mass
    private void InitializeParticleSystem()
    {
        // Texture fallback: the given image first, then the renderer's main texture, then the
        // sprite's texture.
        if (particleImage == null)
        {
            particleImage = gameObject.renderer.material.mainTexture;
        }

        if (particleImage == null)
        {
            particleImage = gameObject.GetComponent<SpriteRenderer>().sprite.texture;
        }

        if (breakParticleSystemObject == null)
        {
            // An instance of the loaded prefab, so each destructible owns its own particle object
            // and the asset itself is left untouched.
            breakParticleSystemObject = (GameObject)Instantiate(Resources.Load("breakParticleSystem"));
        }
        else
        {
            // A copy is made so each destructible owns its own particle object, which is then
            // parented to it.
            breakParticleSystemObject = (GameObject)Instantiate(breakParticleSystemObject);
        }
        
        // parent to this object and set initial position
        breakParticleSystemObject.transform.parent = cachedPhysicsObject.cachedTransform;
        breakParticleSystemObject.transform.position = cachedPhysicsObject.cachedTransform.position ;

        // Store the reference of the particle system separate. Bacause breakParticleSystemObject changes if it gets destroyed.
        breakParticleSystem_m = breakParticleSystemObject.particleSystem;

        // Tweak some properties of the particle system
        breakParticleSystem_m.randomSeed = 1;
        breakParticleSystem_m.transform.parent = breakParticleSystemObject.transform;

        // Lineare Skalierung zur Objekgröße
        breakParticleSystem_m.startSize = sizeFactor;

        // damping-Abhängigkeit zur Masse.
        float velocityDamping = gameObject.rigidbody.mass / 10;

        // Bounds
        if (velocityDamping > 10)
        {
            velocityDamping = 10;
        }
        else if (velocityDamping < 0)
        {
            velocityDamping = 0;
        }

        breakParticleSystem_m.startSpeed = 35-velocityDamping;

        breakParticleSystem_m.startLifetime = 2 + velocityDamping / 10;
        Material mat = new Material(Shader.Find("Unlit/Transparent"));
        mat.mainTexture = particleImage;
        breakParticleSystem_m.renderer.material = mat;
        breakParticleSystem_m.gravityModifier = 0.8f + breakParticleSystem_m.startSpeed/50;
    }
    
    /// <summary>
    /// Mehrere Objekte von dem Objekt eines Kollisionspartners können Schaden zufügen.
    /// </summary>
    /// <param name="hit">Parameter enthält die Daten der Kollision.</param>
    public void OnCollisionEnter(Collision hit)
    {
        GameObject hitGameObject = hit.gameObject;

        // don´t collide with the same object more than once
        // within ignoreCollisionsTime
        if (ignoreCollisionGameObjects_m.Contains(hitGameObject))
        {
            return;
        }

        // The other object is ignored for ignoreCollisionsTime, so several contacts from one
        // impact count only once.
        ignoreCollisionGameObjects_m.Add(hitGameObject);
        StartCoroutine("RemoveGameObjectFromIgnoredCollisions", hitGameObject);

        Rigidbody hitRigidbody = hit.rigidbody;
        Transform hitTransform = hit.transform;
        
        float damageAmount;

        //Summe der Kontaktpunkte
        Vector3 sumContact = Vector3.zero;
        foreach (ContactPoint contact in hit.contacts)
        {
            sumContact += contact.normal;
        }

        //Differenz zwischen 90° und Ist-Winkel normalisiert (0->1) (1 == stark, 0 = normaler TDE)
        float tdeForceMultiplier = (Mathf.Abs(Vector3.Angle(sumContact.normalized, hit.relativeVelocity.normalized) - 90) / 90);

        
        // Abfragung ob erster Kontakt immun ist (true - dann wird das Objekt nicht zerstört kein Masse gegen Masse weil es durch ein Fahrzeug oä. zerstört werden könnte, 
        // lässt man es zu dass Objekte an der Wand keinen Schaden nehmen....
        if (!isDead_m && !hasFirstTouchImmunity && tdeForceMultiplier > 0)
        {
            // Prevent self-damaging
            if (hitTransform.IsChildOf(cachedPhysicsObject.cachedTransform))
            {
                return;
            }

            // Check if other is a Wheel and take damage based on it's state
            if (CollisionHelper.IsSpecialCollision(hit))
            {
                // Special collisions (for example slides) take a lot of damage
                damageAmount = hit.relativeVelocity.magnitude * damageMultiplier * tdeForceMultiplier;
            }
            else if (CollisionHelper.IsWheelCollision(hit))
            {
                // Normal wheel collisions deal medium damage
                damageAmount = hit.relativeVelocity.magnitude * damageMultiplier * bikeDamageMultiplier * tdeForceMultiplier;
            }
            else if (hitRigidbody)
            {
                // Norm vec
                Vector3 collisionRotationVector = cachedPhysicsObject.cachedTransform.position - hitTransform.position;
                collisionRotationVector = Vector3.Normalize(collisionRotationVector);

                // Damage Other rigidbody
                damageAmount = Mathf.Abs(collisionRotationVector.x * hitRigidbody.velocity.x +
                                         collisionRotationVector.y * hitRigidbody.velocity.y +
                                         collisionRotationVector.z * hitRigidbody.velocity.z) * (hitRigidbody.mass / sizeFactor);

                // Sometimes you hit other moveable objects with big rotation and see no damage,
                // because you yourself are not moving. This check prevents this.
                // You can see this by running towards 100 containers, the last ones don't get destroyed
                damageAmount += Mathf.Abs(collisionRotationVector.x * cachedPhysicsObject.cachedRigidbody.velocity.x +
                                          collisionRotationVector.y * cachedPhysicsObject.cachedRigidbody.velocity.y +
                                          collisionRotationVector.z * cachedPhysicsObject.cachedRigidbody.velocity.z) / sizeFactor; 
                
                //Schadenswert an Winkel zwischen Auftrefwinkel normale zu relvelocity anpassen (45° geben 50% Wert)
                //Umso senkrechter der Auftreffwinkel desto höher der Schaden

                // This is the default damage case
                float alternativeDamageAmount = hit.relativeVelocity.magnitude * damageMultiplier / sizeFactor;

                // This prevents the object from being damaged more than by its actual movement speed.
                if (alternativeDamageAmount > damageAmount)
                {
                    damageAmount = alternativeDamageAmount; 
                }

                damageAmount *= tdeForceMultiplier;
            }
            else
            {
                // Unstoppable object which deals default damage
                damageAmount = (hit.relativeVelocity.magnitude * damageMultiplier / sizeFactor) * tdeForceMultiplier * terrainDamageMultiplier;
            }

            Damage(damageAmount);
            
        }
        else
        {
            hasFirstTouchImmunity = false;
        }
    }
    
    // Take Damage while colliding with special objects over multiple frames
    public void OnCollisionStay(Collision hit)
	{
		if(!collisions_m.Contains(hit.gameObject) && CollisionHelper.IsWheelCollision(hit))
			collisions_m.Add(hit.gameObject);
		
		// Damage over time only starts once at least two wheel objects are touching at the same
		// time.
		if(collisions_m.Count < 2)
			return;
		
		if(CollisionHelper.IsSpecialCollision(hit))
		{
			collisionTime_m += Time.deltaTime;
			
			// Damage every x seconds
			// In other case, we don't want any damage because we just scratched the container..
			if(collisionTime_m > collisionInterval || hit.relativeVelocity.magnitude > damageThreshold_m)
			{
				Damage(currentHealth * collisionTime_m * damageMultiplier * 10);
				collisionTime_m = 0;
			}
		}
	}
	
	// Remove from list of collisions
	public void OnCollisionExit(Collision hit)
	{
		collisions_m.Remove(hit.gameObject);
		
		if(CollisionHelper.IsSpecialCollision(hit))
			collisionTime_m = 0;
	}

    IEnumerator RemoveGameObjectFromIgnoredCollisions(GameObject go)
    {

        // Real time is used, so the ignore window runs even while Time.timeScale is paused or
        // slowed.
        float executeTime = Time.realtimeSinceStartup + ignoreCollisionsTime;

        while (Time.realtimeSinceStartup < executeTime)
        {
            yield return null;
        }

        // If the object was destroyed in the meantime, its entry is left in the list; only Reset
        // clears it.
        if (go != null)
        {
            ignoreCollisionGameObjects_m.Remove(go);
        }
    }

    public void Damage(float amount)
    {
		if (isDead_m)
			return;
		
        // Hits below the threshold do not reduce health, but they still raise Damaged and still
        // lead to the death check.
        if (amount >= damageThreshold_m)
        {
            currentHealth -= amount;
            // The hit sound plays only when the object survives; the break sound plays in Die.
            if (currentHealth > 0)
            {   
            	AudioManager.Instance.playDestructibleHit(this.cachedPhysicsObject.materialID);
            }
        }

        OnDamaged(new DestructibleEventArgs());
        

        if (currentHealth <= 0)
        { 
            Die(); // only die once 
        }
    }

    /// <summary>
    /// Die can also be called directly, and a direct call does not check isDead_m.
    /// </summary>
    public void Die()
    {
        isDead_m = true;
        breakParticleSystem_m.renderer.enabled = true;
        breakParticleSystem_m.Emit(12);
        AudioManager.Instance.playDestructibleDie(this.cachedPhysicsObject.materialID);
        // Turning off the PhysicsObject is undone by Reset.
        cachedPhysicsObject.enabled = false;
        OnDestroyed(new DestructibleEventArgs()); // notify derived classes of our immenent death and get ready for doing custom things at our death
    }

    public void Reset()
    {
		// Stopping the coroutines together with clearing the list drops all pending removals from
		// the ignore list.
		StopAllCoroutines();
		
		ignoreCollisionGameObjects_m.Clear();

        hasFirstTouchImmunity = firstTouchImmunityInitialValue_m;
        collisions_m.Clear();
        currentHealth = health_m;
        
        if(breakParticleSystem_m)
        	breakParticleSystem_m.renderer.enabled = false;
        
        isDead_m = false;
        cachedPhysicsObject.enabled = true;
    }
    
    protected virtual void OnDestroyed(DestructibleEventArgs e)
    {
        var handler = Destroyed;

        if (handler != null)
        {
            handler(this, e);
        }
    }


    protected virtual void OnDamaged(DestructibleEventArgs e)
    {
        var handler = Damaged;

        if (handler != null)
        {
            handler(this, e);
        }
    } // EO f OnDamaged
    
} // EO c Destructible

public class DestructibleEventArgs : EventArgs
{
    public DestructibleEventArgs() {}
} // EO c DestructibleEventArgs
