// This file is only responsible for the in-game clickable items in the store menu.

using System;
using System.Collections.Generic;
using Rewards;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives one store entry. Setup fills its labels, sale or extra-info panels, bonus rows and one
/// spend button from a StoreItemDefinition. The purchase handlers then track the resulting buy, and
/// Setup runs again once a purchase succeeds.
/// </summary>
public class StoreItem : MonoBehaviour 
{
	/// <summary>
	/// Only one of the two spend buttons is ever active. Setup picks the real-money button when the
	/// currency is "RM" and this premium button for every other currency.
	/// </summary>
	[SerializeField] private CurrencySpendButton premiumSpendButton = null;
	[SerializeField] private CurrencySpendButton realMoneySpendButton = null;
	[SerializeField] private Image rewardImage = null;
	[SerializeField] private Text nameLabel = null;
	[SerializeField] private Text descLabel = null;

	/// <summary>
	/// Shared by both the sale path and the extra-info path in Setup. The Heron and Lemur checks
	/// also hide it.
	/// </summary>
	[SerializeField] GameObject saleHolder = null;
	[SerializeField] GameObject saleInfoHolder = null;
	[SerializeField] Text saleTimer = null;
	[SerializeField] Text saleDesc = null;
	[SerializeField] Text saleDesc2 = null;
	[SerializeField] Text saleOldPrice = null;
	[SerializeField] GameObject saleSlash = null;

	[SerializeField] GameObject extraHolder = null;
	[SerializeField] Text extraDesc = null;
	[SerializeField] Text extraDesc2 = null;

	[SerializeField] GameObject bonus1Holder = null;
	[SerializeField] Text bonus1Text = null;
	[SerializeField] Image bonus1Icon = null;

	[SerializeField] GameObject bonus2Holder = null;
	[SerializeField] Text bonus2Text = null;
	[SerializeField] Image bonus2Icon = null;

	[SerializeField] GameObject bonus3Holder = null;
	[SerializeField] Text bonus3Text = null;
	[SerializeField] Image bonus3Icon = null;	
	
	/// <summary>
	/// Set by Setup and read by every later handler. Update, UpdateSaleTimer and the purchase flow
	/// all depend on Setup having run first.
	/// </summary>
	private StoreItemDefinition m_definition;
	/// <summary>
	/// Holds the saved progress for the active sale, including its start time and completed flag.
	/// It stays null when no save exists for the sale id, and UpdateSaleTimer then does nothing.
	/// </summary>
	SaleProgress saleSave;
	private StoreMenu menuRef;

	/// <summary>
	/// Hides the optional panels: sale, sale info, the three bonus rows and extra info. The spend
	/// buttons and the sale timer object are left as they are.
	/// </summary>
	public void DefaultState()
	{
		saleHolder.SetActive(false);
		saleInfoHolder.SetActive(false);
		bonus1Holder.SetActive(false);
		bonus2Holder.SetActive(false);
		bonus3Holder.SetActive(false);
		extraHolder.SetActive(false);
	}

	/// <summary>
	/// Refreshes the countdown every frame, but only for an active sale with a positive duration.
	/// Once UpdateSaleTimer clears saleActive, this stops calling it.
	/// </summary>
	void Update()
	{
		if (GameSystem.TimeRequested) return;
		if (m_definition == null) return;
		if (!m_definition.saleActive) return;
		if (m_definition.saleInfo.saleData.time <= 0) return;
		UpdateSaleTimer();
	}
	
	/// <summary>
	/// The sale ends saleData.time minutes after saleSave.startTime, measured against server time.
	/// For example, a start of 10:00 with time 90 gives an end of 11:30. At a server time of
	/// 11:29:30 that leaves 30 seconds.
	/// </summary>
	void UpdateSaleTimer()
	{
		if (saleSave == null) return;
		if (m_definition == null) return;
		DateTime saleEnd = saleSave.startTime.AddMinutes(m_definition.saleInfo.saleData.time);
		TimeSpan saleLeft = saleEnd.Subtract(GameSystem.GetRealServerDateTime());
		int saleLeftSeconds = (int)saleLeft.TotalSeconds;
		// A negative remainder, or a sale already marked completed, is clamped to 0. The sale
		// panels are then reset and the definition is marked inactive, so the timer shows zero and
		// Update stops ticking.
		if (saleLeftSeconds <= 0 || saleSave.completed)
		{
			saleLeftSeconds = 0;
			DefaultState();
			m_definition.saleActive = false;
		}
		saleTimer.text = Utils.Localize("Sale_TimeLeft", Utils.SecondsToString(saleLeftSeconds));
	}
	
	/// <summary>
	/// Can be called again on the same object. The purchase handlers rerun it with the stored
	/// definition, so ownership caps are rechecked after a buy. Calling DefaultState first clears
	/// panels left over from the previous state.
	/// </summary>
	public void Setup(StoreItemDefinition item, Sprite image, StoreMenu menu)
	{
		DefaultState();
		m_definition = item;
		menuRef = menu;
		if (item.saleActive)
		{
			// A missing save is only logged here. Setup carries on, and the timer text is never
			// filled in.
			saleSave = GameSave.GetSaleProgressSave(item.saleInfo.id);
			if (saleSave == null) DebugTool.LogError("no save for existing sale " + item.saleInfo.id);
			
			saleHolder.SetActive(item.saleActive);
			saleInfoHolder.SetActive(item.saleActive);
			if (item.saleInfo.saleData.time > 0)
			{
				saleTimer.gameObject.SetActive(true);
				UpdateSaleTimer();
			}
			else
			{
				saleTimer.gameObject.SetActive(false);
			}
			// The struck-through original price is shown only when the sale supplies
			// replaceWithIap.
			if (!string.IsNullOrEmpty(item.saleInfo.saleData.replaceWithIap))
			{
				saleOldPrice.text = item.saleInfo.originalPrice;
				saleSlash.SetActive(true);
				saleOldPrice.gameObject.SetActive(true);
			}
			else
			{
				saleSlash.SetActive(false);
				saleOldPrice.gameObject.SetActive(false);
			}
			// English shows the raw data text directly. Other languages look up a key built from
			// the sale id plus a suffix, with the raw text passed as the second argument.
			if (I2.Loc.LocalizationManager.CurrentLanguage == "English")
			{
				saleDesc.text = item.saleInfo.saleData.line1;
				saleDesc2.text = item.saleInfo.saleData.line2;
			}
			else
			{
				saleDesc.text = Utils.TryLocalize(item.saleInfo.id + "_line1", item.saleInfo.saleData.line1);
				saleDesc2.text = Utils.TryLocalize(item.saleInfo.id + "_line2", item.saleInfo.saleData.line2);
			}
			if (item.saleInfo.saleData.bonus.Count > 0)
			{
				// Bonus strings that fail to parse are dropped, so the list stays compact. Rows
				// fill from index 0, and any bonuses past the third are not shown.
				List<Bonus> bonusList = new List<Bonus>();
				for(int i=0; i < item.saleInfo.saleData.bonus.Count; i++)
				{
					DebugTool.Log("get bonus for sale " + item.saleInfo.id + " " + item.saleInfo.saleData.bonus[i]);
					Bonus thisBonus = DataStorage.ParseBonusString(item.saleInfo.saleData.bonus[i]);
					if (thisBonus != null) bonusList.Add(thisBonus);
				}
				if (bonusList.Count >= 3)
				{
					bonus3Holder.SetActive(true);
					bonus3Icon.sprite = StoreMenu.GetSpriteForBonusIcon(bonusList[2].rewardItem);
					bonus3Icon.SetNativeSize();
					bonus3Text.text = StoreMenu.GetTextForBonusItem(bonusList[2]);
				}
				if (bonusList.Count >= 2)
				{
					bonus2Holder.SetActive(true);
					bonus2Icon.sprite = StoreMenu.GetSpriteForBonusIcon(bonusList[1].rewardItem);
					bonus2Icon.SetNativeSize();
					bonus2Text.text = StoreMenu.GetTextForBonusItem(bonusList[1]);
				}
				if (bonusList.Count >= 1)
				{
					bonus1Holder.SetActive(true);
					bonus1Icon.sprite = StoreMenu.GetSpriteForBonusIcon(bonusList[0].rewardItem);
					bonus1Icon.SetNativeSize();
					bonus1Text.text = StoreMenu.GetTextForBonusItem(bonusList[0]);
				}
			}
		}
		else
		{
			// Items with no sale show the extra-info panel only when extraInfo1 is non-empty. That
			// panel reuses saleHolder as its container.
			DebugTool.Log("extra info " + item.id + " " + item.extraInfo1);
			if (!string.IsNullOrEmpty(item.extraInfo1))
			{
				saleHolder.SetActive(true);
				extraHolder.SetActive(true);
				if (I2.Loc.LocalizationManager.CurrentLanguage == "English")
				{
					extraDesc.text = item.extraInfo1;
					extraDesc2.text = item.extraInfo2;
				}
				else
				{
					extraDesc.text = Utils.TryLocalize(item.id + "_extraInfo1", item.extraInfo1);
					extraDesc2.text = Utils.TryLocalize(item.id + "_extraInfo2", item.extraInfo2);
				}
			}
		}
		// Both buttons are hidden first so that at most one is turned back on below.
		premiumSpendButton.gameObject.SetActive(false);
		realMoneySpendButton.gameObject.SetActive(false);

		// Starts true. Only the category checks below can clear it, and for potions the check
		// result is assigned directly.
		bool showButton = true;
		var serverCount = 0;
		// Only the first item reward is checked against the server inventory. Definitions with no
		// item rewards skip every availability check.
		if (m_definition.itemRewards.Count > 0)
		{
			var itemId = m_definition.itemRewards[0];
			serverCount = GameSave.GetServerInventoryItemCount(itemId);
			// The category comes from a substring of the id, tested in order: totem, heron or
			// lemur, then villager. Only after those does itemClass "potion" apply, so an id that
			// matches an earlier test never reaches a later one.
			if (m_definition.id.Contains("totem"))
			{
				DebugTool.LogWarning("Totem max " + GameSettings.totem1Max + " " + GameSettings.totem2Max + " " + GameSettings.totem3Max + " " + GameSettings.totem4Max + " " + GameSettings.totem5Max);
				switch (itemId)
				{
					case "Totem1":
						if (serverCount >= GameSettings.totem1Max)
						{
							showButton = false;
						}
						break;
					case "Totem2":
						if (serverCount >= GameSettings.totem2Max)
						{
							showButton = false;
						}
						break;
					case "Totem3":
						if (serverCount >= GameSettings.totem3Max)
						{
							showButton = false;
						}
						break;
					case "Totem4":
						if (serverCount >= GameSettings.totem4Max)
						{
							showButton = false;
						}
						break;
					case "Totem5":
						// Totems granted by triggered collections and by the daily reward are not
						// counted against the cap. For example, with 4 owned, 2 triggered
						// collections and the daily reward triggered, 4 − 3 = 1. A totem5Max of 1
						// then hides the button.
						int collectionTotemCount = 0;
						foreach (var coll in DataStorage.CollectibleCollections)
						{
							if (coll.totem == "Totem5" && GameSave.HasTriggeredOnce(coll.id))
							{
								collectionTotemCount++;
							}
						}
						if (GameSave.HasTriggeredOnce("DailyRewardsTotem"))
						{
							collectionTotemCount ++;
						}
						if (serverCount - collectionTotemCount >= GameSettings.totem5Max)
						{
							showButton = false;
						}
						break;
				}
			}
			else if (m_definition.id.Contains("heron") || m_definition.id.Contains("lemur"))
			{
				switch (itemId)
				{
					case "Heron":
						// Once one is owned, the item becomes a plain card with no panels and no
						// button.
						if (serverCount > 0)
						{
							saleHolder.SetActive(false);
							saleInfoHolder.SetActive(false);
							bonus1Holder.SetActive(false);
							bonus2Holder.SetActive(false);
							bonus3Holder.SetActive(false);
							extraHolder.SetActive(false);
							showButton = false;
						}
						break;
					case "Lemur":
						if (serverCount > 0)
						{
							saleHolder.SetActive(false);
							saleInfoHolder.SetActive(false);
							bonus1Holder.SetActive(false);
							bonus2Holder.SetActive(false);
							bonus3Holder.SetActive(false);
							extraHolder.SetActive(false);
							showButton = false;
						}
						break;
				}
			}
			else if (m_definition.id.Contains("villager"))
			{
				DebugTool.LogWarning("Villager sell item check " + VillagerManager.instance.RoomForVillagers());
				// Hides the button when RoomForVillagers returns zero or less.
				if (VillagerManager.instance.RoomForVillagers() <= 0)
				{
					showButton = false;
				}
			}
			else if (m_definition.itemClass == "potion")
			{
				// Each potion is offered only while it would have an effect right now. Potion ids
				// not listed here keep showing the button.
				switch (itemId)
				{
					case "PotionHealth":
						showButton = ShouldHealthPotionBeSellable();
						break;

					case "PotionAging":
						showButton = ShouldAgingPotionBeSellable();
						break;

					case "PotionCuring":
						showButton = ShouldCuringPotionBeSellable();
						break;

					case "PotionGather":
						showButton = ShouldGatherPotionBeSellable();
						break;
				}
			}
		}
		DebugTool.Log("set button currency " + item.currency + " ?? ");
		if (item.currency == "RM" && showButton)
		{
			DebugTool.Log("GPIAB set real currency " + item.currency + " " + item.realMoneyCost);
			realMoneySpendButton.m_currency = "RM";
			// The displayed cost is converted and rounded up. For example, a cost of 5 with
			// UsdExchangeInverse 1.5 gives 7.5, shown as 8.
			realMoneySpendButton.m_cost = Mathf.CeilToInt(item.cost * menu.UsdExchangeInverse);
			realMoneySpendButton.m_currencyOffset = menu.CurrencyOffset;
			realMoneySpendButton.m_userCurrency = menu.UserCurrency;
			realMoneySpendButton.m_realMoneyCost = item.realMoneyCost;
			realMoneySpendButton.m_reason = "Buy " + item.id;
			realMoneySpendButton.m_id = item.id;
			realMoneySpendButton.gameObject.SetActive(true);
			realMoneySpendButton.Setup();
		}
		else if (showButton)
		{
			premiumSpendButton.m_currency = item.currency;
			premiumSpendButton.m_cost = item.cost;
			// Soft currencies use no conversion: an offset of 1 and no user currency string.
			premiumSpendButton.m_currencyOffset = 1;
			premiumSpendButton.m_userCurrency = string.Empty;
			premiumSpendButton.m_reason = "Buy " + item.id;
			premiumSpendButton.m_id = item.id;
			premiumSpendButton.gameObject.SetActive(true);
			premiumSpendButton.Setup();
		}
		else
		{
			premiumSpendButton.gameObject.SetActive(false);
			realMoneySpendButton.gameObject.SetActive(false);
		}

		// Each label and the image are optional. A null reference skips that part.
		if (nameLabel != null)
		{
			if (I2.Loc.LocalizationManager.CurrentLanguage == "English")
			{
				nameLabel.text = item.name;
			}
			else if (item.id.Contains("vvo2.lemur"))
			{
				nameLabel.text = Utils.TryLocalize("Lemur_name", item.name);
			}
			else if (item.id.Contains("vvo2.heron"))
			{
				nameLabel.text = Utils.TryLocalize("Heron_name", item.name);
			}
			else
			{
				nameLabel.text = Utils.TryLocalize(item.id + "_name", item.name);
			}
		}

		if (descLabel != null)
		{
			// The sale description override applies only while the sale is active and the override
			// is non-empty. Otherwise the item's own description is used.
			if (item.saleActive && !string.IsNullOrEmpty(item.saleInfo.saleData.descOverride))
			{
				if (I2.Loc.LocalizationManager.CurrentLanguage == "English")
				{
					descLabel.text = item.saleInfo.saleData.descOverride;
				}
				else
				{
					descLabel.text = Utils.TryLocalize(item.saleInfo.id + "_saleDesc", item.saleInfo.saleData.descOverride);
				}
			}
			else
			{
				if (I2.Loc.LocalizationManager.CurrentLanguage == "English")
				{
					descLabel.text = item.description;
				}
				else if (item.id.Contains("vvo2.lemur"))
				{
					descLabel.text = Utils.TryLocalize("Lemur_desc", item.description);
				}
				else if (item.id.Contains("vvo2.heron"))
				{
					descLabel.text = Utils.TryLocalize("Heron_desc", item.description);
				}
				else
				{
					descLabel.text = Utils.TryLocalize(item.id + "_desc", item.description);
				}
			}				
		}

		if (rewardImage != null)
		{
			rewardImage.sprite = image;
			rewardImage.SetNativeSize();
		}
	}

	private static bool ShouldHealthPotionBeSellable()
	{
		return !VillagerManager.instance.AllVillagersAtMaxHealth();
	}

	private static bool ShouldAgingPotionBeSellable()
	{
		return VillagerManager.instance.AnyChildVillagers();
	}

	private static bool ShouldCuringPotionBeSellable()
	{
		return VillagerManager.instance.GetRandomSickVillager() != null;
	}

	private static bool ShouldGatherPotionBeSellable()
	{
		return Island.instance.AnyGatherableResourcesRegenerating();
	}
	
	/// <summary>
	/// Opens the "iapBuy" blocker. Each outcome handler later hides it, and a shortfall replaces it
	/// with the failed alert. For "RM", all four handlers are attached before OnPurchase is called,
	/// so an immediate result is still caught.
	/// </summary>
	public void HandlePurchaseButtonClicked()
	{
		DebugTool.LogWarning("purchase button clicked " + m_definition.id);
		AlertPop.ShowBlocker("iapBuy", "AP_Transaction_Title", "AP_Transaction_Msg");
		if (m_definition.currency == "RM")
		{
			EventManager.InAppPurchase.PurchaseFailed += InAppPurchase_PurchaseFailed;
			EventManager.InAppPurchase.PurchaseCancelled += InAppPurchase_PurchaseCancelled;
			EventManager.Cloud.ItemsPurchased += HandleItemPurchased;
			EventManager.InAppPurchase.PurchaseSuccessful += HandlePurchaseSuccessful;
			EventManager.InAppPurchase.OnPurchase(m_definition.id);
		}
		else
		{
			var coins = GameSave.GetCurrency(m_definition.currency);
			// Affordability is checked against the button's cost. A shortfall in any currency shows
			// the failed alert, which replaces the blocker opened above.
			if (coins < premiumSpendButton.Cost)
			{
				DebugTool.Log("Can't afford purchase " + m_definition.currency + " " + m_definition.cost + " " + coins);
				HandleFailedPurchase();
			}
			else
			{
				// Subscribing before the request ensures a synchronous ItemsPurchased callback
				// still reaches HandleItemPurchased.
				EventManager.Cloud.ItemsPurchased += HandleItemPurchased;
				EventManager.Cloud.OnPurchaseItem(m_definition);
			}
		}
	}

	/// <summary>
	/// Detaches the three store handlers but leaves ItemsPurchased attached. HandleItemPurchased
	/// therefore still runs when the cloud reports the items, and it unsubscribes itself.
	/// </summary>
	private void HandlePurchaseSuccessful(string id, string data, string sig)
	{
		EventManager.InAppPurchase.PurchaseSuccessful -= HandlePurchaseSuccessful;
		EventManager.InAppPurchase.PurchaseFailed -= InAppPurchase_PurchaseFailed;
		EventManager.InAppPurchase.PurchaseCancelled -= InAppPurchase_PurchaseCancelled;
		if (rewardImage != null)
		{
			Setup(m_definition, rewardImage.sprite, menuRef);
		}
		else
		{
			Setup(m_definition, null, menuRef);
		}
		AlertPop.Hide("iapBuy");
	}

	/// <summary>
	/// Rebuilds the card so ownership caps reflect the new inventory, then detaches itself and
	/// removes the blocker. Closing the menu is left to HandleValidPurchase.
	/// </summary>
	private void HandleItemPurchased(List<ServerInventoryItem> obj)
	{
		if (rewardImage != null)
		{
			Setup(m_definition, rewardImage.sprite, menuRef);
		}
		else
		{
			Setup(m_definition, null, menuRef);
		}
		EventManager.Cloud.ItemsPurchased -= HandleItemPurchased;
		AlertPop.Hide("iapBuy");
		HandleValidPurchase();
	}
	
	/// <summary>
	/// Detaches all four handlers so a purchase that finishes after this object is destroyed does
	/// not call into it.
	/// </summary>
	private void OnDestroy()
	{ 
		EventManager.InAppPurchase.PurchaseFailed -= InAppPurchase_PurchaseFailed;
		EventManager.Cloud.ItemsPurchased -= HandleItemPurchased;
		EventManager.InAppPurchase.PurchaseSuccessful -= HandlePurchaseSuccessful;
		EventManager.InAppPurchase.PurchaseCancelled -= InAppPurchase_PurchaseCancelled;
	}
	
	/// <summary>
	/// Shows the failed alert, then hides the blocker. All handlers are detached first, so a later
	/// event for this purchase is ignored.
	/// </summary>
	private void InAppPurchase_PurchaseFailed(string productId, string error) 
	{
		EventManager.InAppPurchase.PurchaseFailed -= InAppPurchase_PurchaseFailed;
		EventManager.InAppPurchase.PurchaseSuccessful -= HandlePurchaseSuccessful;
		EventManager.InAppPurchase.PurchaseCancelled -= InAppPurchase_PurchaseCancelled;
		EventManager.Cloud.ItemsPurchased -= HandleItemPurchased;
		HandleFailedPurchase();
		AlertPop.Hide("iapBuy");
	}

	/// <summary>
	/// A cancel detaches the handlers and hides the blocker without showing any alert.
	/// </summary>
	private void InAppPurchase_PurchaseCancelled(string productId)
	{
		EventManager.InAppPurchase.PurchaseFailed -= InAppPurchase_PurchaseFailed;
		EventManager.InAppPurchase.PurchaseSuccessful -= HandlePurchaseSuccessful;
		EventManager.InAppPurchase.PurchaseCancelled -= InAppPurchase_PurchaseCancelled;
		EventManager.Cloud.ItemsPurchased -= HandleItemPurchased;
		AlertPop.Hide("iapBuy");
	}
	
	/// <summary>
	/// Closing the menu after a purchase applies only to non-"RM" purchases, and only when the open
	/// tab has closeAfterPurchase set.
	/// </summary>
	public void HandleValidPurchase()
	{
		if (m_definition.currency != "RM")
		{
			if (StoreMenu.CheckOpen() && StoreMenu.CurrentTab.closeAfterPurchase)
			{
				MenuController.Hide();
			}
		}
	}

	/// <summary>
	/// Sends the store purchase request by id, closes the menu if the current tab asks for it, then
	/// shows the delayed alert.
	/// </summary>
	public void HandleDelayedPurchase()
	{
		EventManager.Store.OnStorePurchaseRequest(m_definition.id);
		if (StoreMenu.CheckOpen() && StoreMenu.CurrentTab.closeAfterPurchase)
		{
			MenuController.Hide();
		}
		
		AlertPop.ShowAlert("delayed", "AP_Store_Delayed_Title", "AP_Store_Delayed_Msg");
	}
	
	/// <summary>
	/// A "LS" shortfall offers a confirm prompt instead of a plain alert. Choosing button 0 closes
	/// the menu and opens the LavaStone store tab with the "notEnough" context.
	/// </summary>
	public void HandleFailedPurchase()
	{
		if (m_definition.currency == "LS")
		{
			AlertPop.ShowConfirmCancel("failed", "AP_Lavastone_NotEnough_Title", "AP_Lavastone_NotEnough_Msg", (id, button) =>
				{
					if (button == 0)
					{
						MenuController.Hide();
						EventManager.Store.OnOpenStore("LavaStone", "notEnough");
					}
				});
		}
		else
		{
			AlertPop.ShowAlert("failed", "AP_Store_Failed_Title", "AP_Store_Failed_Msg");
		}
	}
}
