/*
 * Sets up a level scene in Awake. It activates the level parent and adds a spline instance under
 * it, then hides the spawnpoint's renderers. Next it creates the current vehicle at the
 * spawnpoint, configured with its fitted upgrade stages, and turns it if the spawnpoint faces
 * left. Last, it creates the managers prefab, the optional background and the audio listener. The
 * spawnpoint must be found before the vehicle is created, because InstantiateVehicle reads its
 * position and rotation.
 */
using UnityEngine;

public class LevelInit : MonoBehaviour 
{
	/// <summary>
	/// Prefab holding the level's managers; a copy is spawned at the world origin and renamed in
	/// Awake.
	/// </summary>
	public Transform managersAndGeneral;
	public Transform cameraPrefab;
	public GameObject background;
	public GameObject levelParent;
	public GameObject rageSplinePrefab;

	/// <summary>
	/// Set by InstantiateVehicle; Awake reads it right after that call to turn and rename the
	/// vehicle.
	/// </summary>
	private Transform instantiatedVehicle;
	private Transform instantiatedCamera;
	private Transform instantiatedMG;

	public bool forceVehicleInstantiation;
	public int vehicleToInstantiate;
		
	public int forcedEngineStage;
	public int forcedBrakeStage;
	public int forcedAgilityStage;
	public int forcedGearStage;
	public int forcedSuspensionSpringStage;
	public int forcedSuspensionDampingStage;
	
	/// <summary>
	/// Found by name in Awake; vehicle and background placement both read its position.
	/// </summary>
	private Transform spawnpoint;
	private Spawnpoint spawnpointScript;
		
		#region Awake
		void Awake()
         {						
				levelParent.SetActive(true);
				// The spline copy is parented under levelParent, which is activated first.
				GameObject spline =  Instantiate(rageSplinePrefab) as GameObject;
				spline.SetActive(true);
				spline.SetParent(levelParent);
			
			//Find the spawnpoint and disable its renderers (they aren't needed in the actual level).
				spawnpoint = GameObject.Find("spawnpoint").transform;
				spawnpointScript = spawnpoint.GetComponent<Spawnpoint>();
				foreach (var rend in spawnpoint.GetComponentsInChildren<Renderer>())
					rend.enabled = false;
			
				
			//Vehicle Instantiation
			
				InstantiateVehicle(Singleton<GameStateManager>.Instance.currentVehicleIndex);
								
				//Facing to left at start?
				if(!spawnpointScript.facingRightAtStart)
					instantiatedVehicle.GetComponent<BikeControl>().TurnInstantly();
			
			//Setting the right name for the instantiated vehicle
				instantiatedVehicle.name = "Bike root";
			
			
			//Managers and other necessary behaviour
				instantiatedMG = Instantiate(managersAndGeneral, Vector3.zero, Quaternion.identity)  as Transform;
				instantiatedMG.name = "Managers&General";				
			
			//Instantiate level background if we have a prefab assigned
				if(background != null)
					Instantiate(background, spawnpoint.position, Quaternion.identity);
				else
					Debug.Log("Background prefab null, no background instantiated");
						
			//Audio listener
				Singleton<AudioManager>.Instance.SetAudioListener(Camera.main.gameObject);
		}
		#endregion
		
		
		/// <summary>
		/// Convenience overload that passes the current vehicle's fitted parts; note that
		/// fitChassis becomes chassisStage, which selects the agility value.
		/// </summary>
		void InstantiateVehicle(int vehicleIndex) {
			 InstantiateVehicle(vehicleIndex, Singleton<GameStateManager>.Instance.currentVehicle.fitEngine,
                                Singleton<GameStateManager>.Instance.currentVehicle.fitBrake,
                                Singleton<GameStateManager>.Instance.currentVehicle.fitGear,
                                Singleton<GameStateManager>.Instance.currentVehicle.fitSpring,
                                Singleton<GameStateManager>.Instance.currentVehicle.fitDamper,
                                Singleton<GameStateManager>.Instance.currentVehicle.fitChassis);
		}
		
		void InstantiateVehicle(int vehicleIndex, int engineStage, int brakeStage, int gearStage, int springStage, int damperStage, int chassisStage) {
			// Each stage below is an index into a UpgradePartData table, so a stage outside a
			// table's length throws IndexOutOfRangeException.
			instantiatedVehicle = Instantiate(Singleton<GameStateManager>.Instance.VEHICLEPREFABS[vehicleIndex], spawnpoint.position, spawnpoint.rotation)  as Transform;
			
			// A null result returns before any BikeControl setting is applied.
			if(instantiatedVehicle == null)
				return;

			var bikecontrol = instantiatedVehicle.GetComponent<BikeControl>();
			
			bikecontrol.SetAccelerationTorque(UpgradePartData.ENGINESTAGE[engineStage]);
			bikecontrol.SetBrakingTorque(UpgradePartData.BRAKESTAGE[brakeStage]);
			// The chassis stage drives body rotate torque through the agility table: for example,
			// chassisStage 1 reads AGILITYSTAGE[1].
			bikecontrol.SetBodyRotateTorque(UpgradePartData.AGILITYSTAGE[chassisStage]);
			bikecontrol.SetWheelMaxAngularVelocity(UpgradePartData.GEARSTAGE[gearStage]);
			bikecontrol.SetSuspension(UpgradePartData.SUSPENSIONSPRINGSTAGE[springStage], UpgradePartData.SUSPENSIONDAMPINGSTAGE[damperStage]);
			bikecontrol.SetMaterial(Singleton<GameStateManager>.Instance.GetVehicleMaterial());
		}
}
