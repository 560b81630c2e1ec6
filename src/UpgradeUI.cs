/*
 * Runs the garage upgrade screen. It shows a scrolling selector of part categories plus booster
 * and golden-apple entries, and several child windows for vehicle info, part stages, buying a
 * vehicle and buying apples or boosters. Clicking an entry springs the selector panel toward it.
 * When the spring stops, OnSelectorCenteringFinished takes the entry nearest the panel centre and
 * either sets the current part and stage and opens the stage or vehicle-buy window, or opens the
 * booster or apple window. The current vehicle id, part and stage are shared by every handler and
 * passed to the windows and GameStateManager on each refresh. Purchases go through
 * BuyConfirmationDialog callbacks and end with a pooled pop-up notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UpgradeUI : MonoBehaviour
{
    public BuyConfirmationDialog buyVehicleDialog;
    public BuyConfirmationDialog buyPartDialog;

    #region fields
    public GameObject uiRootGo;
    public UICenterOnChild upgradeCentering;

    /// <summary>
    /// The six part selectors are compared by reference with the centred entry to decide which
    /// UPGRADEPART is selected.
    /// </summary>
    public Transform selectEngineTransform;
    public Transform selectBrakesTransform;
    public Transform selectGearsTransform;
    public Transform selectChassisTransform;
    public Transform selectSpringTransform;
    public Transform selectDamperTransform;

    public Transform selectBoostersTransform;
    public Transform selectGoldenApplesTransform;

    public UIScrollView selectUpgradePartPanel;
    public SpringPanel.OnFinished centeringFinishedDelegate;

    /// <summary>
    /// Its children are the candidate entries that getSelectedTransform measures against the panel
    /// centre.
    /// </summary>
    public UILoopingGrid loopingGrid;

    public UIAtlas upgradeAtlas;
    public UIAtlas uiAtlas;

    public UIPanel centerAnchoredPanel;

    public VehicleInfoWindow vehicleInfoWindow;
    public UpgradePartWindow upgradePartWindow;
    public BuyApplesWindow buyApplesWindow;
    public BuyVehicleWindow buyVehicleWindow;
    public BoostersWindow boosters;
    /// <summary>
    /// Used both as the UICenterOnChild spring strength in Awake and as the strength of every
    /// SpringPanel started by centerUpgradeGrid.
    /// </summary>
    public float selectorCenteringSpringForce = 16f;

    public UIButton upgradeUIExitButton;
    public UIButton levelselectButton;

    public GarageInit garageInit;
    #endregion

    #region notificationFields
    /// <summary>
    /// Template notification. Start makes it the first pool entry, and its position and parent are
    /// copied onto every clone.
    /// </summary>
    public GameObject notification;
    private List<GameObject> notificationPool;
    private Vector3 notificationInitialPosition;
    private Transform notificationInitialParent;
    public readonly string upgradePartFitMessage = "fit!";
    public readonly string upgradePartBoughtMessage = "bought & fit!";
    private readonly string vehicleBoughtMessage = "bought!";
    public readonly string insufficientFundsMessage = "Not enough apples!";
    public Color DEFAULTNOTIFICATIONCOLOR = Color.white;
    public Color purchaseNotificationColor = Color.green;
    public Color insufficientFuncdsNotificationColor = Color.red;
    #endregion

    /// <summary>
    /// Camera disabled by Show and re-enabled by Hide.
    /// </summary>
    private Camera previousCam;

    private int lastVehicleIndex;

    //Current state fields\\
    private string mCurrentVehicle = string.Empty;
    private UPGRADEPART mCurrentPart = UPGRADEPART.ENGINE;
    /// <summary>
    /// Stays at -1 until setCurrentStageToMax first assigns a stage.
    /// </summary>
    private int mCurrentStage = -1;

    /// <summary>
    /// Vehicle id as GameStateManager knows it. Only this class changes it: Show reads it from the
    /// garage stand, and the arrow handlers step it.
    /// </summary>
    public string currentVehicle
    {
        get
        {
            return mCurrentVehicle;
        }
        private set
        {
            if (mCurrentVehicle != value)
            {
                mCurrentVehicle = value;
            }
        }
    }

    public UPGRADEPART currentPart
    {
        get
        {
            return mCurrentPart;
        }
        private set
        {
            if (mCurrentPart != value)
            {
                mCurrentPart = value;
            }
        }
    }

    public int currentStage
    {
        get
        {
            return mCurrentStage;
        }
        private set
        {
            if (mCurrentStage != value)
            {
                mCurrentStage = value;
            }
        }
    }
    //Current state fields\\

    public GarageGUI garageUI;

    public GarageStand garageStand;

    #region UpgradeUILife
    /// <summary>
    /// Links the centring finish callback and the child windows' buttons to this object's handlers.
    /// EventDelegate finds each handler by its method name, so renaming a handler breaks its
    /// button.
    /// </summary>
    private void Awake()
    {
        // This one delegate instance is also attached to every SpringPanel that centerUpgradeGrid
        // starts, so both ways of centring end in OnSelectorCenteringFinished.
        centeringFinishedDelegate = new SpringPanel.OnFinished(OnSelectorCenteringFinished);
        upgradeCentering.onFinished = centeringFinishedDelegate;
        upgradeCentering.springStrength = selectorCenteringSpringForce;

        upgradePartWindow.OnBuyStageButtonClickedDelegate = new EventDelegate(this, "OnBuyUpgradePartClicked");
        upgradePartWindow.OnFitStageClickedDelegate = new EventDelegate(this, "OnFitUpgradePartClicked");
        upgradePartWindow.OnNextStageClickedDelegate = new EventDelegate(this, "OnNextStageClicked");
        upgradePartWindow.OnPreviousStageClickedDelegate = new EventDelegate(this, "OnPreviousStageClicked");

        vehicleInfoWindow.onVehicleChangedLeft = new EventDelegate(this, "OnVehicleInfoWindowLeftArrowClicked");
        vehicleInfoWindow.onVehicleChangedRight = new EventDelegate(this, "OnVehicleInfoWindowRightArrowClicked");
        vehicleInfoWindow.onEngineClicked = new EventDelegate(this, "OnEngineClicked");
        vehicleInfoWindow.onBrakesClicked = new EventDelegate(this, "OnBrakesClicked");
        vehicleInfoWindow.onGearsClicked = new EventDelegate(this, "OnGearsClicked");
        vehicleInfoWindow.onChassisClicked = new EventDelegate(this, "OnChassisClicked");
        vehicleInfoWindow.onSpringClicked = new EventDelegate(this, "OnSpringClicked");
        vehicleInfoWindow.onDamperClicked = new EventDelegate(this, "OnDamperClicked");
        buyVehicleWindow.buyButtonClickedDelegate = new EventDelegate(this, "OnBuyVehicleButtonClicked");

        // If no button was assigned, it is looked up by child name. A missing child makes
        // GetComponent run on null, which throws. The catch leaves the field null, and each later
        // use checks for null.
        try
        {
            if (upgradeUIExitButton == null)
            {
                upgradeUIExitButton = transform.FindChild("ExitButton (X)").GetComponent<UIButton>();
            }
        }
        catch (NullReferenceException)
        {
        }

        try
        {
            if (levelselectButton == null)
            {
                levelselectButton = GameObject.Find("LevelSelectButton").GetComponent<UIButton>();
            }
        }
        catch (NullReferenceException)
        {
        }

        // Same fallback for the object that holds the tutorial colliders, which
        // OnVehicleBuyConfirmation re-enables.
        try
        {
            if (garageInit == null)
            {
                garageInit = GameObject.Find("Init").GetComponent<GarageInit>();
            }
        }
        catch (NullReferenceException)
        {
        }
    }

    /// <summary>
    /// The event is copied to a local before the null check, so it cannot become null between the
    /// check and the call.
    /// </summary>
    protected virtual void OnUpgradeUIOpened(UpgradeUIEventArgs e)
    {
        EventHandler<UpgradeUIEventArgs> handler = UpgradeUIOpened;
        if (handler != null)
            handler(this, e);
    }

    protected virtual void OnUpgradeUIClosed(UpgradeUIEventArgs e)
    {
        EventHandler<UpgradeUIEventArgs> handler = UpgradeUIClosed;
        if (handler != null)
            handler(this, e);
    }

    public event EventHandler<UpgradeUIEventArgs> UpgradeUIOpened;
    public event EventHandler<UpgradeUIEventArgs> UpgradeUIClosed;

    private void Start()
    {
        // Start runs after Awake. It records where the template sits so that clones made in
        // notifyPlayer appear in the same place.
        notificationInitialPosition = notification.gameObject.transform.localPosition;
        notificationInitialParent = notification.transform.parent;
        notificationPool = new List<GameObject>();
        notificationPool.Add(notification);
        vehicleInfoWindow.showFitPartIndicators(true);
        vehicleInfoWindow.showChangeVehicleButtons(true);
    }
    #endregion

    #region onClickHandlers
    /// <summary>
    /// The category handlers only play a sound and start centring. The current part changes later,
    /// when centring finishes.
    /// </summary>
    public void OnEngineClicked()
    {       
        Singleton<AudioManager>.Instance.playButtonClickEnabled();
        centerUpgradeGrid(selectEngineTransform);
    }

    public void OnBrakesClicked()
    {       
        Singleton<AudioManager>.Instance.playButtonClickEnabled();
        centerUpgradeGrid(selectBrakesTransform);
    }

    public void OnGearsClicked()
    {
        Singleton<AudioManager>.Instance.playButtonClickEnabled();
        centerUpgradeGrid(selectGearsTransform);
    }

    public void OnChassisClicked()
    {
        Singleton<AudioManager>.Instance.playButtonClickEnabled();
        centerUpgradeGrid(selectChassisTransform);
    }

    public void OnSpringClicked()
    {
        Singleton<AudioManager>.Instance.playButtonClickEnabled();
        centerUpgradeGrid(selectSpringTransform);
    }

    public void OnDamperClicked()
    {
        Singleton<AudioManager>.Instance.playButtonClickEnabled();
        centerUpgradeGrid(selectDamperTransform);
    }
    
    /// <summary>
    /// The booster and golden-apple entries use the apple sound instead of the button click.
    /// </summary>
    public void OnApplesClicked()
    {
        Singleton<AudioManager>.Instance.playApple();
        centerUpgradeGrid(selectBoostersTransform);
    }

    public void OnGoldenApplesClicked()
    {
        Singleton<AudioManager>.Instance.playApple();
        centerUpgradeGrid(selectGoldenApplesTransform);
    }

    public void OnExitButtonClicked()
    {
		Debug.Log("Exit button clicked");
        Singleton<AudioManager>.Instance.playButtonClickDisabled();
        // Hide does nothing if the UI is already hidden.
        Hide();
    }

    #endregion

    #region upgradeUICore

    /// <summary>
    /// Handles moving the centered upgrade part's grid to the new transform. 
    /// </summary>
    /// <param name="t">The transform to which the grid has to be centered</param>
    private void centerUpgradeGrid(Transform t)
    {

        // The target transform's world position is converted into the panel's local space. Only
        // its x is kept, and the whole vector is negated as the spring target. For example, a
        // selector at local x 300 gives the panel a target x of -300. A null transform only logs.
        if (t != null)
        {
            Vector3 selectorLocalPosition = selectUpgradePartPanel.transform.worldToLocalMatrix.MultiplyPoint3x4(t.position);
            Vector3 centeringWorldPosition = new Vector3(selectorLocalPosition.x, selectUpgradePartPanel.transform.position.y, 0);
            SpringPanel.Begin(selectUpgradePartPanel.gameObject, -centeringWorldPosition, selectorCenteringSpringForce).onFinished = centeringFinishedDelegate;
        }
        else
        {
            Debug.Log("Cannot center to given transform because of null value");
        }
    }
    /// <summary>
    /// Finished delegate method for <see cref="centerUpgradeGrid"/>.
    /// </summary>
    public void OnSelectorCenteringFinished()
    {
        // getSelectedTransform also zeroes the panel's momentum, so the choice made here is final.
        Transform selectedTransform = getSelectedTransform();
        if (selectedTransform == null)
        {
            Debug.Log("Selected transform was null");
            return;
        }
        // A part category hides the booster and apple windows and maps the centred transform to
        // its part. isUpgradePartSelected has already ensured that one of the six matches.
        if (isUpgradePartSelected())
        {
            boosters.Show(false);
            showBuyApplesWindow(false, ConsumableItemType.Goldenapple);

            if (selectedTransform == selectEngineTransform)
            {
                currentPart = UPGRADEPART.ENGINE;
            }
            else if (selectedTransform == selectBrakesTransform)
            {
                currentPart = UPGRADEPART.BRAKES;
            }
            else if (selectedTransform == selectGearsTransform)
            {
                currentPart = UPGRADEPART.GEARS;
            }
            else if (selectedTransform == selectChassisTransform)
            {
                currentPart = UPGRADEPART.CHASSIS;
            }
            else if (selectedTransform == selectSpringTransform)
            {
                currentPart = UPGRADEPART.SPRING;
            }
            else if (selectedTransform == selectDamperTransform)
            {
                currentPart = UPGRADEPART.DAMPER;
            }

            vehicleInfoWindow.show(true);
            vehicleInfoWindow.showSelectedUpgradePartIndicatorOn(getSelectedUpgradePart());

            // The stage is set before the window is chosen, so the stage window opens on the next
            // buyable stage (or on the fitted stage if the part is maxed).
            setCurrentStageToMax();

            showUpgradeOrVehicleBuyWindow();
        }
        else
        {
            // A non-part entry closes every vehicle-related window and dialog, then opens the
            // booster or apple window and closes the other. Any other entry opens neither.
            buyVehicleDialog.SetActive(false);
            upgradePartWindow.show(false);
            buyVehicleWindow.show(false);
            vehicleInfoWindow.show(false);
            if (selectedTransform == selectBoostersTransform)
            {
                showBuyApplesWindow(false, ConsumableItemType.Goldenapple);
                showBuyBoostersWindow(true);
            }
            else if (selectedTransform == selectGoldenApplesTransform)
            {
                showBuyBoostersWindow(false);
                showBuyApplesWindow(true, ConsumableItemType.Goldenapple);
            }
        }
    }

    private void showUpgradeOrVehicleBuyWindow()
    {
        // Moves the stand vehicle and its particles onto the "NGUI" layer. The booster and apple
        // windows move them back to "Default" while they are shown.
        garageStand.ChangeVehicleLayers("NGUI");
        garageStand.ChangeParticleSystemLayer("NGUI");
        // An owned vehicle gets the stage window for the current part. Otherwise the buy window
        // gets the prices and description, and the confirmation dialog is primed with
        // OnVehicleBuyConfirmation.
        if (GameStateManager.Instance.IsOwnedVehicle(currentVehicle))
        {
            upgradePartWindow.show(true);
            upgradePartWindow.UpdateInfo(currentVehicle, currentPart, currentStage);
            vehicleInfoWindow.showStageIndicatorOn(currentPart, currentStage);
            buyVehicleWindow.show(false);
            buyVehicleDialog.SetActive(false);
        }
        else
        {
            buyVehicleWindow.show(true);
            upgradePartWindow.show(false);
            Vehicle currentVehicleGameState = GameStateManager.Instance.GetVehicle(currentVehicle);
            buyVehicleWindow.priceTag.SetPrice(currentVehicleGameState.applePrice,currentVehicleGameState.goldenApplePrice);
            buyVehicleWindow.SetVehicleDescription(currentVehicleGameState.description);
            vehicleInfoWindow.hideStageIndicator();
            VehicleBuyConfirmationDialogInfoUpdate();
            buyVehicleDialog.SetActive(true);

        }
    }

    private void showBuyBoostersWindow(bool show)
    {
        // Showing the window puts the vehicle on "Default" and turns off the stand's
        // functionEnabled flag. Hiding reverses both.
        garageStand.ChangeVehicleLayers(show ? "Default" : "NGUI");
        garageStand.ChangeParticleSystemLayer(show ? "Default" : "NGUI");
        garageStand.functionEnabled = !show;
        boosters.Show(show);
    }

    private void showBuyApplesWindow(bool show, ConsumableItemType type=ConsumableItemType.Goldenapple)
    {
        garageStand.ChangeVehicleLayers(show ? "Default" : "NGUI");
        garageStand.ChangeParticleSystemLayer(show ? "Default" : "NGUI");
        garageStand.functionEnabled = !show;
        buyApplesWindow.show(show, type);
    }

    /// <summary>
    /// Gets the currently selected upgrade part
    /// </summary>
    /// <returns>Returns the <see cref="UPGRADEPART"/> that's currently selected or <see cref="UPGRADEPART.NULL"/> if no 
    /// upgrade part is currently selected.</returns>
    public UPGRADEPART getSelectedUpgradePart()
    {
        // Returns NULL when there is no nearest entry (an empty grid) or when the nearest entry is
        // the booster or golden-apple selector. Each call zeroes the panel momentum through
        // getSelectedTransform.
        Transform selectedTransform = getSelectedTransform();

        if (selectedTransform == null)
        {
            Debug.Log("Selected transform was null");
            return UPGRADEPART.NULL;
        }

        if (selectedTransform == selectEngineTransform)
        {
            return UPGRADEPART.ENGINE;
        }
        else if (selectedTransform == selectBrakesTransform)
        {
            return UPGRADEPART.BRAKES;
        }
        else if (selectedTransform == selectGearsTransform)
        {
            return UPGRADEPART.GEARS;
        }
        else if (selectedTransform == selectChassisTransform)
        {
            return UPGRADEPART.CHASSIS;
        }
        else if (selectedTransform == selectSpringTransform)
        {
            return UPGRADEPART.SPRING;
        }
        else if (selectedTransform == selectDamperTransform)
        {
            return UPGRADEPART.DAMPER;
        }
        else
        {
            return UPGRADEPART.NULL;
        }
    }

    /// <summary>
    /// Gets the respective transform based on the given <see cref="UPGRADEPART"/>.
    /// </summary>
    /// <param name="p">The part for which to get the transform</param>
    /// <returns>The transform for given part, <c>null</c> otherwise.</returns>
    public Transform getSelectorTransform(UPGRADEPART p)
    {
        // This is the reverse of getSelectedUpgradePart. UPGRADEPART.NULL and any value not listed
        // give null.
        switch (p)
        {
            case UPGRADEPART.BRAKES:
                return selectBrakesTransform;
            case UPGRADEPART.CHASSIS:
                return selectChassisTransform;
            case UPGRADEPART.DAMPER:
                return selectDamperTransform;
            case UPGRADEPART.ENGINE:
                return selectEngineTransform;
            case UPGRADEPART.GEARS:
                return selectGearsTransform;
            case UPGRADEPART.SPRING:
                return selectSpringTransform;
        }
        return null;
    }

    /// <summary>
    /// Returns whether one of the upgrade part categories is currently
    /// selected
    /// </summary>
    public bool isUpgradePartSelected()
    {
        return getSelectedUpgradePart() != UPGRADEPART.NULL;
    }

    /// <summary>
    /// Gets the transform that is currently selected
    /// </summary>
    Transform getSelectedTransform()
    {
        // Corners 0 and 2 are opposite corners, so their midpoint is the visible centre of the
        // panel in world space.
        Vector3[] panelCorners = selectUpgradePartPanel.panel.worldCorners;
        Vector3 viewportCenter = (panelCorners[2] + panelCorners[0]) * 0.5f;
        // Offsets the centre against the current momentum, so a panel that is still moving picks
        // the entry it is heading toward. For example, a momentum x of 20 with momentumAmount 35
        // shifts the point by 20 × 3.5 = 70 in x.
        Vector3 predictedCenter = viewportCenter - selectUpgradePartPanel.currentMomentum * (selectUpgradePartPanel.momentumAmount * 0.1f);
        // Clearing the momentum stops the scroll view drifting further after the choice is made.
        selectUpgradePartPanel.currentMomentum = Vector3.zero;
        
        float minDifference = float.MaxValue;
        Transform closestSelector = null;
        foreach (var selector in loopingGrid.children)
        {
            // Squared distance is enough for the comparison. On a tie, the earlier child is kept.
            float sqrDistance = Vector3.SqrMagnitude(selector.position - predictedCenter);
            if (sqrDistance < minDifference)
            {
                minDifference = sqrDistance;
                closestSelector = selector;
            }
        }
        return closestSelector;
    }
    #endregion

    private bool m_visible;

    public void Hide()
    {
        // The m_visible guard stops repeated calls from re-enabling the camera or raising
        // UpgradeUIClosed twice.
        if (m_visible)
        {
            m_visible = false;

            if (previousCam != null)
            {
                previousCam.enabled = true;
            }

            uiRootGo.SetActive(false);

            UpgradeUIEventArgs e = new UpgradeUIEventArgs();
            // Both open and close events carry the index of the scene that is currently loaded.
            e.sceneNumber = Application.loadedLevel;
            OnUpgradeUIClosed(e);
        }
    }

    public void Show(Camera currentCam=null)
    {
        // The camera passed in is disabled while the UI is open and stored for Hide. A null camera
        // is skipped.
        if (!m_visible)
        {

            this.m_visible = true;
            previousCam = currentCam;

            if (previousCam != null)
            {
                previousCam.enabled = false;
            }
            uiRootGo.SetActive(true);
            // The vehicle on the garage stand becomes the current vehicle each time the UI opens.
            currentVehicle = GameStateManager.Instance.GetVehicleId(garageStand.standVehicleIndex);
            // If a part category is already centred from an earlier visit, the part, stage and
            // windows are refreshed. Otherwise the golden-apple window opens.
            if (isUpgradePartSelected())
            {
                currentPart = getSelectedUpgradePart();
                setCurrentStageToMax();
                upgradePartWindow.UpdateInfo(currentVehicle, currentPart, currentStage);
                vehicleInfoWindow.UpdateInfo(currentVehicle);
                showUpgradeOrVehicleBuyWindow();

            }
            else
            {
                showBuyApplesWindow(true, ConsumableItemType.Goldenapple);
            }

            // update UpgradeUIEventArgs
            UpgradeUIEventArgs e = new UpgradeUIEventArgs();
            e.sceneNumber = Application.loadedLevel;
            OnUpgradeUIOpened(e);
          }
    }

    #region Notificator
    public void notifyPlayer(string message)
    {
        // Reuses the first inactive notification in the pool. A new clone is made only when every
        // entry is active, so the pool grows to the largest number of notifications shown at once.
        var poolable = notificationPool.FirstOrDefault(g => !g.activeSelf);
        if (poolable == null)
        {
            poolable = Instantiate(notification) as GameObject;
            // The clone is placed under the template's parent at the template's local position,
            // with unit scale, so it looks like the original.
            poolable.transform.parent = notificationInitialParent;
            poolable.transform.localPosition = notificationInitialPosition;
            poolable.transform.localScale = Vector3.one;
            notificationPool.Add(poolable);
        }
        // Every tweener is enabled and rewound so the animation plays from the start on each
        // reuse.
        UITweener[] currentTweeners = poolable.GetComponents<UITweener>();
        if (currentTweeners != null)
        {
            foreach (var tweener in currentTweeners)
            {
                tweener.enabled = true;
                tweener.ResetToBeginning();
            }
        }
        var notificationLabel = poolable.GetComponent<UILabel>();
        if (notificationLabel != null)
        {
            notificationLabel.text = message;
        }
        else
        {
            Debug.Log("Notification didn't have UILabel, fix this!");
        }
        poolable.SetActive(true);
        return;
    }

    /// <summary>
    /// Builds one string from the ColoredText parts, skipping null entries and entries with null
    /// text, and adds a space after each part. For example, a name part and "bought!" give
    /// "&lt;colored name&gt; &lt;colored bought!&gt; " with a trailing space. The pooling below
    /// matches the plain-string overload.
    /// </summary>
    public void notifyPlayer(List<ColoredText> messageTexts)
    {
        string composedMessage = string.Empty;
        foreach (var colorWordPair in messageTexts)
        {
            if (colorWordPair == null || colorWordPair.text == null)
            {
                continue;
            }
            composedMessage += colorWordPair.GetColoredString() + " ";
        }
        var poolable = notificationPool.FirstOrDefault(g => !g.activeSelf);
        if (poolable == null)
        {
            poolable = Instantiate(notification) as GameObject;
            poolable.transform.parent = notificationInitialParent;
            poolable.transform.localPosition = notificationInitialPosition;
            poolable.transform.localScale = Vector3.one;
            notificationPool.Add(poolable);
        }
        UITweener[] currentTweeners = poolable.GetComponents<UITweener>();
        if (currentTweeners != null)
        {
            foreach (var tweener in currentTweeners)
            {
                tweener.enabled = true;
                tweener.ResetToBeginning();
            }
        }
        var notificationLabel = poolable.GetComponent<UILabel>();
        if (notificationLabel != null)
        {
            notificationLabel.text = composedMessage;
        }
        else
        {
            Debug.Log("Notification didn't have UILabel, fix this!");
        }
        poolable.SetActive(true);
        return;
    }
    #endregion

    #region VehicleBuying
    /// <summary>
    /// Loads the current vehicle's apple and golden-apple prices into the vehicle dialog, with
    /// OnVehicleBuyConfirmation as the callback. The result of ConfirmBuy is not used here.
    /// </summary>
    public void VehicleBuyConfirmationDialogInfoUpdate()
    {
        GameStateManager gsm = GameStateManager.Instance;
        Vehicle currentVehicleGameState = gsm.GetVehicle(currentVehicle);

        buyVehicleDialog.ConfirmBuy(currentVehicleGameState.applePrice, currentVehicleGameState.goldenApplePrice, OnVehicleBuyConfirmation, null);
    }

    public void OnBuyVehicleButtonClicked()
    {
        GameStateManager gsm = GameStateManager.Instance;
        Vehicle currentVehicleGameState = gsm.GetVehicle(currentVehicle);

        // A true result from ConfirmBuy ends the handler. On false, the disabled click sound plays
        // and the insufficient-funds notification is shown.
        if (buyVehicleDialog.ConfirmBuy(currentVehicleGameState.applePrice, currentVehicleGameState.goldenApplePrice, OnVehicleBuyConfirmation, null))
        {
            return;
        }

        Singleton<AudioManager>.Instance.playButtonClickDisabled();

        // notify player that not enough APPLES or something
        List<ColoredText> notificationMessage = new List<ColoredText>();
        notificationMessage.Add(new ColoredText(insufficientFundsMessage, insufficientFuncdsNotificationColor));
        notifyPlayer(notificationMessage);
    }

    public void OnVehicleBuyConfirmation(BuyConfirmationDialog.BuyAction action)
    {
        Debug.Log("UpgradeUI.OnVehicleBuyConfirmation(" + action.ToString() + ")");
        // Only the Normal and Premium actions buy the vehicle. Any other action does nothing.
        if (action == BuyConfirmationDialog.BuyAction.Normal || action == BuyConfirmationDialog.BuyAction.Premium)
        {
            // This check runs before the vehicle is marked owned below, so it holds only for the
            // first vehicle bought. In that case the exit and level-select buttons blink and the
            // colliders that GarageInit lists for the tutorial are re-enabled.
            if(!Singleton<GameStateManager>.Instance.currentState.vehicles.Exists(v => v.owned)){
                try
                {
                    if (upgradeUIExitButton == null)
                    {
                        upgradeUIExitButton = transform.FindChild("ExitButton (X)").GetComponent<UIButton>();
                    }
                }
                catch (NullReferenceException)
                {
                }
                if(upgradeUIExitButton != null){
                    NGUIButtonUtil.ButtonFunction(upgradeUIExitButton, upgradeUIExitButton, ButtonFunctionObject.BUTTONFUNCTION.BLINK, ButtonFunctionObject.DOUNTILEVENT.NONE, 1.0f);
                }

                if (levelselectButton != null)
                {
                    NGUIButtonUtil.ButtonFunction(levelselectButton, levelselectButton, ButtonFunctionObject.BUTTONFUNCTION.BLINK, ButtonFunctionObject.DOUNTILEVENT.NONE, 1.0f);
                }
                if (garageInit != null)
                {
                    foreach (Collider c in garageInit.disableCollidersForTutorial)
                    {
                        c.enabled = true;
                    }
                }
                
            }
            GameStateManager gsm = GameStateManager.Instance;
            Vehicle currentVehicleGameState = gsm.GetVehicle(currentVehicle);
            // Ownership is set directly on the vehicle object from GameStateManager. The refresh
            // that follows then switches from the buy window to the stage window.
            currentVehicleGameState.owned = true;

            showUpgradeOrVehicleBuyWindow();
            Singleton<AudioManager>.Instance.playUpgradeBought();
            garageStand.setDefaultColor();

            // Buying any vehicle enables the map pack button. The notification shows the vehicle
            // name followed by the bought message.
            garageUI.mapPackButton.isEnabled = true;            
            List<ColoredText> notificationMessage = new List<ColoredText>();
            notificationMessage.Add(new ColoredText(currentVehicleGameState.name, DEFAULTNOTIFICATIONCOLOR));
            notificationMessage.Add(new ColoredText(vehicleBoughtMessage, purchaseNotificationColor));
            notifyPlayer(notificationMessage);
            GA.API.Design.NewEvent("InAppItemBought:Vehicle" + currentVehicle);
        }
    }
    #endregion

    #region UpgradePartBuying
    public void UpgradePartBuyConfirmationDialogInfoUpdate()
    {
        // Prices come from UpgradePartData for the current part and stage. A false result from
        // ConfirmBuy is only logged.
        int applePrice = UpgradePartData.getApplePrice(currentPart, currentStage);
        int goldenApplePrice = UpgradePartData.getGoldenApplePrice(currentPart, currentStage);
        bool noMethodInDelegate = !buyPartDialog.ConfirmBuy(applePrice, goldenApplePrice, OnBuyUpgradePartClicked, null);
        if (noMethodInDelegate)
        {
            Debug.Log("UPGRADEUI.UpgradePartBuyConfirmationDialogInfoUpdate: delegate OnBuyUpgradePartClicked==null");
        }
    }

    public void OnBuyUpgradePartClicked(BuyConfirmationDialog.BuyAction action)
    {
        // Normal or Premium records the current stage as owned for this vehicle and part. The
        // notification and event use that bought stage, before any change below.
        if (action == BuyConfirmationDialog.BuyAction.Normal || action == BuyConfirmationDialog.BuyAction.Premium)
        {
            // update game state
            GameStateManager gsm = GameStateManager.Instance;
            Vehicle currentVehicleGameState = gsm.GetVehicle(currentVehicle);
            gsm.AddOwnedPartToVehicle(currentVehicle, currentPart, currentStage);

            // notify player
            string partName = UpgradePartData.getName(currentPart, currentStage);
            List<ColoredText> notificationMessage = new List<ColoredText>();
            // STAGECOLORS is indexed by the current stage, so the part name is coloured by its
            // stage.
            notificationMessage.Add(new ColoredText(partName, UpgradePartData.STAGECOLORS[currentStage]));
            notificationMessage.Add(new ColoredText(upgradePartBoughtMessage, purchaseNotificationColor));
            notifyPlayer(notificationMessage);
            GA.API.Design.NewEvent("InAppItemBought:UpgradePart:" + Enum.GetName(typeof(UPGRADEPART), currentPart), (float)currentStage);

            // Moves to the next stage only while the stage is below AMOUNTOFSTAGES - 2 and no
            // higher than the vehicle's max stage minus one. With AMOUNTOFSTAGES = 5 and a max
            // stage of 4, stage 2 becomes 3, and stage 3 stays because 3 < 3 fails.
            if (currentStage < UpgradePartData.AMOUNTOFSTAGES - 2 && currentStage <= currentVehicleGameState.GetMaxStage(currentPart) - 1) currentStage++;
            Singleton<AudioManager>.Instance.playUpgradeBought();
            Singleton<AudioManager>.Instance.playUpgradeFit();
            upgradePartWindow.UpdateInfo(currentVehicle, currentPart, currentStage);
            vehicleInfoWindow.UpdateInfo(currentVehicle);
            vehicleInfoWindow.showStageIndicatorOn(currentPart, currentStage);
        }
        else
        {
            // notify player that not enough money or something
            Singleton<AudioManager>.Instance.playButtonClickDisabled();
            List<ColoredText> notificationMessage = new List<ColoredText>();
            notificationMessage.Add(new ColoredText(insufficientFundsMessage, insufficientFuncdsNotificationColor));
            notifyPlayer(notificationMessage);
        }
        
    }
    #endregion

    public void OnFitUpgradePartClicked()
    {
        GameStateManager gsm = GameStateManager.Instance;
        // Fits the stage currently shown, then refreshes both windows so they show the new fitted
        // stage.
        gsm.SetFitPartStage(currentVehicle, currentPart, currentStage);
        upgradePartWindow.UpdateInfo(currentVehicle, currentPart, currentStage);
        vehicleInfoWindow.UpdateInfo(currentVehicle);
        Singleton<AudioManager>.Instance.playUpgradeFit();

        string partName = UpgradePartData.getName(currentPart, currentStage);
        List<ColoredText> notificationMessage = new List<ColoredText>();
        // The notification shows the part name in its stage colour followed by the fit message.
        notificationMessage.Add(new ColoredText(partName, UpgradePartData.STAGECOLORS[currentStage]));
        notificationMessage.Add(new ColoredText(upgradePartFitMessage, DEFAULTNOTIFICATIONCOLOR));
        notifyPlayer(notificationMessage);
    }

    #region upgradePartStageHandlers
    public void OnPreviousStageClicked()
    {
        // Steps the shared stage by one and refreshes the indicator and the stage window to match.
        // The next-stage handler mirrors this upward.
        currentStage--;
        vehicleInfoWindow.showStageIndicatorOn(currentPart, currentStage);
        Singleton<AudioManager>.Instance.playButtonClickEnabled();
        upgradePartWindow.UpdateInfo(currentVehicle, currentPart, currentStage);
    }

    public void OnNextStageClicked()
    {
        currentStage++;
        vehicleInfoWindow.showStageIndicatorOn(currentPart, currentStage);
        Singleton<AudioManager>.Instance.playButtonClickEnabled();
        upgradePartWindow.UpdateInfo(currentVehicle, currentPart, currentStage);
    }
    #endregion

    public void OnVehicleInfoWindowLeftArrowClicked()
    {
        Singleton<AudioManager>.Instance.playVehicleChanged();
        // GameStateManager supplies the neighbouring vehicle id. OnVehicleChanged then refreshes
        // every view for it.
        currentVehicle = GameStateManager.Instance.GetPreviousVehicleId(currentVehicle);
        OnVehicleChanged();
        
    }

    public void OnVehicleInfoWindowRightArrowClicked()
    {
        Singleton<AudioManager>.Instance.playVehicleChanged();
        currentVehicle = GameStateManager.Instance.GetNextVehicleId(currentVehicle);
        OnVehicleChanged();
    }

    /// <summary>
    /// gets called when the current vehicle was changed.
    /// </summary>
    void OnVehicleChanged()
    {
        // The stage is recomputed for the new vehicle before the stage window updates, because the
        // owned and fitted stages differ per vehicle. Then the garage shows the vehicle by its
        // index, and the buy or stage window is chosen by ownership.
        vehicleInfoWindow.UpdateInfo(currentVehicle);
        setCurrentStageToMax();
        upgradePartWindow.UpdateInfo(currentVehicle, currentPart, currentStage);
        vehicleInfoWindow.showStageIndicatorOn(currentPart, currentStage);
        
        garageUI.ShowVehicle(GameStateManager.Instance.GetVehicleIndex(currentVehicle));
        showUpgradeOrVehicleBuyWindow();
    }

    private void setCurrentStageToMax()
    {
        // If the part is not maxed, the stage is one past the owned stage, which is the next one
        // to buy. For example, owned stage 1 gives stage 2. If the part is maxed, the stage is the
        // one currently fitted.
        if(!isCurrentUpgradePartMaxed()){
            currentStage = GameStateManager.Instance.GetOwnedPartStage(currentVehicle, currentPart) + 1;
        } else {
            currentStage = GameStateManager.Instance.GetFitPartStage(currentVehicle, currentPart);
        }
        vehicleInfoWindow.showStageIndicatorOn(currentPart, currentStage);
    }

    /// <summary>
    /// Checks whether the currently chosen vehicle has the maximum amount of current upgrade part.
    /// </summary>
    private bool isCurrentUpgradePartMaxed()
    {
        // A NULL part or an empty vehicle id counts as not maxed, so setCurrentStageToMax then
        // uses the owned stage + 1.
        if (currentPart != UPGRADEPART.NULL && !string.IsNullOrEmpty(currentVehicle))
        {
            GameStateManager gsm = GameStateManager.Instance;
            Vehicle currentVehicleGameState = gsm.GetVehicle(currentVehicle);
            return currentVehicleGameState.IsUpgradePartMaxed(mCurrentPart);
        }
        else
        {
            Debug.Log("upgrade part null or current vehicle -1  "+currentVehicle);
            return false;
        }
    }
    /// <summary>
    /// Writes the current vehicle, part and stage to the log between marker lines.
    /// </summary>
    private void DebugLogFields()
    {
        Debug.Log("**********UpgradeUI Fields**********");
        Debug.Log("Current vehicle: " + currentVehicle);
        Debug.Log("Current part: " + currentPart.ToString());
        Debug.Log("Current stage: " + currentStage);
        Debug.Log("**********UpgradeUI Fields/END******");
    }
}
