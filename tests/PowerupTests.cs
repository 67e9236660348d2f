/*
 * Tests of power-ups through a whole race, driven only by host commands ("press", "wait", "back",
 * "screen"). Each test either writes a stock under "powerups" plus the kind's name before Boot, or
 * collects items on the road. It then reaches the race through the start and item-selection panels
 * and checks the returned screen text, or fields read with Scene.Get. The private helpers all act
 * on the host that Boot builds, so Boot, or Race, which calls it, must come first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PowerupTests : GameTest
{
	[Fact]
	public void RunWithStockShowsTheOwnedItemsAndSelectStartsHoldingOneTakenOnceFromTheSavedStock()
	{
		// The stock is written before Boot, so the race starts with two Food and one Shield in
		// stock.
		PlayerPrefsElite.SetInt("powerupsFood", 2);
		PlayerPrefsElite.SetInt("powerupsShield", 1);
		Boot();

		string screen = Do("press UIPanelStart.OnButtonPressRun");
		Assert.Equal(UIPanelHandle.ItemSelectMenu, InterfaceManager.instance.state);
		Assert.Contains("Icons <Food>", screen);
		Assert.Contains("ItemCountText: 2", screen);
		Assert.Contains("DescriptionText: Food: your stamina refills faster for a while.", screen);
		// Left at the first and right at the last stay put.
		Assert.Contains("Icons <Food>", Do("press UIPanelItemSelection.OnButtonPressSelectLeft"));
		// Two presses right are needed to get from Food to Shield.
		Do("press UIPanelItemSelection.OnButtonPressSelectRight");
		screen = Do("press UIPanelItemSelection.OnButtonPressSelectRight");
		Assert.Contains("Icons <Shield>", screen);
		Assert.Contains("ItemCountText: 1", screen);

		screen = Do("press UIPanelItemSelection.OnSelectButtonPress");
		Assert.Equal(UIPanelHandle.None, InterfaceManager.instance.state);
		Assert.Contains("ItemButton <Shield>", screen);
		// The Shield count read after use is 0, so the one taken at select is not given back.
		Use();
		Assert.Equal(0, Stock(Powerup.Shield));

		// Restart reloads the same prefs file, so the Food count of 2 checked here is the saved
		// one and not a cached one.
		Restart();
		Do("press UIPanelStart.OnButtonPressRun");
		Assert.Contains("Icons <Food>", Do("press UIPanelItemSelection.OnButtonPressSelectRight"));
		Assert.Equal(2, Stock(Powerup.Food));
	}

	[Fact]
	public void BackOnTheSelectionStartsTheRaceHoldingNothingAndKeepsTheStock()
	{
		PlayerPrefsElite.SetInt("powerupsTurbo", 1);
		Boot();
		Do("press UIPanelStart.OnButtonPressRun");

		// "back" on the selection panel still starts the race, but with nothing held.
		string screen = Do("back");
		Assert.Equal(UIPanelHandle.None, InterfaceManager.instance.state);
		Assert.DoesNotContain("ItemButton", screen);
		Assert.Equal(1, Stock(Powerup.Turbo));
		Use();
		// Pressing the item button with nothing held activates nothing.
		Assert.Null(PowerupManager.instance.active);
	}

	[Fact]
	public void ItemButtonActivatesTheHeldFoodWhichBoostsStaminaRefillWithTheHalo()
	{
		string screen = Race(Powerup.Food);
		Assert.Contains("ItemButton <Food>", screen);
		Assert.DoesNotContain("StaminaHalo", screen);

		screen = Use();
		Assert.Contains("Food life 1.00", screen);
		Assert.Contains("PowerupGroup: 0", screen);
		Assert.Contains("StaminaHalo", screen);
		Assert.DoesNotContain("ItemButton", screen);
		Assert.Contains("DashFullButton", screen);

		Do("press PlayerController.DashPress");
		Do("press PlayerController.DashRelease");
		// The gain is measured from just after the dash, so stamina starts below full and can
		// rise: 0.3 a second over 0.5 s gives 0.15, inside the range checked.
		float spent = PlayerController.instance.stamina;
		Do("wait 0.5");
		// 0.1 a second plus the boost's 0.2.
		Assert.InRange(PlayerController.instance.stamina - spent, 0.14f, 0.17f);
	}

	[Fact]
	public void ChewToyDropsAToyPerPressThatLuresAZombieToEatUntilItsCountIsUsed()
	{
		Race(Powerup.ChewToy);
		ZombieController zombie = null;
		// This waits up to 600 steps of 0.02 s, 12 s of play, for an active, running zombie within
		// 3 units of the runner.
		for(int i = 0; i < 600 && zombie == null; i++)
		{
			Do("wait 0.02");
			Vector2 runner = PlayerController.instance.rigidBody.position;
			zombie = Host.Walk<ZombieController>(Scene.root.transform).FirstOrDefault(z => z.gameObject.activeInHierarchy && z.GetComponent<Runner>().running && (z.rigidBody.position - runner).magnitude < 3f);
		}
		Assert.NotNull(zombie);

		string screen = Use();
		Assert.Contains("PowerupGroup: 4", screen);
		Assert.Contains("ItemButton <ChewToy>", screen);
		// Counts run 4 after the first use, then 3, 2 and 1, and a fifth use ends the power-up;
		// the pool goes from 5 free toys to 1 over the four later uses.
		Assert.Equal(5, ChewToyPool.instance.available);
		Do("wait 2");
		// After two seconds the lured zombie has stopped running, and the runner is checked to be
		// still alive.
		Assert.True(Scene.Get<bool>(zombie, "m_Distracted"));
		Assert.False(zombie.GetComponent<Runner>().running);
		Assert.False(PlayerController.instance.dead);

		for(int i = 3; i >= 1; i--)
		{
			Assert.Contains("PowerupGroup: " + i, Use());
		}
		screen = Use();
		Assert.Null(PowerupManager.instance.active);
		Assert.DoesNotContain("ItemButton", screen);
		Assert.Equal(1, ChewToyPool.instance.available);
	}

	[Fact]
	public void TrainersIgnorePenaltiesWithTheTrailAndBiggerImpacts()
	{
		Race(Powerup.Trainers);
		Assert.Contains("Trainers life 1.00", Use());
		PlayerController player = PlayerController.instance;
		// All three effects are checked straight after use, while the life shown is still full.
		Assert.True(player.ignorePenalties);
		Assert.True(Scene.Get<TrailRenderer>(player, "m_TrainersTrail").enabled);
		Assert.Equal(2f, EffectsManager.impactScale);
	}

	/// <summary>
	/// The button shows only while an item is held and no power-up is active: an item picked up
	/// under the shield stays hidden until the shield's life reaches zero and it is deactivated.
	/// </summary>
	[Fact]
	public void ShieldAbsorbsAZombieHitAndItsEndBringsBackTheButtonForAnItemHeldMeanwhile()
	{
		Race(Powerup.Shield);
		// Items are collected only after the shield is up, so the held item has to wait for its
		// end.
		Assert.Contains("ShieldGroup: 3", Use());
		Powerup held = Collect();
		Assert.Equal(held, GameSession.instance.inventory);
		Assert.DoesNotContain("ItemButton", Do("screen"));

		PlayerController player = PlayerController.instance;
		bool absorbed = false;
		// This runs for up to 120 steps of 0.1 s; a hit counts as absorbed when the shield drops
		// by more than 0.5 in one step and the runner lives.
		for(int i = 0; i < 120 && PowerupManager.instance.active != null; i++)
		{
			float shield = player.shield;
			Do("wait 0.1");
			absorbed |= shield - player.shield > 0.5f && !player.dead;
		}
		Assert.True(absorbed);
		Assert.Null(PowerupManager.instance.active);
		Assert.False(player.dead);
		Assert.Contains("ItemButton <" + held + ">", Do("screen"));
	}

	[Fact]
	public void TurboBoostsTheHeldDashForFreeAndItsLifeRunsOnlyWhileDashing()
	{
		Race(Powerup.Turbo);
		Use();
		// A full second without dashing leaves the life untouched.
		Assert.Contains("Turbo life 1.00", Do("wait 1"));

		Do("press PlayerController.DashPress");
		Do("wait 1");
		PlayerController player = PlayerController.instance;
		Assert.True(player.dashing);
		// Stamina staying at 1 while dashing shows the dash is free; the life range means about
		// 0.18 to 0.25 was lost over one second of dash.
		Assert.Equal(1f, player.stamina);
		float life = PowerupManager.instance.active.life;
		Assert.InRange(life, 0.75f, 0.82f);

		Do("press PlayerController.DashRelease");
		Do("wait 1");
		// Exact equality: after release, not even a frame's worth of life is lost.
		Assert.Equal(life, PowerupManager.instance.active.life);
	}

	[Theory]
	[InlineData(Powerup.CoinFrenzy, false)]
	[InlineData(Powerup.ItemFrenzy, true)]
	public void FrenzyMakesEverySpawnFireAndItsPickupsVanishWhenItEnds(Powerup kind, bool itemsBoost)
	{
		// CoinFrenzy must leave itemsBoost off, and ItemFrenzy must turn it on.
		Race(kind);
		Use();
		Assert.True(PropManager.instance.frenzy);
		Assert.Equal(itemsBoost, PropManager.instance.itemsBoost);
		Do("wait 2");
		List<Pickup> frenzied = Host.Walk<Pickup>(Scene.root.transform).Where(p => p.gameObject.activeInHierarchy && p.frenzied).ToList();
		Assert.NotEmpty(frenzied);

		Do("press PowerupManager.DeactivatePowerup");
		Assert.False(PropManager.instance.itemsBoost);
		// Waiting 1.1 s gives the pickups time to vanish after the power-up ends.
		Do("wait 1.1");
		Assert.DoesNotContain(frenzied, p => p.gameObject.activeInHierarchy);
	}

	[Fact]
	public void AnItemPickedUpIsHeldWhenTheHandIsEmptyElseStocked()
	{
		Boot();
		Do("press UIPanelStart.OnButtonPressRun");
		Powerup first = Collect();
		Assert.Equal(first, GameSession.instance.inventory);
		Assert.Contains("ItemButton <" + first + ">", Do("screen"));
		// The first item goes to the hand, so nothing of its kind is stocked.
		Assert.Equal(0, Stock(first));

		Powerup second = Collect();
		Assert.Equal(first, GameSession.instance.inventory);
		// The hand is already full, so the second item adds one to the saved stock of its own
		// kind.
		Assert.Equal(1, Stock(second));
	}

	[Fact]
	public void AChewToyUsedASecondTimeDropsItsCountAgain()
	{
		PlayerPrefsElite.SetInt("powerupsChewToy", 2);
		PlayerPrefsElite.SetFloat("bestDistance", 1000f);
		Boot();
		Do("press UIPanelStart.OnButtonPressRun");
		Do("press UIPanelItemSelection.OnSelectButtonPress");
		Use();
		Use();
		// This waits up to 60 s of play for the race to end, then up to 10 s after retry for the
		// start menu.
		for(int i = 0; i < 120 && InterfaceManager.instance.state != UIPanelHandle.Snapshot; i++)
		{
			Do("wait 0.5");
		}
		Do("press UIPanelSnapshot.HandleBack");
		Do("press UIPanelGameOver.OnButtonPressRetry");
		for(int i = 0; i < 20 && InterfaceManager.instance.state != UIPanelHandle.StartMenu; i++)
		{
			Do("wait 0.5");
		}

		Do("press UIPanelStart.OnButtonPressRun");
		Do("press UIPanelItemSelection.OnSelectButtonPress");
		// The second race shows the same 4, 3, 2, 1 counts as a first use, so the count starts
		// over.
		for(int i = 4; i >= 1; i--)
		{
			Assert.Contains("PowerupGroup: " + i, Use());
		}
		Use();
		Assert.Null(PowerupManager.instance.active);
	}

	//---------------------------------------------------------------------

	/// <summary>
	/// Starts a race holding one of the kind, from the saved stock.
	/// </summary>
	private string Race(Powerup kind)
	{
		// For example, Powerup.Food gives the key "powerupsFood", the same key the other tests set
		// directly.
		PlayerPrefsElite.SetInt("powerups" + kind, 1);
		Boot();
		Do("press UIPanelStart.OnButtonPressRun");
		return Do("press UIPanelItemSelection.OnSelectButtonPress");
	}

	/// <summary>
	/// The HUD's item button, pressed and released.
	/// </summary>
	private string Use()
	{
		Do("press PowerupManager.TriggerDown");
		// The screen is taken after the release, so it shows the state once the press is complete.
		return Do("press PowerupManager.TriggerUp");
	}

	private static int Stock(Powerup kind)
	{
		return PowerupManager.instance.GetAvailablePowerups(kind);
	}

	/// <summary>
	/// Puts the road's next item pickup in the runner's way and runs through it.
	/// </summary>
	private Powerup Collect()
	{
		// The item is fetched straight from the private item pool, so what it holds is whatever
		// the pool gives next.
		PickupItem item = Scene.Get<ObjectPool>(PropManager.instance, "m_ItemPool").FetchFromPool<PickupItem>();
		Vector2 runner = PlayerController.instance.rigidBody.position;
		item.localTransform.position = new Vector3(runner.x, runner.y + 1.5f, 0f);
		// This stops once the pickup's collider is disabled, taken here as the sign it was
		// collected, or after 30 steps of 0.1 s; the kind is read from the item after that.
		for(int i = 0; i < 30 && item.GetComponent<CircleCollider2D>().enabled; i++)
		{
			Do("wait 0.1");
		}
		return Scene.Get<Powerup>(item, "m_PowerUp");
	}
}
