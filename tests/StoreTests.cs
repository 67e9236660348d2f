/*
 * Covers the gift button, the advert bonus on the game over panel, and the store. Saved values are
 * written to PlayerPrefsElite before Boot or Restart, so the session loads them. Store and
 * GameOver are the shared steps: Store walks right through the items and returns the last screen,
 * and GameOver runs a race with a set coin count through to the game over panel. Flags on
 * Advertisement and PurchasingStandIn choose how adverts and purchases answer. The waits let the
 * bank counters finish counting before the text is read.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

public class StoreTests : GameTest
{
	private const string RIGHT = "press UIPanelStore.OnButtonPressSelectRight";
	private const string BUY = "press UIPanelStore.OnButtonPressPurchase";

	[Fact]
	public void GiftButtonAfterTheFirstRaceGivesAPowerupShownOnTheGiftPanelOnce()
	{
		PlayerPrefsElite.SetInt("raceCount", 1);
		Boot();
		Assert.Contains("GiftButton", Do("screen"));

		string screen = Do("press UIPanelStart.OnButtonPressGift");
		Assert.Equal(UIPanelHandle.GiftItem, InterfaceManager.instance.state);
		Assert.Contains("Icons <Food>", screen);
		Assert.Contains("DescriptionText: Food: your stamina refills faster for a while.", screen);
		// The gift is one Food powerup, and the back press removes the button for good, as the
		// check after Restart confirms.
		Assert.Equal(1, GameSession.instance.powerups.GetAvailablePowerups(Powerup.Food));

		Assert.DoesNotContain("GiftButton", Do("back"));
		Assert.Equal(UIPanelHandle.StartMenu, InterfaceManager.instance.state);
		Restart();
		Assert.DoesNotContain("GiftButton", Do("screen"));
	}

	[Fact]
	public void GiftsGiveCoinsOrGemsByTheTableThenFiftyCoinsEveryFiftyRaces()
	{
		PlayerPrefsElite.SetInt("raceCount", 6);
		PlayerPrefsElite.SetInt("giftPrev", 5);
		Boot();
		// With raceCount 6 and giftPrev 5 the gift is 100 coins, and the wait lets the bank count
		// up to it.
		Assert.Contains("CashPulser (pulsing)", Do("press UIPanelStart.OnButtonPressGift"));
		Assert.Contains("CashText: 100", Do("wait 2.6"));
		Assert.Equal(100, GameSession.instance.coinage);

		// After that gift, raceCount 7 gives 2 gems, leaving the coins at 100.
		PlayerPrefsElite.SetInt("raceCount", 7);
		Restart();
		Do("press UIPanelStart.OnButtonPressGift");
		Assert.Contains("GemsText: 2", Do("wait 0.3"));
		Assert.Equal(2, GameSession.instance.gems);

		// At 161 races only 49 have passed since giftPrev 112, so there is no button; at 162 the
		// fifty-coin gift takes the bank from 100 to 150.
		PlayerPrefsElite.SetInt("raceCount", 161);
		PlayerPrefsElite.SetInt("giftPrev", 112);
		Restart();
		Assert.DoesNotContain("GiftButton", Do("screen"));
		PlayerPrefsElite.SetInt("raceCount", 162);
		Restart();
		Do("press UIPanelStart.OnButtonPressGift");
		Assert.Contains("CashText: 150", Do("wait 2.6"));
	}

	[Fact]
	public void WatchedAdvertDoublesTheRaceCoinsFromTenAndTheDaysCountIsSaved()
	{
		Boot();
		// Ten race coins earn the doubling bonus, and a fresh day allows five adverts.
		string screen = GameOver(10);
		Assert.Contains("CashText: 10", screen);
		Assert.Contains("AdBonusText: 2x", screen);
		Assert.Contains("AdCountText: 5", screen);

		// A watched advert uses one count and banks 10 × 2 = 20; both values survive Restart.
		Assert.Contains("AdCountText: 4", Do("press UIPanelGameOver.OnButtonPressAdvert"));
		Assert.Contains("BankText: 20", Do("wait 2.6"));
		Assert.Equal(20, GameSession.instance.coinage);
		Restart();
		Assert.Equal(20, GameSession.instance.coinage);
		Assert.Equal(4, GameSession.instance.adCount);
	}

	[Fact]
	public void AdvertAddsTenBelowTenCoinsAndASkippedOneBanksTheRaceWithoutBonus()
	{
		Boot();
		// Nine coins are under ten, so the bonus is a flat ten: 9 + 10 = 19.
		Assert.Contains("AdBonusText: +10", GameOver(9));
		Do("press UIPanelGameOver.OnButtonPressAdvert");
		Assert.Contains("BankText: 19", Do("wait 2.6"));
		Assert.Equal(19, GameSession.instance.coinage);

		Restart();
		// A skipped advert still uses a count, taking it from 4 to 3, but banks only the race
		// coins: 19 + 9 = 28.
		Advertisement.standInResult = ShowResult.Skipped;
		GameOver(9);
		Do("press UIPanelGameOver.OnButtonPressAdvert");
		Assert.Contains("BankText: 28", Do("wait 2.6"));
		Assert.Equal(28, GameSession.instance.coinage);
		Assert.Equal(3, GameSession.instance.adCount);
	}

	[Fact]
	public void AdvertCountIsBackToFiveOnANewDayAndRefusedAtZeroOrWhenNoAdvertIsReady()
	{
		int today = DateTime.Now.DayOfYear;
		// adsNum 0 with adsDay set to today means the count is spent, so the press only pulses the
		// counter, the panel stays on game over and the ten race coins are banked.
		PlayerPrefsElite.SetInt("adsNum", 0);
		PlayerPrefsElite.SetInt("adsDay", today);
		Boot();
		string screen = GameOver(10);
		Assert.Contains("AdCountText: 0", screen);
		Assert.Contains("AdCountPulser (pulsing)", Do("press UIPanelGameOver.OnButtonPressAdvert"));
		Assert.Equal(UIPanelHandle.GameOverMenu, InterfaceManager.instance.state);
		Assert.Equal(10, GameSession.instance.coinage);

		// today % 365 + 1 is always a different day number (day 365 gives 1), so after Restart the
		// count is back to five.
		PlayerPrefsElite.SetInt("adsDay", today % 365 + 1);
		Restart();
		// With no advert ready the counter shows ! and the press is refused, but the race's ten
		// coins still bank: 10 + 10 = 20.
		Advertisement.standInReady = false;
		Assert.Contains("AdCountText: !", GameOver(10));
		Assert.Contains("AdCountPulser (pulsing)", Do("press UIPanelGameOver.OnButtonPressAdvert"));
		Assert.Equal(20, GameSession.instance.coinage);
		Assert.Equal(5, GameSession.instance.adCount);
	}

	[Fact]
	public void StoreSellsPowerupPacksForCoinsOrGemsCountingTheBankDownAndReportingIt()
	{
		PlayerPrefsElite.SetInt("coinage", 250);
		PlayerPrefsElite.SetInt("gems", 3);
		Boot();
		Do("press UIPanelStart.OnButtonPressGameServices");
		Do("press UIPanelScoresRoot.OnSignInButtonPress");
		Do("back");
		// Item 5's quantity is set to 5 before the store opens; the 5x description and the five
		// CoinFrenzy after Restart follow from this.
		Scene.Get<UIPanelStore.StoreItem[]>(Host.Find("UIPanelStore"), "m_Items")[5].quantity = 5;
		Do("press UIPanelStart.OnButtonPressStore");

		// The first item sells Food for coins: 250 - 100 = 150, and its counter reads 3.
		string screen = Do(BUY);
		Assert.Contains("ItemCounter: 3", screen);
		Assert.Contains("BankPulser (pulsing)", screen);
		Assert.Contains("BankText: 150", Do("wait 2.1"));
		// The purchase adds one to the count for that event id.
		Assert.Equal(1, GooglePlayStandIn.events["EVENT_ID_PLACEHOLDER_1"]);

		for(int i = 0; i < 5; i++)
		{
			Do(RIGHT);
		}
		Assert.Contains("DescriptionText: 5x ", Do("screen"));
		// Item 5 is paid for with gems, taking them from 3 to 1.
		Assert.Contains("Icons <CoinFrenzy>", Do(BUY));
		Assert.Contains("GemBankText: 1", Do("wait 0.3"));

		Restart();
		Assert.Equal(150, GameSession.instance.coinage);
		Assert.Equal(1, GameSession.instance.gems);
		Assert.Equal(3, GameSession.instance.powerups.GetAvailablePowerups(Powerup.Food));
		Assert.Equal(5, GameSession.instance.powerups.GetAvailablePowerups(Powerup.CoinFrenzy));
	}

	[Fact]
	public void TooDearPulsesTheBankAlertAndNinetyNineInStockPulsesTheCountAlert()
	{
		PlayerPrefsElite.SetInt("coinage", 149);
		PlayerPrefsElite.SetInt("powerupsFood", 99);
		Boot();
		Do("press UIPanelStart.OnButtonPressStore");
		// With Food at 99 the count alert refuses the buy; the next item costs more than the 149
		// coins, so the bank alert pulses and nothing changes.
		Assert.Contains("CountAlert (pulsing)", Do(BUY));
		Do(RIGHT);
		Assert.Contains("BankAlert (pulsing)", Do(BUY));
		Assert.Equal(149, GameSession.instance.coinage);
		Assert.Equal(99, GameSession.instance.powerups.GetAvailablePowerups(Powerup.Food));
		Assert.Equal(0, GameSession.instance.powerups.GetAvailablePowerups(Powerup.ChewToy));
	}

	[Fact]
	public void RealMoneyPacksShowEmptyStorePricesAndAreAnsweredUnpaidBackToTheStore()
	{
		PlayerPrefsElite.SetInt("coinage", 40);
		Boot();
		Do("press UIPanelStart.OnButtonPressStore");
		// Seven steps right reach a coin pack sold for real money, whose price line is empty.
		string screen = Store(7);
		Assert.Contains("Icons <coins_small>", screen);
		Assert.Contains("  PriceTextReal: " + Environment.NewLine, screen);

		// An unpaid purchase answers with a declined dialog, and its yes returns to the store with
		// the bank still at 40.
		Assert.Contains("payment was declined", Do(BUY));
		Assert.Equal(UIPanelHandle.DialogPopup, InterfaceManager.instance.state);
		Do("press UIPanelDialog.OnButtonPressYes");
		Assert.Equal(UIPanelHandle.StoreMenu, InterfaceManager.instance.state);
		Assert.Equal(40, GameSession.instance.coinage);

		// A restore that succeeds stays in the store; with restoreFails set, it shows a failure
		// message.
		Do("press UIPanelStore.RestorePurchases");
		Assert.Equal(UIPanelHandle.StoreMenu, InterfaceManager.instance.state);
		PurchasingStandIn.restoreFails = true;
		Assert.Contains("Failed to restore purchases", Do("press UIPanelStore.RestorePurchases"));
		Assert.Equal(40, GameSession.instance.coinage);
	}

	[Fact]
	public void PacksThatATestPaysForAddTheirCoinsOrGems()
	{
		Boot();
		Do("press UIPanelStart.OnButtonPressStore");
		Store(7);
		for(int i = 0; i < 4; i++)
		{
			// payNextPurchase is set before each buy, so each of the four packs from item 7 on is
			// paid and adds its coins or gems.
			PurchasingStandIn.payNextPurchase = true;
			Do(BUY);
			Do(RIGHT);
		}
		Assert.Equal(2750, GameSession.instance.coinage);
		Assert.Equal(35, GameSession.instance.gems);
	}

	[Fact]
	public void FailedBillingStartShowsTheRetryButtonAndHidesTheRealMoneyPacks()
	{
		PurchasingStandIn.initializeFailure = InitializationFailureReason.PurchasingUnavailable;
		Boot();
		Assert.Contains("InitPurchasingButton", Do("press UIPanelStart.OnButtonPressStore"));
		// With the real-money packs hidden, eight steps right end on ItemFrenzy.
		Assert.Contains("Icons <ItemFrenzy>", Store(8));

		// The retry press fails as well and explains this in a dialog whose yes returns to the
		// store.
		Assert.Contains("Billing is unavailable", Do("press UIPanelStore.InitialisePurchasing"));
		Do("press UIPanelDialog.OnButtonPressYes");
		Assert.Equal(UIPanelHandle.StoreMenu, InterfaceManager.instance.state);
	}

	//---------------------------------------------------------------------

	/// <summary>
	/// Steps right through the store's items.
	/// </summary>
	private string Store(int steps)
	{
		// With zero steps, the current screen is returned.
		string screen = Do("screen");
		for(int i = 0; i < steps; i++)
		{
			screen = Do(RIGHT);
		}
		return screen;
	}

	/// <summary>
	/// Runs a race, staged to take that many coins, until the runner dies, and goes on from the
	/// snapshot to the game over panel.
	/// </summary>
	private string GameOver(int coins)
	{
		Do("press UIPanelStart.OnButtonPressRun");
		// The race coin count is written into the session after the run press, and the game over
		// panel's CashText shows this number.
		GameSession.instance.raceCoinage = coins;
		RunToSnapshot();
		// HandleBack leaves the snapshot for the game over panel, whose text is returned.
		return Do("press UIPanelSnapshot.HandleBack");
	}
}
