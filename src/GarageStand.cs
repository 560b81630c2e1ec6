using UnityEngine;
using MelledorUtilities;

/// <summary>
/// Class that handles vehicle rotation in garage floating island.
/// </summary>
public class GarageStand : MonoBehaviour {

    public Camera cam;
    private Vehicle currentVehicle;
    private BikeControl currentVehicleBikeControl;
    private Transform currentVehicleTransform;
    private Vector3 prevMousePos;
    private bool rotationActive;
    public Transform standTransform;
    public int standVehicleIndex;
    // array of instantiated prefabs, one for each vehicle prefab.
    public Transform[] standVehicles; 
    public ParticleSystem vehicleChangeSmoke;
    public Vector3[] vehiclePositions; // positions that we need to set to the vehicles. All vehicles are not equal, so some have to be moved closer to the middle, and some rotated.
    private readonly float rotateStopThreshold = 2;
    private readonly float slowRotate = 5f;
    public float degInSecConstRotate = 10f;
    private float degInSecCurrentRotate = 10f;
    public bool functionEnabled = true;
    private int rotateState = 1; // 1 rotate right, 2 stopped, 3 rotate left
    public float rotationMultiplier = 0.3f;
    public float sensitivity = 0.2f; // The higher the number, the bigger the movement needs to be to start rotating. For example until the sensitivity is reached the rotation wont start.

    private void Awake()
    {
        // Starts on the vehicle the game state last selected; Start later shows this index without
        // smoke.
        standVehicleIndex = GameStateManager.Instance.currentVehicleIndex;
    }

    private void Start() {
        // Instantiate the bikes and disable them.
        Transform[] bikePrefabs = GameStateManager.Instance.VEHICLEPREFABS;
        // One instance per prefab, so standVehicles and vehiclePositions are indexed by the same
        // vehicle index and vehiclePositions needs at least as many entries as there are prefabs.
        standVehicles = new Transform[bikePrefabs.Length];
        for (int i = 0; i < standVehicles.Length; i++) {
            standVehicles[i] = (Instantiate(bikePrefabs[i].gameObject) as GameObject).transform;
            standVehicles[i].parent = this.transform;
            standVehicles[i].gameObject.SetActive(false);
            // Marks each stand copy as a garage dummy so its BikeControl can tell it apart from a
            // racing bike.
            standVehicles[i].GetComponent<BikeControl>().garageDummy = true;
            standVehicles[i].localPosition = vehiclePositions[i];
        }

        if (cam == null)
        {
            cam = Camera.main;
        }
        prevMousePos = Vector3.zero;
        degInSecCurrentRotate = degInSecConstRotate;

        // rotateState only has meaning as 1, 2 or 3; any other value falls back to rotating right.
        if (rotateState < 1 || rotateState > 3)
        {
            rotateState = 1;
        }

        ShowVehicle(standVehicleIndex, false);
    }

    private void Update()
    {
        if (functionEnabled)
        {
            if (Input.GetMouseButton(0))
            {
                Ray ray = cam.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                // Only allow the player to rotate if the ray hits the stand.
                if (!rotationActive && Physics.Raycast(ray, out hit, 200) && hit.transform.gameObject == standTransform.gameObject)
                {
                    rotationActive = true;
                }

                if (rotationActive)
                {
                    // Vector3.zero marks "no previous sample", so the first frame of a drag only
                    // records the position and does not rotate.
                    if (prevMousePos != Vector3.zero)
                    {
                        float delta_x = (prevMousePos.x - Input.mousePosition.x) * rotationMultiplier;
                        // Speed in degrees per second, e.g. a 20 px move times 0.3 is 6 degrees;
                        // at 60 fps that gives 360 deg/s.
                        degInSecCurrentRotate = Mathf.Abs(delta_x) / Time.deltaTime;

                        // Stop the idle rotation if the mouse move was small
                        if (degInSecCurrentRotate < rotateStopThreshold)
                        {
                            rotateState = 2; // Clicked slow
                        }
                        else if (delta_x < 0)
                        {
                            rotateState = 3; // Clicked fast left
                        }
                        else
                        {
                            rotateState = 1; // Clicked fast right
                        }

                        // Only rotate bike if beyond sensitity level. Also if sensitity is 0, only rotate if mouse moved
                        if (degInSecCurrentRotate > sensitivity)
                        {
                            // The rotation's y here is a quaternion component, not an angle, so it
                            // only adds a small extra term to the drag delta.
                            standTransform.Rotate(0, standTransform.rotation.y + delta_x, 0, Space.Self);
                        }
                    }
                    prevMousePos = Input.mousePosition;
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                rotationActive = false;
                prevMousePos = Vector3.zero;
            }

            // After release the speed eases from the drag speed back to the constant idle speed;
            // state 2 matches no case and stays still.
            if (!rotationActive)
            {
                degInSecCurrentRotate = iTween.FloatUpdate(degInSecCurrentRotate, degInSecConstRotate, slowRotate);
                switch (rotateState)
                {
                    case 1: // playback to right normal speed
                        standTransform.Rotate(0, (Time.deltaTime * degInSecCurrentRotate), 0, Space.Self);
                        break;
                    case 3: // playback to left fast speed
                        standTransform.Rotate(0, -(Time.deltaTime * degInSecCurrentRotate), 0, Space.Self);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Shows the vehicle on the rotation stand by its index.
    /// </summary>
    /// <param name="i">Vehicle index.</param>
    public void ShowVehicle(int i, bool showSmoke = true)
    {
        // Negative indices are not rejected by this check.
        if (standVehicles != null && i < standVehicles.Length)
        {
            standVehicleIndex = i;
            if (showSmoke)
            {
                vehicleChangeSmoke.Play();
            }
            if (currentVehicleTransform)
            {
                // Only one stand vehicle is active at a time; the previous one is hidden before
                // the new one is shown.
                currentVehicleTransform.gameObject.SetActive(false);
            }
            currentVehicleTransform = standVehicles[i];
            currentVehicleTransform.localPosition = vehiclePositions[i];
            currentVehicleTransform.gameObject.SetActive(true);
            currentVehicleBikeControl = currentVehicleTransform.GetComponent<BikeControl>();

            currentVehicle = GameStateManager.Instance.vehicles[i];
            // Vehicles the player does not own are always shown gray, whatever colour they have
            // stored.
            if (!GameStateManager.Instance.IsOwnedVehicle(i))
            {
                setDisabledColor();
            }
            else
            {
                SetVehicleColor(currentVehicle.color);
            }
        }
        else
        {
            Debug.Log("Error changing vehicle");
        }
    }

    /// <summary>
    /// Changes the vehicle layers recursively to newLayer.
    /// </summary>
    /// <param name="newLayer">To new layer.</param>
    public void ChangeVehicleLayers(string newLayer)
    {
        foreach (Transform trans in standVehicles)
        {
            trans.gameObject.SetLayerRecursively(LayerMask.NameToLayer(newLayer));
        }
    }

    /// <summary>
    /// Sets to all vehicles, castShadows and receiveShadows booleans to true/false
    /// </summary>
    /// <param name="enabled">State.</param>
    public void SetCastAndReceiveShadowsOn(bool enabled)
    {
        foreach (Transform trans in standVehicles)
        {
            trans.gameObject.SetReceiveAndCastShadowsRecursively(enabled);
        }
    }

    /// <summary>
    /// Changes the particle system's layer.
    /// </summary>
    /// <param name="newLayer">To new layer.</param>
    public void ChangeParticleSystemLayer(string newLayer)
    {
        vehicleChangeSmoke.gameObject.layer = LayerMask.NameToLayer(newLayer);
    }

    /// <summary>
    /// Shows the next vehicle.
    /// </summary>
    public void ShowNextVehicle()
    {
        ShowVehicle(getNextVehicleIndex());
    }

    /// <summary>
    /// Shows the previous vehicle.
    /// </summary>
    public void ShowPreviousVehicle()
    {
        ShowVehicle(getPreviousVehicleIndex());
    }

    /// <summary>
    /// Sets the one vehicle's color.
    /// </summary>
    /// <param name="color">Paint color.</param>
    public void SetVehicleColor(PaintColor color)
    {
        if (isOwnedBikeSelected())
        {
            // The PaintColor value is used directly as an index into bikePaintMaterials, so the
            // enum order has to match the material array.
            currentVehicleBikeControl.SetMaterial(GameStateManager.Instance.bikePaintMaterials[((int)color)]);
            // Does nothing for vehicles the player does not own, so they stay gray.
            currentVehicle.color = color;
        }
    }

    /// <summary>
    /// Set to the one vehicle default color
    /// </summary>
    public void setDefaultColor()
    {
        if (isOwnedBikeSelected())
        {
            currentVehicle.color = currentVehicle.defaultColor;
            // Reads the colour through standVehicleIndex, which points to the same vehicle as
            // currentVehicle after ShowVehicle.
            currentVehicleBikeControl.SetMaterial(GameStateManager.Instance.bikePaintMaterials[((int)GameStateManager.Instance.vehicles[standVehicleIndex].color)]);
        }
    }

    /// <summary>
    /// Set gray color to the vehicle that player does not own.
    /// </summary>
    public void setDisabledColor()
    {
        // Material slot 8 is paired with PaintColor.Gray and stored on the vehicle.
        currentVehicleBikeControl.SetMaterial(GameStateManager.Instance.bikePaintMaterials[(int)PaintColor.Gray]);
        currentVehicle.color = PaintColor.Gray;
    }

    public bool isOwnedBikeSelected()
    {
        return currentVehicle.owned;
    }

    private int getPreviousVehicleIndex()
    {
        // Index 0 wraps around to the last vehicle, and the last one wraps around to 0 in
        // getNextVehicleIndex.
        if (standVehicleIndex == 0)
            return GameStateManager.Instance.vehicleCount - 1;

        return standVehicleIndex - 1;
    }

    private int getNextVehicleIndex()
    {
        if (standVehicleIndex < GameStateManager.Instance.vehicleCount - 1)
            return standVehicleIndex + 1;

        return 0;
    }
}
