/*
 * Shows a purchase prompt with one price in apples and one in golden apples, with balances read
 * from the GameStateManager singleton, and reports the player's choice through a callback.
 * ConfirmBuy stores the prices and callback, then sets each button enabled, greyed or hidden
 * against the current balances. It fills the labels and header and shows the dialog root unless
 * the dialog is embedded. The button handlers go through UserBuyOperation, which deducts the
 * chosen currency if the balance covers it, hides the dialog, sets both prices to -1 and invokes
 * the callback. Both entry points share the prices and callback under one lock.
 */
using UnityEngine;

public class BuyConfirmationDialog : MonoBehaviour
{
    public enum BuyAction
    {
        None, Normal, Premium, Cancel
    }

    public delegate void OnBuyAction(BuyAction action);

    /// <summary>
    /// Negative prices give Hide, a balance below the price gives Disabled, and anything else gives
    /// Enabled.
    /// </summary>
    private enum BuyButtonState
    {
        Enabled, Disabled, Hide
    }

    /// <summary>
    /// Held by both ConfirmBuy and UserBuyOperation, so the stored prices and callback are never
    /// read half-updated.
    /// </summary>
    private readonly object lockObj = new object();
    private OnBuyAction onBuyCallBack;

    public UILabel headerLabel;
    public GameObject headerRootGo;

    public UIButton normalBuyButton;
    public GameObject normalBuyButtonRootGo;
    public UILabel normalPriceLabel;
    [SerializeField]
    public int normalPrice;

    public UIButton premiumBuyButton;
    public GameObject premiumBuyButtonRootGo;
    public UILabel premiumPriceLabel;
    [SerializeField]
    public int premiumPrice;

    public Color disabledLabelColor = new Color(1.0f, 0.2f, 0.2f);
    public Color enabledLabelColor = new Color(1.0f, 1.0f, 1.0f);

    public UIRoot root;
    public UICamera uiCam;
    private BuyAction currentAction;

    /// <summary>
    /// These objects are deactivated, and any UIButton on them disabled, in embedded mode;
    /// standalone mode reactivates and re-enables them.
    /// </summary>
    public GameObject[] disableWhenPartOfGUI;
    [SerializeField]
    private bool useAsPartOfGUI_m;
    /// <summary>
    /// In embedded mode the dialog's own UIRoot and UICamera are switched off and the root scale is
    /// set to one, so it renders inside the surrounding GUI; the setter does not change root
    /// visibility.
    /// </summary>
    public bool useAsPartOfGUI
    {
        set
        {
            useAsPartOfGUI_m = value;
            if (useAsPartOfGUI_m)
            {
                root.enabled = false;
                root.transform.localScale = Vector3.one;
                uiCam.enabled = false;
                uiCam.cachedCamera.enabled = false;
                if (disableWhenPartOfGUI != null)
                {
                    foreach (GameObject go in disableWhenPartOfGUI)
                    {
                        UIButton comp = go.GetComponent<UIButton>();
                        if (comp != null)
                        {
                            comp.isEnabled = false;
                        }
                        go.SetActive(false);
                    }
                }

            }
            else
            {
                root.enabled = true;
                uiCam.enabled = true;
                uiCam.cachedCamera.enabled = true;
                if (disableWhenPartOfGUI != null)
                {
                    foreach (GameObject go in disableWhenPartOfGUI)
                    {
                        UIButton comp = go.GetComponent<UIButton>();
                        if (comp != null)
                        {
                            comp.isEnabled = true;
                        }
                        go.SetActive(true);
                    }
                }
            }
        }
        get
        {
            return useAsPartOfGUI_m;
        }
    }

    /// <summary>
    /// Awake reads the serialized flag without running the setter, so a standalone dialog simply
    /// starts hidden until ConfirmBuy shows it.
    /// </summary>
    void Awake()
    {
        if (!useAsPartOfGUI)
        {
            root.gameObject.SetActive(false);
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Returns whether at least one currency can pay. In standalone mode a null callback, or
    /// nothing affordable, returns false before any UI changes, so the dialog stays hidden;
    /// embedded mode always refreshes. Example: 30 apples with price 50 and 10 golden apples with
    /// price 5 gives normal Disabled and premium Enabled, so the result is true.
    /// </summary>
    public bool ConfirmBuy(int normalPrice, int premiumPrice, OnBuyAction callback, string headerText = null)
    {
        lock (lockObj)
        {
            if (!useAsPartOfGUI && callback == null) 
            {
                return false;
            }
            onBuyCallBack = callback;
            this.normalPrice = normalPrice;
            this.premiumPrice = premiumPrice;

            // Balances are sampled once here; UserBuyOperation checks them again at click time.
            int capital = Singleton<GameStateManager>.Instance.apples;
            int premiumCapital = Singleton<GameStateManager>.Instance.goldenApples;

            BuyButtonState normalState = buyButtonSatus(capital, normalPrice);
            BuyButtonState premiumState = buyButtonSatus(premiumCapital, premiumPrice);
            bool canBuy = (normalState == BuyButtonState.Enabled) || (premiumState == BuyButtonState.Enabled);
            if (!useAsPartOfGUI && !canBuy) return canBuy;

            switch (normalState)
            {
                case BuyButtonState.Enabled:
                    normalBuyButton.enabled = true;
                    normalBuyButton.isEnabled = true;
                    normalPriceLabel.color = enabledLabelColor;
                    break;
                case BuyButtonState.Disabled:
                    normalBuyButton.enabled = true;
                    normalBuyButton.isEnabled = false;
                    normalPriceLabel.color = disabledLabelColor;
                    break;
                case BuyButtonState.Hide:
                    normalBuyButton.enabled = false;
                    normalBuyButton.isEnabled = false;
                    break;
            }
            switch (premiumState)
            {
                case BuyButtonState.Enabled:
                    premiumBuyButton.enabled = true;
                    premiumBuyButton.isEnabled = true;
                    premiumPriceLabel.color = enabledLabelColor;
                    break;
                case BuyButtonState.Disabled:
                    premiumBuyButton.enabled = true;
                    premiumBuyButton.isEnabled = false;
                    premiumPriceLabel.color = disabledLabelColor;
                    break;
                case BuyButtonState.Hide:
                    premiumBuyButton.enabled = false;
                    premiumBuyButton.isEnabled = false;
                    break;
            }

            // Whole button groups are shown or hidden by CurrencyUtil.IsValidPrice, separately
            // from the Hide state, which only turns off the UIButton component.
            bool normalActive = CurrencyUtil.IsValidPrice(normalPrice);
            normalBuyButtonRootGo.SetActive(normalActive);
            bool premiumActive = CurrencyUtil.IsValidPrice(premiumPrice);
            premiumBuyButtonRootGo.SetActive(premiumActive);

            // Concatenating with an empty string turns the int into label text.
            normalPriceLabel.text = normalPrice + string.Empty;
            premiumPriceLabel.text = premiumPrice + string.Empty;

            // A null header hides the header group.
            headerLabel.text = headerText;
            headerRootGo.SetActive(headerText != null);

            if (!useAsPartOfGUI)
            {
                SetActive(true);
            }

            return canBuy;
        }
    }

    /// <summary>
    /// Example: capital 10 with price 10 is Enabled, price 11 is Disabled, and price -1 is Hide at
    /// any capital.
    /// </summary>
    private static BuyButtonState buyButtonSatus(int capital, int price)
    {
        if (price < 0) return BuyButtonState.Hide;
        else if (capital < price) return BuyButtonState.Disabled;
        else return BuyButtonState.Enabled;
    }

    public void SetActive(bool active)
    {
        root.gameObject.SetActive(active);
    }

    public void OnNormalBuyClicked()
    {
        UserBuyOperation(BuyAction.Normal);
    }

    public void OnPremiumBuyClicked()
    {
        UserBuyOperation(BuyAction.Premium);
    }

    public void OnCancelBuyClicked()
    {
        UserBuyOperation(BuyAction.Cancel);
    }

    /// <summary>
    /// Both prices below zero means nothing is pending, either because no dialog was opened or
    /// because it was already answered, so the click is ignored and the callback is not called.
    /// </summary>
    private void UserBuyOperation(BuyAction action)
    {
        lock (lockObj)
        {
            if (normalPrice < 0 && premiumPrice < 0)
            {
                return;
            }

            GameStateManager gsm = Singleton<GameStateManager>.Instance;

            // If the balance fell below the price after the dialog opened, nothing is deducted,
            // but the callback still receives the chosen action.
            switch (action)
            {
                case BuyAction.Normal:
                    if (gsm.apples < normalPrice) { break; }
                    gsm.apples -= normalPrice;
                    break;
                case BuyAction.Premium:
                    if (gsm.goldenApples < premiumPrice) { break; }
                    gsm.goldenApples -= premiumPrice;
                    break;
                case BuyAction.None:
                    break;
                case BuyAction.Cancel:
                    break;
            }

            if (!useAsPartOfGUI)
            {
                SetActive(false);
            }

            // Setting the prices to -1 makes further clicks hit the early return above until
            // ConfirmBuy runs again.
            normalPrice = -1;
            premiumPrice = -1;

            // The callback runs while the lock is held, after state is reset; because C# locks are
            // reentrant, it may call ConfirmBuy on the same thread.
            if (onBuyCallBack != null)
            {
                onBuyCallBack(action);
            }
        }
    }
}
