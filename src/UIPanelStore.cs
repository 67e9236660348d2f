/*
 * Store panel that sells powerups for coins or gems and sells currency packs for real money
 * through Unity IAP. Showing the panel reloads balances from GameSession and shows the item at
 * m_Index. The arrow buttons move that index, and SelectIndex redraws price, description, counter
 * and alerts. A coin or gem purchase changes GameSession at once, while ModifyBank or
 * ModifyGemBank animate the displayed balance toward a target. Real-money purchases start in
 * OnButtonPressPurchase and finish in the IStoreListener callbacks, with m_PurchaseInProgress
 * covering the gap; Awake starts billing initialisation, whose result decides whether the last
 * items can be reached.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.Analytics;
using System.Collections.Generic;
using UnityEngine.Purchasing;

/// <summary>
/// Panel that handles purchases of powerups and virtual goods
/// </summary>
[FullInspector.fiInspectorOnly]
public class UIPanelStore : BaseUIPanel, IStoreListener
{
	//----- Structs & Enums -----
	[System.Serializable]
	public struct StoreItem
	{
		/// <summary>
		/// Key for m_PriceStrings and m_Descriptions and the id passed to InitiatePurchase, so for
		/// IAP items it must equal a product id registered in InitialisePurchasing.
		/// </summary>
		public string billingID;
		/// <summary>
		/// Powerup.None marks a currency pack; any other value shows the owned count and grants
		/// quantity of that powerup on purchase.
		/// </summary>
		public Powerup powerup;
		public TransactionType transactionType;
		/// <summary>
		/// Price in coins or gems; not used for IAP items, whose price text comes from the store.
		/// </summary>
		public int cost;
		public int quantity;
	}
	
	public enum TransactionType
	{
		Coins,
		Gems,
		IAP,
	}
	
	//----- Inspector Variables -----
	[SerializeField] private Text m_BankText;
	[SerializeField] private Text m_GemBankText;
	[SerializeField] private Text m_DescriptionText;
	[SerializeField] private Text m_PriceTextVirtual;
	[SerializeField] private Text m_PriceTextReal;
	[SerializeField] private GameObject m_ItemCounter;
	[SerializeField] private Text m_ItemCounterText;
	[SerializeField] private PulseTwister m_CountAlert;
	[SerializeField] private PulseScaler m_BankPulser;
	[SerializeField] private PulseScaler m_GemBankPulser;
    [SerializeField] private PulseTwister m_BankAlert;
    [SerializeField] private PulseTwister m_GemBankAlert;
	[SerializeField] private GameObject m_PriceCoin;
	[SerializeField] private GameObject m_PriceGem;
	[SerializeField] private IconSwitcher m_Icons;
	[SerializeField] private StoreItem[] m_Items;
	[SerializeField] private GameObject m_InitPurchasingButton;
	[SerializeField] private GameObject m_PendingGroup;
	[SerializeField] private GameObject m_PurchaseGroup;

	//----- Member Variables -----
	private int m_Coinage;
	private int m_Gems;
    /// <summary>
    /// Index into m_Items of the item on screen, kept between 0 and maxIndex by the arrow buttons.
    /// </summary>
    private int m_Index;
	private bool m_Affordable;
	private bool m_Maximum;
    /// <summary>
    /// Set once the back button leaves the panel, so later button presses are ignored and purchase
    /// callbacks skip the bank animation until OnShow clears it.
    /// </summary>
    private bool m_Handled;
	private TransactionType m_TransactionType;
    /// <summary>
    /// Pulser shaken when the selected item is unaffordable: the coin or gem bank alert, or null
    /// for IAP items.
    /// </summary>
    private PulseTwister m_CostAlert;
	private int m_SourceCoinage;
	/// <summary>
	/// Final balances the displays are moving toward; SelectIndex checks affordability against
	/// these rather than the animated values.
	/// </summary>
	private int m_TargetCoins;
	private int m_TargetGems;
	private IStoreController m_Controller;
	private IAppleExtensions m_AppleExtensions;
	/// <summary>
	/// True from InitiatePurchase or RestorePurchases until a store callback arrives; it blocks a
	/// second IAP purchase and shows the pending group in place of the buy group.
	/// </summary>
	private bool m_PurchaseInProgress;
	private bool m_BillingAvailable;
	private bool m_BillingInitFailed;
	/// <summary>
	/// Filled in OnInitialized, keyed by store product id.
	/// </summary>
	private Dictionary<string, string> m_Descriptions = new Dictionary<string, string>();
	private Dictionary<string, string> m_PriceStrings = new Dictionary<string, string>();
    
	//----- Properties -----
	public override UIPanelHandle handle { get { return UIPanelHandle.StoreMenu; } }

    /// <summary>
    /// Highest selectable index. Without billing, the last four entries cannot be reached: with 12
    /// items it gives 11 when billing works and 7 when it does not.
    /// </summary>
    private int maxIndex 
    {
        get
        {
            if (m_BillingAvailable == true)
                return m_Items.Length - 1;
            else
                return m_Items.Length - 5;
        } 
    }

    //----- Methods -----
    protected override void OnShow()
    {
        m_Handled = false;
        StartCoroutine(DelayedInit());
    }

    /// <summary>
    /// Runs a frame after showing, resets the selection to the first item, and sets the targets
    /// equal to the shown balances so no animation is pending.
    /// </summary>
    private IEnumerator DelayedInit()
    {
        yield return null; // Suppress weird flicker

        m_Index = 0;
        m_Coinage = GameSession.instance.coinage;
        m_Gems = GameSession.instance.gems;
        m_BankText.text = m_Coinage.ToString();
        m_GemBankText.text = m_Gems.ToString();
        m_TargetCoins = m_Coinage;
        m_TargetGems = m_Gems;
        SelectIndex();
        // The retry button is offered only when initialisation reported failure.
        m_InitPurchasingButton.SetActive(m_BillingInitFailed);
    }
	
	protected override void OnHide()
	{
		// Stops any coin loop sound and bank pulse left running by an unfinished count-up.
		AudioManager.instance.StopLoopingEffect();
		m_BankPulser.loop = false;
	}

    /// <summary>
    /// Redraws the panel for m_Items[m_Index] and recomputes m_Affordable, m_Maximum and
    /// m_CostAlert, which OnButtonPressPurchase relies on. Call it after any change to the index,
    /// the balances or the purchase state.
    /// </summary>
    private void SelectIndex()
    {
        StoreItem item = m_Items[m_Index];

		if (item.transactionType== TransactionType.IAP)
		{
			m_PriceTextReal.gameObject.SetActive(true);
			m_PriceTextVirtual.gameObject.SetActive(false);
            string s = string.Empty;
            // Before billing initialises, or for an id the store did not return, the price shows
            // as placeholder text.
            if (m_PriceStrings.TryGetValue(item.billingID, out s) ==true)
                m_PriceTextReal.text = s;
            else
                m_PriceTextReal.text = "???";
		}
		else
		{
			m_PriceTextReal.gameObject.SetActive(false);
			m_PriceTextVirtual.gameObject.SetActive(true);
			m_PriceTextVirtual.text = item.cost.ToString();
		}

		m_PriceCoin.SetActive(item.transactionType== TransactionType.Coins);
		m_PriceGem.SetActive(item.transactionType== TransactionType.Gems);
        
		if (item.powerup != Powerup.None)
		{
            int powerups = GameSession.instance.powerups.GetAvailablePowerups(item.powerup);
			m_ItemCounterText.text = powerups.ToString();
            m_ItemCounter.SetActive(true);
			// The cap is tested on the count before purchase, so with 97 owned a 5-pack is still
			// accepted and the count reaches 102.
			m_Maximum = (powerups >= 99);
			string desc = string.Empty;
			if (item.quantity >1)
				desc += string.Format("{0}x ", item.quantity);
			desc += PowerupManager.instance.GetDescription(item.powerup);
			m_DescriptionText.text = desc;
		}
		else
		{
			m_Maximum = false;
			m_ItemCounter.SetActive(false);
            string desc = string.Empty;
            if (m_Descriptions.TryGetValue(item.billingID, out desc) == true)
                m_DescriptionText.text = desc;
            else
                m_DescriptionText.text = "?";
		}
		
		switch (item.transactionType)
		{
		case TransactionType.Coins:
			// Example: a cost of 500 against a target of 400 coins gives false and shows the coin
			// bank alert.
			m_Affordable = (item.cost <= m_TargetCoins);
			m_BankAlert.gameObject.SetActive(!m_Affordable);
			m_GemBankAlert.gameObject.SetActive(false);
			m_PurchaseGroup.SetActive(true);
			m_PendingGroup.SetActive(false);
			m_CostAlert = m_BankAlert;
			break;
		case TransactionType.Gems:
			m_Affordable = (item.cost <=m_TargetGems);
			m_GemBankAlert.gameObject.SetActive(!m_Affordable);
			m_BankAlert.gameObject.SetActive(false);
			m_PurchaseGroup.SetActive(true);
			m_PendingGroup.SetActive(false);
			m_CostAlert = m_GemBankAlert;
			break;
		case TransactionType.IAP:
			m_Affordable = true;
			m_BankAlert.gameObject.SetActive(false);
			m_GemBankAlert.gameObject.SetActive(false);
			// While an IAP purchase is pending, the buy button group is swapped for the pending
			// group.
			m_PurchaseGroup.SetActive(!m_PurchaseInProgress);
			m_PendingGroup.SetActive(m_PurchaseInProgress);
			m_CostAlert = null;
			break;
		}

        // The icon switcher is indexed in step with m_Items.
        m_Icons.SelectIcon(m_Index);
    }

    protected override void OnBackButton()
    {
        OnButtonPressBack();
    }

	//----- UI Callbacks -----
    public void OnButtonPressBack()
    {
        // Ignores repeated presses once the state change has been requested.
        if (m_Handled == true)
            return;
        m_Handled = true;
        InterfaceManager.instance.SetState(UIPanelHandle.StartMenu);
        AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
    }

    /// <summary>
    /// Checks run in order: panel already left, unaffordable, at the powerup cap, IAP already
    /// pending. Each refusal returns without spending, and all but the first play the alert sound.
    /// </summary>
    public void OnButtonPressPurchase()
    {
		if (m_Handled == true)
			return;
		if (m_Affordable == false)
		{
			// m_CostAlert is set here, because m_Affordable is false only for coin or gem items,
			// whose branches assign it.
			m_CostAlert.Pulse();
			AudioManager.instance.PlayEffect(AudioManager.SoundEffect.Alert);
			return;			
		}
		if (m_Maximum == true)
		{
			m_CountAlert.Pulse();
			AudioManager.instance.PlayEffect(AudioManager.SoundEffect.Alert);
			return;			
		}
		StoreItem item = m_Items[m_Index];
		if ((item.transactionType== TransactionType.IAP) && (m_PurchaseInProgress == true))
		{
			AudioManager.instance.PlayEffect(AudioManager.SoundEffect.Alert);
			return;			
		}
        GameSession session = GameSession.instance;
		if (item.powerup != Powerup.None)
		{
			// Report analytic
			string eventName = "boughtPowerup";
			// Balances and counts are recorded before the purchase is applied, so they describe
			// the state the player bought from.
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add("bought", item.powerup.ToString());
			dict.Add("coinBank", session.coinage);
            dict.Add("gemBank", session.gems);
			dict.Add("numFood", session.powerups.GetAvailablePowerups(Powerup.Food));
			dict.Add("numChewToys", session.powerups.GetAvailablePowerups(Powerup.ChewToy));
			dict.Add("numTrainers", session.powerups.GetAvailablePowerups(Powerup.Trainers));
			dict.Add("numShield", session.powerups.GetAvailablePowerups(Powerup.Shield));
			dict.Add("numTurbo", session.powerups.GetAvailablePowerups(Powerup.Turbo));
			dict.Add("numCoinFrenzy", session.powerups.GetAvailablePowerups(Powerup.CoinFrenzy));
			dict.Add("numItemFrenzy", session.powerups.GetAvailablePowerups(Powerup.ItemFrenzy));
			
			Analytics.CustomEvent(eventName, dict);
			
			// The powerup is granted here, before the cost is deducted by the switch below.
			session.powerups.IncrementPowerups(item.powerup, item.quantity);
			
			m_ItemCounterText.text = session.powerups.GetAvailablePowerups(item.powerup).ToString();
            Debug.Log("Bought a powerup: " + item.powerup.ToString());
            switch (item.powerup)
            {
                case Powerup.Food:          GameServicesManager.instance.ReportEvent(EventHandle.BoughtPowerup_Food);           break;
                case Powerup.ChewToy:       GameServicesManager.instance.ReportEvent(EventHandle.BoughtPowerup_ChewToys);       break;
                case Powerup.Trainers:      GameServicesManager.instance.ReportEvent(EventHandle.BoughtPowerup_Trainers);       break;
                case Powerup.Shield:        GameServicesManager.instance.ReportEvent(EventHandle.BoughtPowerup_Shield);         break;
                case Powerup.Turbo:         GameServicesManager.instance.ReportEvent(EventHandle.BoughtPowerup_Turbo);          break;
                case Powerup.CoinFrenzy:    GameServicesManager.instance.ReportEvent(EventHandle.BoughtPowerup_CoinFrenzy);     break;
                case Powerup.ItemFrenzy:    GameServicesManager.instance.ReportEvent(EventHandle.BoughtPowerup_ItemFrenzy);     break;
            }
		}

		switch (item.transactionType)
		{
		case TransactionType.Coins:
			// GameSession is charged at once; ModifyBank only animates the displayed coins toward
			// the new total.
			session.coinage -= item.cost;
			ModifyBank(-item.cost);
			break;
		case TransactionType.Gems:
			session.gems -= item.cost;
			ModifyGemBank(-item.cost);
			break;
		case TransactionType.IAP:
			// The outcome arrives later through ProcessPurchase or OnPurchaseFailed, both of which
			// clear this flag.
			m_PurchaseInProgress = true;
			m_Controller.InitiatePurchase(item.billingID);
			break;
		}
		
		AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
		// Refreshes the counter, affordability and pending group after the change.
		SelectIndex();
    }

    public void OnButtonPressSelectLeft()
    {
        if (m_Handled == true)
            return;
        if (m_Index > 0)
        {
            m_Index--;
            SelectIndex();
        }
        AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
    }

    public void OnButtonPressSelectRight()
    {
        if (m_Handled == true)
            return;
        // Bounded by maxIndex, so without billing the selection stops before the last four items.
        if (m_Index < maxIndex)
        {
            m_Index++;
            SelectIndex();
        }
        AudioManager.instance.PlayEffect(AudioManager.SoundEffect.ButtonHit);
    }

    /// <summary>
    /// Restarts the coin animation from the value currently shown and adds to the existing target,
    /// so a second purchase mid-animation continues smoothly.
    /// </summary>
    private void ModifyBank(int amount)
    {
        StopCoroutine("ModifyBank_Coroutine");
        AudioManager.instance.PlayLoopingEffect(AudioManager.SoundEffect.CoinLoop);
		m_BankPulser.loop = true;
        m_BankPulser.Pulse();
        m_SourceCoinage = m_Coinage;
        m_TargetCoins += amount;
        StartCoroutine("ModifyBank_Coroutine");
    }

    /// <summary>
    /// Interpolates over two seconds of unscaled time (0.5 per second), so it also advances when
    /// the time scale is zero. Example: going from 1000 to 700, at lerp 0.25 the text shows 925,
    /// and the last step snaps to the target.
    /// </summary>
    private IEnumerator ModifyBank_Coroutine()
    {
        float lerp = 0.0f;
        while (lerp < 1.0f)
        {
            yield return null;
            lerp += Time.unscaledDeltaTime * 0.5f;
            if (lerp >= 1.0f)
            {
                m_Coinage = m_TargetCoins;   
            }
            else
            {
                m_Coinage = (int)Mathf.Lerp(m_SourceCoinage, m_TargetCoins, lerp);
            }
            m_BankText.text = m_Coinage.ToString();
        }
        // Ends the looping pulse and sound started by ModifyBank.
        m_BankPulser.Stop();
		m_BankPulser.loop = false;
		AudioManager.instance.StopLoopingEffect();
    }	

    /// <summary>
    /// Adds to the gem target and restarts the stepper, which continues from the gems currently
    /// shown.
    /// </summary>
    private void ModifyGemBank(int amount)
    {
        StopCoroutine("ModifyGemBank_Coroutine");
        m_TargetGems += amount;
        StartCoroutine("ModifyGemBank_Coroutine");
    }

    /// <summary>
    /// Moves one gem every 0.1 seconds with a sound and a pulse each step, counting up or down, so
    /// gaining 25 gems takes 2.5 seconds.
    /// </summary>
    private IEnumerator ModifyGemBank_Coroutine()
    {
        while (m_Gems != m_TargetGems)
        {
			yield return new WaitForSeconds(0.1f);
			AudioManager.instance.PlayEffect(AudioManager.SoundEffect.Gem);
            if (m_Gems < m_TargetGems)
            	m_Gems++;
            else
            	m_Gems--;
            m_GemBankText.text = m_Gems.ToString();
            m_GemBankPulser.Pulse();
        }
    }

	//----- unity IAP Callbacks -----
	void Awake()
	{
		// Billing starts when the panel object wakes, before it is first shown, so prices can be
		// ready by then.
		InitialisePurchasing();
	}

    /// <summary>
    /// Public so the retry button can start initialisation again. It registers four consumable
    /// products under store-agnostic ids, mapping coins_large and gems_large to coins_medium and
    /// gems_medium on Google Play. The result arrives asynchronously through OnInitialized or
    /// OnInitializeFailed.
    /// </summary>
    public void InitialisePurchasing()
    {
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey("GOOGLE_PLAY_PUBLIC_KEY");
        builder.AddProduct("coins_small", ProductType.Consumable, new IDs()
        {
            { "coins_small", GooglePlay.Name },
            { "coins_small", AppleAppStore.Name },
            { "coins_small", WinRT.Name },
        });
        builder.AddProduct("coins_large", ProductType.Consumable, new IDs()
        {
            { "coins_medium", GooglePlay.Name },
            { "coins_large", AppleAppStore.Name },
            { "coins_large", WinRT.Name },
        });
        builder.AddProduct("gems_small", ProductType.Consumable, new IDs()
        {
            { "gems_small", GooglePlay.Name },
            { "gems_small", AppleAppStore.Name },
            { "gems_small", WinRT.Name },
        });
        builder.AddProduct("gems_large", ProductType.Consumable, new IDs()
        {
            { "gems_medium", GooglePlay.Name },
            { "gems_large", AppleAppStore.Name },
            { "gems_large", WinRT.Name },
        });
		UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Keeps the controller for later purchases and the Apple extension for RestorePurchases, makes
    /// the IAP items reachable through maxIndex, and caches localized prices and descriptions.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_Controller = controller;
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
		m_BillingAvailable = true;
		m_BillingInitFailed = false;
        
		Debug.Log("Available items:");
		// Logs only products the store marks purchasable; the caching loop below takes all of
		// them.
		foreach (var item in controller.products.all)
		{
			if (item.availableToPurchase)
			{
				Debug.Log(string.Join(" - ",
					new[]
					{
						item.metadata.localizedTitle,
						item.metadata.localizedDescription,
						item.metadata.isoCurrencyCode,
						item.metadata.localizedPrice.ToString(),
						item.metadata.localizedPriceString
					}));
			}
		}

        for (int i =0; i < m_Controller.products.all.Length; i++)
        {
            var item = m_Controller.products.all[i];
            // Keyed by the store-agnostic id, matching the billingID lookups in SelectIndex.
            m_PriceStrings.Add(item.definition.id, item.metadata.localizedPriceString);
            m_Descriptions.Add(item.definition.id, item.metadata.localizedDescription);
        }
    }

	/// <summary>
	/// Credits GameSession for the purchased pack even when the store panel is not visible, and
	/// animates the bank only while this panel is active and not being left. Returning Complete
	/// tells Unity IAP the purchase is finished.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
		Debug.Log("Receipt: " + e.purchasedProduct.receipt);
        GameSession session = GameSession.instance;
        switch (e.purchasedProduct.definition.id)
        {
            case "coins_small":     
				// Example: coins_small adds 750 coins to the session and, on screen, starts a
				// 750-coin count-up.
				session.coinage += 750;
				if ((m_Handled == false) && (isActiveUIPanel == true))
				{
					ModifyBank(750);
				}
				GameServicesManager.instance.ReportEvent(EventHandle.BoughtCoins, 750);
				break;
            case "coins_large":     
				session.coinage += 2000;
				if ((m_Handled == false) && (isActiveUIPanel == true))
				{
					ModifyBank(2000);
				}
				GameServicesManager.instance.ReportEvent(EventHandle.BoughtCoins, 2000);
				break;
            case "gems_small":
				session.gems += 10;
				if ((m_Handled == false) && (isActiveUIPanel == true))
				{
					ModifyGemBank(10);
				}
				GameServicesManager.instance.ReportEvent(EventHandle.BoughtGems, 10);
				break;
            case "gems_large":
				session.gems += 25;
				if ((m_Handled == false) && (isActiveUIPanel == true))
				{
					ModifyGemBank(25);
				}
				GameServicesManager.instance.ReportEvent(EventHandle.BoughtGems, 25);
                break;
            // Unrecognised ids grant nothing but still complete the purchase.
            default: break;
        }
		
		m_PurchaseInProgress = false;
        SelectIndex();
        return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// Shows a reason-specific dialog whose close returns to the store, while a user cancel stays
	/// silent. In every case it clears the pending flag and redraws the panel.
	/// </summary>
	public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
	{
		Debug.Log("Purchase failed: " + item.definition.id);
		Debug.Log(r);
		
		switch (r)
		{
		case PurchaseFailureReason.ExistingPurchasePending:
			UIPanelDialog.ShowDialog("Your purchase failed because an existing purchase is still pending.", delegate { InterfaceManager.instance.SetState(UIPanelHandle.StoreMenu); });
			break;
		case PurchaseFailureReason.PaymentDeclined:
			UIPanelDialog.ShowDialog("Your purchase failed because payment was declined.", delegate { InterfaceManager.instance.SetState(UIPanelHandle.StoreMenu); });
			break;
		case PurchaseFailureReason.ProductUnavailable:
			UIPanelDialog.ShowDialog("Your purchase failed because the product was not available. Please check the game is up to date, and if so then contact the developer via support@studio.example", delegate { InterfaceManager.instance.SetState(UIPanelHandle.StoreMenu); });
			break;
		case PurchaseFailureReason.PurchasingUnavailable:
			UIPanelDialog.ShowDialog("Billing is unavailable. Are you connected to the internet, or is billing disabled in your device settings?", delegate { InterfaceManager.instance.SetState(UIPanelHandle.StoreMenu); });
			break;
		case PurchaseFailureReason.SignatureInvalid:
			UIPanelDialog.ShowDialog("Your purchase failed during signature validation.", delegate { InterfaceManager.instance.SetState(UIPanelHandle.StoreMenu); });
			break;
		case PurchaseFailureReason.Unknown:
			UIPanelDialog.ShowDialog("Your purchase failed. The reason is unknown. Sorry for the inconvenience.", delegate { InterfaceManager.instance.SetState(UIPanelHandle.StoreMenu); });
			break;
		case PurchaseFailureReason.UserCancelled:
			break;
		}

		m_PurchaseInProgress = false;
		SelectIndex();

	}

	/// <summary>
	/// Marks billing unavailable, which hides the last four items through maxIndex, and shows the
	/// retry button. Only PurchasingUnavailable shows the player a dialog.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		m_BillingAvailable = false;
		m_BillingInitFailed = true;
		m_InitPurchasingButton.SetActive(true);
		Debug.Log("Billing failed to initialize!");
		switch (error)
		{
			case InitializationFailureReason.AppNotKnown:
				Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
				break;
			case InitializationFailureReason.PurchasingUnavailable:
				Debug.Log("Billing disabled");
				UIPanelDialog.ShowDialog("Billing is unavailable. Are you connected to the internet, or is billing disabled in your device settings?", delegate { InterfaceManager.instance.SetState(UIPanelHandle.StoreMenu); });
				break;
			case InitializationFailureReason.NoProductsAvailable:
				Debug.Log("No products available for purchase!");
				break;
		}

	}
	
	/// <summary>
	/// Uses m_AppleExtensions, which is set only in OnInitialized, so billing must have initialised
	/// first. The pending flag blocks IAP purchases until OnTransactionsRestored runs.
	/// </summary>
	public void RestorePurchases()
	{
		m_PurchaseInProgress = true;
		m_AppleExtensions.RestoreTransactions(OnTransactionsRestored);
	}
	
	private void OnTransactionsRestored(bool success)
	{
		m_PurchaseInProgress = false;
		Debug.Log("Transactions restored: " + success);
		if (success == false)
		{
			// Only a failure is reported to the player; success is just logged.
			UIPanelDialog.ShowDialog("Failed to restore purchases. Is your device connected to the internet?", delegate { InterfaceManager.instance.SetState(UIPanelHandle.StoreMenu); });
		}
	}
	
	private void OnDeferred(Product item)
	{
		Debug.Log("Purchase deferred: " + item.definition.id);
	}
}
