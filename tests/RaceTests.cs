/*
 * Drives the running game with scripted presses, touches, tilts and waits, and checks whole races:
 * road laid ahead, steering and stamina moves, obstacle and vault hits, zombie chases and waves,
 * the stuck dialog, the game-over bank roll and pool recycling. The helpers read and write private
 * manager fields by name through Scene.Get and Scene.Set, so spawn chances are set before Run is
 * pressed for them to shape the race. Most helpers loop on short waits until a condition on the
 * player holds, and return the last screen text so the caller can check the HUD of that frame.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests : GameTest
{
	/// <summary>
	/// Both properties read the singleton on every access instead of keeping a reference, so each
	/// use sees the current instance.
	/// </summary>
	private static PlayerController Player { get { return PlayerController.instance; } }
	private static GameSession Session { get { return GameSession.instance; } }

	/// <summary>
	/// The objects that the pool has handed out.
	/// </summary>
	private static List<Transform> Active(ObjectPool pool)
	{
		// The pool's handed-out objects are the children of its private m_ActiveRoot; the list is
		// a snapshot, so objects the pool takes back later stay in it.
		Transform root = Scene.Get<Transform>(pool, "m_ActiveRoot");
		return Enumerable.Range(0, root.childCount).Select(root.GetChild).ToList();
	}

	/// <summary>
	/// Looks up the pool by its field name on the owner, then lists its active objects.
	/// </summary>
	private static List<Transform> Active(Component owner, string pool)
	{
		return Active(Scene.Get<ObjectPool>(owner, pool));
	}

	private static List<ZombieController> Zombies()
	{
		// Flattens the active children of every zombie pool and takes each one's ZombieController,
		// so one list covers zombies of all levels.
		return Scene.Get<ObjectPool[]>(ZombieManager.instance, "m_Pools").SelectMany(Active).Select(t => t.GetComponent<ZombieController>()).ToList();
	}

	/// <summary>
	/// Sets the spawn chances for the next race: pickups (no items), props of both kinds in
	/// percent, zombies of both levels.
	/// </summary>
	private static void Chances(float pickups, int props, float zombies)
	{
		// Both array entries get the same value, so both kinds or levels spawn alike;
		// ZombieManager.CheckValidSpawn reads m_SpawnChance when it is called, as the spawn test
		// shows.
		Scene.Set(PropManager.instance, "m_PickupChance", pickups);
		Scene.Set(PropManager.instance, "m_ItemChance", 0f);
		Scene.Set(PropManager.instance, "m_PropChance", new int[] { props, props });
		Scene.Set(ZombieManager.instance, "m_SpawnChance", new float[] { zombies, zombies });
	}

	/// <summary>
	/// Runs frames until the runner is past y, or no longer running.
	/// </summary>
	private string RunTo(float y)
	{
		// Starts from the current screen, so a runner already past y or no longer running returns
		// at once without advancing any frames.
		string screen = Do("screen");
		// The check comes before each 0.05 s step, so the loop stops on the first step past y and
		// may overshoot by one step of travel; it also stops when the race ends, whatever y is.
		while(Player.runner.running && Player.progress < y)
		{
			screen = Do("wait 0.05");
		}
		return screen;
	}

	private static float X
	{
		// The rigidbody's x is the runner's sideways position on the road.
		get { return Player.rigidBody.position.x; }
	}

	/// <summary>
	/// Presses a move and returns the stamina it cost, as the HUD's bar shows it.
	/// </summary>
	private float Spend(string move)
	{
		// Stamina is read before the press so the drop can be returned; a refused move gives zero
		// or slightly negative, which is why refusals are checked in -0.01..0.
		float stamina = Player.stamina;
		string hud = Do("press PlayerController." + move);
		// The HUD prints stamina with two decimals in invariant culture, so a stamina of 0.7 must
		// show as "StaminaBar [0.70]".
		Assert.Contains("StaminaBar [" + Player.stamina.ToString("F2", CultureInfo.InvariantCulture) + "]", hud);
		return stamina - Player.stamina;
	}

	/// <summary>
	/// Holds the touch slider aside until the runner reaches x, then lets go.
	/// </summary>
	private void SteerTo(float x)
	{
		// Touching at 400 and dragging 40 pixels to 360 or 440 holds the slider to the left or
		// right of where the touch started.
		Do("touch down 400 100");
		Do(x < X ? "touch drag 360 100" : "touch drag 440 100");
		// The direction is fixed once, so the loop ends as soon as X reaches or passes x; if X
		// already equals x the product is 0 and no frames run.
		float side = Mathf.Sign(x - X);
		while((x - X) * side > 0f)
		{
			Do("wait 0.02");
		}
		Do("touch up 400 100");
	}

	/// <summary>
	/// Runs frames until the body's animator is given one of the triggers, and returns the speed
	/// just after.
	/// </summary>
	private float RunToTrigger(params int[] triggers)
	{
		// Animator.lastTrigger holds the hash of the most recently set trigger, compared against
		// AnimationHashes values.
		Animator body = Player.GetComponentInChildren<Animator>();
		while(!triggers.Contains(body.lastTrigger))
		{
			Do("wait 0.02");
			// Bounds the loop: the test fails if the runner gets to 60 m without the trigger.
			Assert.True(Player.progress < 60f);
		}
		// One more step before reading the speed, so the returned value shows the slowdown that
		// follows the event.
		Do("wait 0.05");
		return Player.speed;
	}

	private string Takings()
	{
		// The line break and two-space indent must match how the screen text lays out the coin and
		// gem counters.
		return "CoinsText: " + Session.raceCoinage + "\n  GemsText: " + Session.raceGems;
	}

	private static string Distance()
	{
		// One decimal in invariant culture, so a progress of 12.34 reads "DistanceText: 12.3m".
		return "DistanceText: " + Player.progress.ToString("F1", CultureInfo.InvariantCulture) + "m";
	}

	//---------------------------------------------------------------------

	[Fact]
	public void RunStartsTheHudAndLaysPooledSectionsWithTheirBuildingsAheadOfTheRunner()
	{
		Boot();
		// With no pickups, props or zombies, only road sections and buildings are in the pools.
		Chances(0f, 0, 0f);
		string hud = Do("press UIPanelStart.OnButtonPressRun");
		// State None means no menu panel is up during the race.
		Assert.Equal(UIPanelHandle.None, InterfaceManager.instance.state);
		Assert.Contains("DistanceText: 0.0m", hud);
		Assert.Contains("SliderTransform", hud);
		// Checks the road three times, 2 s of race apart, so sections and buildings laid later are
		// covered as well.
		for(int step = 0; step < 3; step++)
		{
			List<RoadSection> sections = Active(PropManager.instance, "m_SectionPool").Select(t => t.GetComponent<RoadSection>()).OrderBy(s => s.localTransform.position.y).ToList();
			// The first check expects the road to begin at -20; later checks start from the lowest
			// section still active, because sections behind the runner have gone back to the pool.
			float y = step == 0 ? -20f : sections[0].localTransform.position.y;
			foreach(RoadSection section in sections)
			{
				// Consecutive sections must abut: each starts exactly where the previous one
				// ended.
				Assert.Equal(y, section.localTransform.position.y, 3);
				foreach(float side in new float[] { -6f, 6f })
				{
					float end = y;
					// Buildings are taken per side by the sign of x and per section by y, sorted
					// so each must start where the one before ended; sizes 4 and 6 from y 0 would
					// start at 0 and 4.
					foreach(Transform building in Active(PropManager.instance, "m_BuildingPool").Where(b => b.position.y >= y && b.position.y < y + section.length && b.position.x * side > 0f).OrderBy(b => b.position.y))
					{
						Assert.Equal(end, building.position.y, 3);
						Assert.InRange(building.position.x, side - 0.5f, side + 0.5f);
						end += building.GetComponent<Building>().size;
					}
					// The buildings on each side must cover the whole section length; the last one
					// may reach past its end.
					Assert.True(end >= y + section.length);
				}
				y += section.length;
			}
			// The laid road must reach at least 60 m beyond the runner.
			Assert.True(y >= Player.progress + 60f);
			hud = Do("wait 2");
			Assert.Contains(Distance(), hud);
		}
		Assert.True(Player.progress > 10f);
	}

	[Fact]
	public void TouchTiltAndAxisTurnTheRunnerWhileDashAndDodgesSpendStaminaThatRefills()
	{
		Boot();
		Chances(0f, 0, 0f);
		Do("press UIPanelStart.OnButtonPressRun");
		Do("wait 1");
		// Dragging 100 pixels left of the touch point steers left; after 0.5 s the runner must be
		// more than 0.3 left of centre.
		Do("touch down 400 100");
		Do("touch drag 300 100");
		Do("wait 0.5");
		float x = X;
		Assert.True(x < -0.3f);
		Do("touch drag 500 100");
		Do("wait 1");
		Assert.True(X > x + 1f);
		// Once the touch is lifted, the sideways position must hold within 0.02 over half a
		// second.
		Do("touch up 500 100");
		Do("wait 0.5");
		x = X;
		Do("wait 0.5");
		Assert.InRange(X, x - 0.02f, x + 0.02f);

		float speed = Player.speed;
		string hud = Do("press PlayerController.DashPress");
		// From full stamina a dash leaves 0.70, so it costs 0.3; after a second with the dash
		// released the bar reads 0.80, a refill of 0.1 in that second.
		Assert.Contains("StaminaBar [0.70]", hud);
		Assert.Contains("dash trail", hud);
		Assert.True(Player.speed > speed + 2f);
		Do("press PlayerController.DashRelease");
		hud = Do("wait 1");
		Assert.Contains("StaminaBar [0.80]", hud);
		Assert.DoesNotContain("dash trail", hud);
		x = X;
		// Each dodge costs between 0.29 and 0.3 and carries the runner more than 0.5 sideways
		// within 0.6 s.
		Assert.InRange(Spend("DodgeLeft"), 0.29f, 0.3f);
		Do("wait 0.6");
		Assert.True(X < x - 0.5f);
		x = X;
		Assert.InRange(Spend("DodgeRight"), 0.29f, 0.3f);
		Do("wait 0.6");
		Assert.True(X > x + 0.5f);

		// Each pair steers left then right; the controller setting carries over Restart, so one
		// press per pass moves from the tilt mode to the axis mode, and Run shows the matching
		// tutorial.
		foreach(string[] steer in new string[][] { new string[] { "tilt 30", "tilt -30" }, new string[] { "axis -0.5", "axis 0.5" } })
		{
			Restart();
			Chances(0f, 0, 0f);
			Do("press UIPanelStart.OnButtonPressSettings");
			Do("press UIPanelSettings.OnControllerPress");
			Do("press UIPanelSettings.OnButtonPressBack");
			Assert.Contains(steer[0].StartsWith("tilt") ? "TutorialGyro" : "TutorialGamepad", Do("press UIPanelStart.OnButtonPressRun"));
			Do("wait 1");
			Do(steer[0]);
			Do("wait 0.5");
			x = X;
			Assert.True(x < -0.3f);
			Do(steer[1]);
			Do("wait 1");
			Assert.True(X > x + 1f);
		}
	}

	[Fact]
	public void ObstaclesRecoilVaultsSlowAndPickedUpCoinsAndGemsCountInTheHud()
	{
		Boot();
		// Every pickup and every prop spawns, with no zombies, so the only things on the road are
		// coins, gems and the props.
		Chances(1f, 100, 0f);
		Do("press UIPanelStart.OnButtonPressRun");
		string hud = RunTo(10.5f);
		Assert.Contains(Takings(), hud);
		// By 10.5 m exactly one coin or gem has been picked up.
		Assert.Equal(1, Session.raceCoinage + Session.raceGems);

		// Obstacles stand at x -1.5 and vaultables at 1.5, 6 and 14 up each section of 20.
		RunTo(14f);
		// Steering into the obstacle column makes the next hit set a dodge trigger and drop the
		// speed below 3.
		SteerTo(-1.5f);
		Assert.True(RunToTrigger(AnimationHashes.dodgeLeft, AnimationHashes.dodgeRight) < 3f);
		// The hit lands in the second 20 m section, between 24 and 26 m.
		Assert.InRange(Player.progress, 24f, 26f);
		Assert.NotEmpty(Active(EffectsManager.instance, "m_ImpactPool"));
		// The recoil carries the runner more than 0.2 further from the obstacle's x within 0.2 s.
		float away = Mathf.Abs(X + 1.5f);
		Do("wait 0.2");
		Assert.True(Mathf.Abs(X + 1.5f) > away + 0.2f);
		SteerTo(1.5f);
		// A vault also slows the runner below 3; the first one met on that column comes between 52
		// and 55 m.
		Assert.True(RunToTrigger(AnimationHashes.vault) < 3f);
		Assert.InRange(Player.progress, 52f, 55f);
		hud = RunTo(56f);
		Assert.Contains(Takings(), hud);
		// Four coins and gems in all have been picked up by 56 m.
		Assert.Equal(4, Session.raceCoinage + Session.raceGems);
	}

	[Fact]
	public void ZombiesWakeAsTheRunnerPassesChaseAndLungeThenGiveUpAtTheNextWave()
	{
		Boot();
		// Only zombies, and every spawn point fires.
		Chances(0f, 0, 1f);
		foreach(ZombieSpawn spawn in Host.Walk<ZombieSpawn>(Scene.root.transform))
		{
			// Every spawn point is turned 30 degrees so the test can see that an idle zombie keeps
			// its spawn's heading.
			spawn.transform.rotation = Quaternion.Euler(0f, 0f, 30f);
		}
		Do("press UIPanelStart.OnButtonPressRun");
		// A large shield keeps the runner alive through the lunges.
		Player.shield = 100f;
		Assert.Contains("chasers 0", RunTo(9f));
		ZombieController zombie = Zombies().Single();
		Assert.True(zombie.runner.idle);
		Assert.Equal(30f, zombie.rigidBody.rotation, 2);
		// The same zombie must be awake and chasing by 10.5 m, and the HUD's chaser count reads 1.
		Assert.Contains("chasers 1", RunTo(10.5f));
		Assert.True(zombie.runner.running);
		Animator body = zombie.GetComponentInChildren<Animator>();
		// Waits for the zombie to lunge, failing if the runner passes 30 m first.
		while(body.lastTrigger != AnimationHashes.lunge)
		{
			Do("wait 0.05");
			Assert.True(Player.progress < 30f);
		}
		Assert.True(zombie.rigidBody.position.x > -1f);

		int wave = Session.wave;
		RunTo(Player.progress + 1f);
		List<ZombieController> chasers = Zombies().Where(z => z.runner.running).ToList();
		// Samples the running zombies on every frame until the wave number changes, so chasers
		// holds those that were chasing just before the wave.
		while(Session.wave == wave)
		{
			chasers = Zombies().Where(z => z.runner.running).ToList();
			Do("wait 0.02");
		}
		Assert.Contains("chasers 0", Do("screen"));
		Assert.NotEmpty(chasers);
		Do("wait 1");
		// After a wave the runner's speed is 4 plus 0.25 per wave, so wave 2 gives 4.5.
		Assert.Equal(4f + Session.wave * 0.25f, Player.speed, 1);
		Do("wait 3");
		// Within three more seconds every zombie that had been chasing is deactivated.
		Assert.All(chasers, z => Assert.False(z.gameObject.activeSelf));
	}

	[Fact]
	public void HudShowsTheShieldAndThePowerupsLife()
	{
		Boot();
		Chances(0f, 0, 0f);
		// One shield powerup is granted before the race so the item selection panel can pick it.
		Session.powerups.IncrementPowerups(Powerup.Shield, 1);
		Do("press UIPanelStart.OnButtonPressRun");
		Do("press UIPanelItemSelection.OnSelectButtonPress");
		Do("wait 1");
		Do("press PowerupManager.TriggerDown");
		string hud = Do("wait 2");
		// The shield count shows as 3, and the powerup group shows its count and its life to two
		// decimals; life under 0.9 after 2 s shows it runs down.
		Assert.Contains("ShieldGroup: 3", hud);
		PowerupBase active = Session.powerups.active;
		Assert.Contains("PowerupGroup: " + active.GetCount() + " [" + active.life.ToString("F2", CultureInfo.InvariantCulture) + "]", hud);
		Assert.True(active.life < 0.9f);
		Assert.Contains(Distance(), hud);
	}

	[Fact]
	public void HeldAgainstTheRoadsSideTheRunnerIsStuckAndTheDialogStopsTheRace()
	{
		Boot();
		Do("press UIPanelStart.OnButtonPressRun");
		Do("wait 1");
		Do("touch down 400 100");
		// Dragging far left holds the runner against the road's left side for the rest of the
		// test.
		Do("touch drag 100 100");
		foreach(string answer in new string[] { "No", "Yes" })
		{
			// Not before the 5-second timeout, counted from the dialog's No as from the start.
			Do("wait 4.9");
			Assert.Equal(UIPanelHandle.None, InterfaceManager.instance.state);
			// Once 4.9 s have passed without it, the dialog must come within 10 s more.
			float stuck = Time.time;
			while(InterfaceManager.instance.state == UIPanelHandle.None)
			{
				Do("wait 0.1");
				Assert.True(Time.time < stuck + 10f);
			}
			Assert.Contains("Description: You appear to be stuck.", Do("screen"));
			// While the dialog is up the game is paused at time scale 0.
			Assert.Equal(0f, Time.timeScale);
			Do("press UIPanelDialog.OnButtonPress" + answer);
			Assert.Equal(UIPanelHandle.None, InterfaceManager.instance.state);
			Assert.Equal(1f, Time.timeScale);
			// No resumes the race and restarts the timeout; Yes ends the race.
			Assert.Equal(answer == "No", Player.runner.running);
		}
		Do("wait 2");
		// 2 s after giving up the snapshot panel shows, and 5 s later the game over menu.
		Assert.Equal(UIPanelHandle.Snapshot, InterfaceManager.instance.state);
		Do("wait 5");
		Assert.Equal(UIPanelHandle.GameOverMenu, InterfaceManager.instance.state);
	}

	[Fact]
	public void ACaughtRunnerEndsTheRaceIntoTheBankAndRetryCountsTheCoinsOnScreen()
	{
		Boot();
		// Every pickup and zombie spawns, so the race ends with coins picked up.
		Chances(1f, 0, 1f);
		Camera camera = Scene.Get<Camera>(SnapshotManager.instance, "m_Camera");
		string hud = Do("press UIPanelStart.OnButtonPressRun");
		// Four hits to spare make a race longer than the pooled sections span, so the next one
		// must lay its road afresh from the start.
		Player.shield = 4f;
		// Every HUD frame of the race must show the current distance and takings.
		while(Player.runner.running)
		{
			Assert.Contains(Distance(), hud);
			Assert.Contains(Takings(), hud);
			hud = Do("wait 0.1");
		}
		Assert.True(Player.dead);
		int coins = Session.raceCoinage, gems = Session.raceGems;
		string distance = Player.progress.ToString("F1", CultureInfo.InvariantCulture) + "m";
		Assert.True(coins > 0);
		// Starting from an empty bank, the session totals after one race equal that race's
		// takings, with a race count of 1.
		Assert.Equal(new int[] { coins, gems, 1 }, new int[] { Session.coinage, Session.gems, Session.raceCount });
		Assert.True(Session.isRecordDistance);
		Assert.Equal(Player.progress, Session.bestDistance);
		// The snapshot camera renders once, when the snapshot panel opens 1.5 s after death.
		Assert.Equal(0, camera.renderCount);
		Do("wait 1.5");
		Assert.Equal(UIPanelHandle.Snapshot, InterfaceManager.instance.state);
		Assert.Equal(1, camera.renderCount);
		string over = Do("wait 5");
		// Before the roll the game over panel shows the race's cash and gems with empty banks, and
		// the record pulser is shown.
		foreach(string part in new string[] { "CashText: " + coins, "BankText: 0", "GemsText: " + gems, "GemBankText: 0", "TimeText: " + distance, "TimePulser" })
		{
			Assert.Contains(part, over);
		}
		Do("press UIPanelGameOver.OnButtonPressRetry");
		// Retry saves coinage and race count to prefs at once, before the on-screen count
		// finishes.
		Assert.Equal(coins, PlayerPrefsElite.GetInt("coinage"));
		Assert.Equal(1, PlayerPrefsElite.GetInt("raceCount"));
		Assert.Contains("BankText: 1", Do("wait 0.6"));
		// Allows about a second per coin and gem plus one for the count to finish, e.g. 7 s for 5
		// coins and 1 gem; then the new record panel shows the distance.
		Assert.Contains("DistanceText: " + distance, Do("wait " + (coins + gems + 1)));
		Assert.Equal(UIPanelHandle.NewRecord, InterfaceManager.instance.state);
		Assert.Contains("CashText: " + coins, Do("press UIPanelNewRecord.OnCancel"));

		hud = Do("press UIPanelStart.OnButtonPressRun");
		Assert.Contains("DistanceText: 0.0m", hud);
		Assert.Contains("CoinsText: 0", hud);
		// The next race lays its road from -20 again and the runner covers 1 to 3 m in its first
		// second.
		Assert.Equal(-20f, Active(PropManager.instance, "m_SectionPool").Min(t => t.position.y));
		Do("wait 1");
		Assert.InRange(Player.progress, 1f, 3f);
	}

	//---------------------------------------------------------------------

	[Fact]
	public void SectionsBuildingsPropsPickupsAndZombiesGoBackToTheirPoolsBehindTheRunner()
	{
		Boot();
		Chances(1f, 100, 1f);
		PropManager road = PropManager.instance;
		// Pairs each pool with how far behind the runner its objects may stay: 25 m for sections,
		// buildings and pickups, 20 m for props, 10 m for zombies.
		var pools = new[] { (Scene.Get<ObjectPool>(road, "m_SectionPool"), 25f), (Scene.Get<ObjectPool>(road, "m_BuildingPool"), 25f), (Scene.Get<ObjectPool>(road, "m_PickupPool"), 25f) }
			.Concat(Scene.Get<ObjectPool[]>(road, "m_PropPools").Select(pool => (pool, 20f)))
			.Concat(Scene.Get<ObjectPool[]>(ZombieManager.instance, "m_Pools").Select(pool => (pool, 10f))).ToList();
		Do("press UIPanelStart.OnButtonPressRun");
		// A huge shield keeps the runner alive up to 150 m.
		Player.shield = 1000f;
		while(Player.progress < 150f)
		{
			Do("wait 0.1");
			foreach(var (pool, cutoff) in pools)
			{
				// Allows half a metre beyond each cutoff before failing.
				Assert.All(Active(pool), t => Assert.True(t.position.y > Player.progress - cutoff - 0.5f));
			}
		}
	}

	[Fact]
	public void SpawnPointsFireByChanceAndLevelAndChasersPastTheQuotaGiveUp()
	{
		Boot();
		ZombieManager zombies = ZombieManager.instance;
		Chances(0f, 0, 1f);
		// At wave 0 only level 0 may spawn; at wave 1 level 1 may too but level 2 may not.
		Session.wave = 0;
		Assert.True(zombies.CheckValidSpawn(0));
		Assert.False(zombies.CheckValidSpawn(1));
		Session.wave = 1;
		Assert.True(zombies.CheckValidSpawn(1));
		Assert.False(zombies.CheckValidSpawn(2));
		Chances(0f, 0, 0f);
		// With a chance of 0 even a level-0 spawn is refused.
		Assert.False(zombies.CheckValidSpawn(0));

		Chances(0f, 100, 1f);
		// Only props of the second kind spawn, with a quota of one zombie.
		Scene.Set(PropManager.instance, "m_PropChance", new int[] { 0, 100 });
		Scene.Set(zombies, "m_ZombieQuota", 1);
		Do("press UIPanelStart.OnButtonPressRun");
		Player.shield = 1000f;
		HashSet<float> vaults = new HashSet<float>();
		int most = 0;
		while(Player.progress < 100f)
		{
			Do("wait 0.1");
			Assert.Empty(Active(PropManager.instance, "m_PickupPool"));
			Assert.Empty(Active(Scene.Get<ObjectPool[]>(PropManager.instance, "m_PropPools")[0]));
			vaults.UnionWith(Active(Scene.Get<ObjectPool[]>(PropManager.instance, "m_PropPools")[1]).Select(t => t.position.y));
			// ZombieController.count never exceeds the quota of 1, yet at some frame two or more
			// zombies are running, so zombies past the quota keep running while not counted.
			Assert.InRange(ZombieController.count, 0, 1);
			most = Mathf.Max(most, Zombies().Count(z => z.runner.running));
		}
		// At least six distinct prop positions of the second kind show up in 100 m.
		Assert.True(vaults.Count >= 6);
		Assert.True(most >= 2);
	}

	[Fact]
	public void DashAndDodgesAreRefusedWhileBlockedOrWhenStaminaIsTooLow()
	{
		Boot();
		Chances(0f, 0, 0f);
		Do("press UIPanelStart.OnButtonPressRun");
		Do("wait 1");
		Assert.InRange(Spend("DashPress"), 0.29f, 0.3f);
		// A dodge pressed while a dash is held costs nothing and is refused.
		Assert.InRange(Spend("DodgeLeft"), -0.01f, 0f);
		foreach(string dodge in new string[] { "DodgeLeft", "DodgeRight" })
		{
			Do("wait 0.5");
			// After half a second each dodge is accepted again at a cost of about 0.3.
			Assert.InRange(Spend(dodge), 0.29f, 0.3f);
		}
		Do("wait 0.5");
		float speed = Player.speed, x = X;
		Assert.True(Player.stamina < 0.3f);
		// With stamina under 0.3 a dash is refused: no trail, no speed change, and a dodge leaves
		// the runner within 0.05 of where it was.
		Assert.InRange(Spend("DashPress"), -0.01f, 0f);
		Assert.DoesNotContain("dash trail", Do("wait 0.1"));
		Assert.InRange(Player.speed, speed - 0.1f, speed + 0.1f);
		Assert.InRange(Spend("DodgeLeft"), -0.01f, 0f);
		Do("wait 0.3");
		Assert.InRange(X, x - 0.05f, x + 0.05f);
	}

	[Fact]
	public void AShortRaceIsNoRecordAndGameOverRollsItsCoinsAndGemsIntoTheBank()
	{
		// Prefs are seeded before Boot so the session loads a bank of 100 coins, 4 gems and a best
		// of 500 m.
		PlayerPrefsElite.SetInt("coinage", 100);
		PlayerPrefsElite.SetInt("gems", 4);
		PlayerPrefsElite.SetFloat("bestDistance", 500f);
		Boot();
		Chances(0f, 0, 1f);
		Do("press UIPanelStart.OnButtonPressRun");
		Session.raceCoinage = 12;
		Session.raceGems = 2;
		// With zombies at full chance the runner is caught well before 500 m, so RunTo ends when
		// the race does.
		RunTo(500f);
		Assert.False(Session.isRecordDistance);
		Assert.Equal(500f, Session.bestDistance);
		string over = Do("wait 6.6");
		// Before the roll the panel shows race and bank separately and the ad bonus; the record
		// pulser is absent because 500 m was not beaten.
		foreach(string part in new string[] { "CashText: 12", "BankText: 100", "GemsText: 2", "GemBankText: 4", "AdBonusText: 2x" })
		{
			Assert.Contains(part, over);
		}
		Assert.DoesNotContain("TimePulser", over);
		Do("press UIPanelGameOver.OnButtonPressRetry");
		over = Do("wait 1.5");
		// 1.5 s after Retry the bank is neither the untouched 100 nor the final 112, so the roll
		// is still running.
		Assert.DoesNotContain("BankText: 100\n", over);
		Assert.DoesNotContain("BankText: 112", over);
		over = Do("wait 2.2");
		// Once rolled, the banks hold 100 + 12 = 112 coins and 4 + 2 = 6 gems, with the race
		// counters at zero.
		foreach(string part in new string[] { "CashText: 0", "BankText: 112", "GemsText: 0", "GemBankText: 6" })
		{
			Assert.Contains(part, over);
		}
		Assert.Contains("CashText: 112", Do("wait 1"));
		Assert.Equal(UIPanelHandle.StartMenu, InterfaceManager.instance.state);
		Assert.Equal(112, PlayerPrefsElite.GetInt("coinage"));
	}

	[Fact]
	public void AWaveSendsEveryRunningZombieAwayNotOnlyTheFirst()
	{
		Boot();
		Chances(0f, 0, 1f);
		// A quota of 10 lets several zombies chase at once.
		Scene.Set(ZombieManager.instance, "m_ZombieQuota", 10);
		Do("press UIPanelStart.OnButtonPressRun");
		Player.shield = 1000f;
		while(ZombieController.count < 2)
		{
			Do("wait 0.05");
			Assert.True(Player.progress < 300f);
		}
		List<ZombieController> chasers = Zombies().Where(z => z.runner.running).ToList();
		// A wave sets the count to zero at once, and within 4 s every zombie that was running is
		// deactivated.
		ZombieController.TriggerWave();
		Assert.Equal(0, ZombieController.count);
		Do("wait 4");
		Assert.All(chasers, z => Assert.False(z.gameObject.activeSelf));
	}
}
