/*
 * Builds the whole game scene in code under one root object, which stays inactive until every
 * component's serialized fields are set by reflection and is then switched on, so wake-up code
 * sees finished values. Build adds the managers, player, input HUDs, road, zombies, effects and
 * interface panels in turn. Make creates each object, Pool pre-fills object pools with inactive
 * copies, Set and Get write and read fields by name, and Fill gives each unset reference a fresh
 * child. Within then moves parts that Fill created flat into their groups.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene as Unity's scene file would: every object, its components and their
/// serialized values, set while the scene root is inactive so that Awake sees them.
/// </summary>
public static class Scene
{
	/// <summary>
	/// Both sight-blocker masks are built as 1 &lt;&lt; 8 = 256, so they contain only this layer,
	/// and the obstacle props are put on it.
	/// </summary>
	public const int LAYER_OBSTACLE = 8;

	/// <summary>
	/// The seven descriptions follow the order of the seven power-ups that BuildPowerups creates,
	/// from Food to ItemFrenzy.
	/// </summary>
	private static readonly string[] POWERUP_DESCRIPTIONS = new string[] {
		"Food: your stamina refills faster for a while.",
		"Chew toys: each press drops a toy that lures the zombies away.",
		"Trainers: obstacles and dodges don't slow you down.",
		"Shield: a zombie that catches you bounces off, up to three times.",
		"Turbo: hold dash for a free burst of speed.",
		"Coin frenzy: pickups appear at every spot.",
		"Item frenzy: pickups at every spot, and many of them items." };

	/// <summary>
	/// Null until Build runs; Host walks the scene from here for every lookup and screen print.
	/// </summary>
	public static GameObject root { get; private set; }

	/// <summary>
	/// Builds the scene and wakes it.
	/// </summary>
	public static GameObject Build()
	{
		root = new GameObject("Scene");
		// The root is deactivated before any component is added, so Unity defers each component's
		// Awake until the root is activated at the end of Build.
		root.SetActive(false);
		Transform r = root.transform;

		// GameSession and PowerupManager share one object, and the power-up objects become its
		// children.
		GameObject session = Make("GameSession", r);
		GameSession gameSession = session.AddComponent<GameSession>();
		PowerupManager powerups = session.AddComponent<PowerupManager>();
		Set(gameSession, "m_Powerups", powerups);
		Set(powerups, "m_Descriptions", POWERUP_DESCRIPTIONS);
		Set(powerups, "m_Powerups", BuildPowerups(session.transform));

		AudioManager audio = Make("Audio", r).AddComponent<AudioManager>();
		// There is one clip per SoundEffect name, in enum order, so the index (int)effect used by
		// AudioManager picks the matching clip.
		Set(audio, "m_Effects", Array.ConvertAll(Enum.GetNames(typeof(AudioManager.SoundEffect)), n => new AudioClip(n)));
		Fill(audio);
		// The music clip can only be assigned after Fill, because Fill is what creates the
		// m_MusicSource child.
		Get<AudioSource>(audio, "m_MusicSource").clip = new AudioClip("Music");

		Fill(Make("Background", r).AddComponent<ScreenBackground>());
		GameObject services = Make("Services", r);
		GameServicesManager servicesManager = services.AddComponent<GameServicesManager>();
		Fill(services.AddComponent<EveryplayManager>());
		Fill(services.AddComponent<SnapshotManager>());

		// The HUD array is stored on the session here, before Fill(gameSession) at the end, so
		// Fill keeps it.
		BuildPlayer(r);
		Set(gameSession, "m_InputHUDs", BuildInputHUDs(r));
		BuildRoad(r);
		BuildZombies(r);
		BuildEffects(r);

		TutorialPopup tutorial = Make("Tutorial", r).AddComponent<TutorialPopup>();
		Set(tutorial, "m_Popups", Children(tutorial.transform, false, "TutorialTouch", "TutorialGyro", "TutorialGamepad"));
		UIPanelStats stats = Make("Stats", r).AddComponent<UIPanelStats>();
		Fill(stats);
		// Fill created these texts as flat children of the stats object; moving each into its
		// group means that hiding the group also hides the text.
		Within(stats, "m_ShieldGroup", "m_ShieldText");
		Within(stats, "m_PowerupGroup", "m_PowerupLifeBar");
		Within(stats, "m_PowerupGroup", "m_PowerupCountText");
		Within(stats, "m_BeatRivalGroup", "m_BeatRivalText");
		Get<GameObject>(stats, "m_StaminaHalo").SetActive(false);
		Get<GameObject>(stats, "m_BeatRivalGroup").SetActive(false);

		// The panels are built before the InterfaceManager that receives them.
		BaseUIPanel[] panels = BuildPanels(r, servicesManager);
		GameObject ui = Make("Interface", r);
		Set(ui.AddComponent<InterfaceManager>(), "m_Panels", panels);
		// The session is filled last, and Fill skips non-null fields, so m_Powerups and
		// m_InputHUDs keep their values and only the remaining references get new children.
		Fill(gameSession);

		// Activating the root wakes every component added above, with all its fields already in
		// place.
		root.SetActive(true);
		return root;
	}

	//---------------------------------------------------------------------

	private static PowerupBase[] BuildPowerups(Transform parent)
	{
		// Each power-up object is created inactive, with the one field that sets its lifetime or
		// count.
		PowerupBase[] powerups = new PowerupBase[] {
			Powerup<PowerupFood>(parent, "m_Lifetime", 10f),
			Powerup<PowerupChewToy>(parent, "m_Count", 5),
			Powerup<PowerupTrainers>(parent, "m_Lifetime", 10f),
			Powerup<PowerupShield>(parent, "m_HitCount", 3),
			Powerup<PowerupTurbo>(parent, "m_Lifetime", 5f),
			Powerup<PowerupCoinFrenzy>(parent, "m_Lifetime", 8f),
			Powerup<PowerupItemFrenzy>(parent, "m_Lifetime", 8f) };
		// Index 3 is PowerupShield, which gets a duration as well as its hit count of 3.
		Set(powerups[3], "m_Duration", 10f);
		return powerups;
	}

	private static T Powerup<T>(Transform parent, string field, object value) where T : PowerupBase
	{
		T powerup = Make(typeof(T).Name, parent, false).AddComponent<T>();
		Set(powerup, field, value);
		return powerup;
	}

	private static void BuildPlayer(Transform parent)
	{
		GameObject player = Make("Player", parent);
		player.tag = "Player";
		player.AddComponent<CircleCollider2D>().radius = 0.4f;
		PlayerController controller = player.AddComponent<PlayerController>();
		Make("Body", player.transform).AddComponent<Animator>();
		// No Runner is added here; the player's Runner is fetched from the object after
		// PlayerController has been added.
		SetRunner(player.GetComponent<Runner>(), 4f, 0.5f);
		Set(controller, "m_SightBlockers", (LayerMask)(1 << LAYER_OBSTACLE));
		Set(controller, "m_DashTimeout", 0.5f);
		Set(controller, "m_DashStamina", 0.3f);
		Set(controller, "m_StaminaRecharge", 0.1f);
		Set(controller, "m_StaminaRechargeBoost", 0.2f);
		Set(controller, "m_StuckSpeed", 2f);
		// Fill comes after the Set calls, so it only creates references still unset; the halo and
		// both trails it creates are then hidden or disabled.
		Fill(controller);
		Get<GameObject>(controller, "m_FoodHalo").SetActive(false);
		Get<TrailRenderer>(controller, "m_TurboTrail").enabled = false;
		Get<TrailRenderer>(controller, "m_TrainersTrail").enabled = false;
	}

	/// <summary>
	/// Shared by the player and the zombies, and only the dash boost depends on lunge: the player
	/// gets 2 + 0.5 = 2.5 and zombies 2 + 1 = 3.
	/// </summary>
	private static void SetRunner(Runner runner, float speedLimit, float lunge)
	{
		Set(runner, "m_SpeedLimit", speedLimit);
		Set(runner, "m_SpeedLimitIncrement", 0.25f);
		Set(runner, "m_Acceleration", 3f);
		Set(runner, "m_Deceleration", 3f);
		Set(runner, "m_TurnRate", 0.15f);
		Set(runner, "m_DashBoost", 2f + lunge);
		Set(runner, "m_DashContinuousBoost", 2f);
		Set(runner, "m_DashAccelerationBoost", 6f);
		Set(runner, "m_DelayPenalty", 0.5f);
		Set(runner, "m_DodgePenalty", 0.8f);
		Set(runner, "m_AnimationSpeedMultiplier", 0.25f);
		Set(runner, "m_HasDashAnimation", true);
	}

	private static InputHUDBase[] BuildInputHUDs(Transform parent)
	{
		InputHUDTouch touch = Make("TouchHUD", parent).AddComponent<InputHUDTouch>();
		Set(touch, "m_SensitivityCurves", SensitivityCurves());
		InputHUDGyro gyro = Make("GyroHUD", parent).AddComponent<InputHUDGyro>();
		Set(gyro, "m_SensitivityCurves", SensitivityCurves());
		InputHUDGamepad gamepad = Make("GamepadHUD", parent).AddComponent<InputHUDGamepad>();
		// Three weights, like the three sensitivity curves the touch and gyro HUDs get.
		Set(gamepad, "m_LinearCtrlWeight", new float[] { 0f, 0.5f, 1f });
		InputHUDBase[] huds = new InputHUDBase[] { touch, gyro, gamepad };
		foreach(InputHUDBase hud in huds)
		{
			GameObject itemButton = Make("ItemButton", hud.transform);
			// m_ItemButton is set before Fill(hud), so Fill leaves this button in place.
			Set(hud, "m_ItemButton", itemButton);
			Set(itemButton.AddComponent<UseItemButtonIcons>(), "m_Icons", PowerupIcons(itemButton.transform));
			Fill(hud);
		}
		return huds;
	}

	/// <summary>
	/// Gentle, even and sharp responses for sensitivity 0, 1 and 2.
	/// </summary>
	private static AnimationCurve[] SensitivityCurves()
	{
		// Keyframe takes time, value, in-tangent and out-tangent. The first curve starts flat and
		// ends with slope 2, the third does the reverse, and the middle one is a straight line.
		return new AnimationCurve[] {
			new AnimationCurve(new Keyframe(0f, 0f, 0f, 0f), new Keyframe(1f, 1f, 2f, 2f)),
			AnimationCurve.Linear(0f, 0f, 1f, 1f),
			new AnimationCurve(new Keyframe(0f, 0f, 2f, 2f), new Keyframe(1f, 1f, 0f, 0f)) };
	}

	private static GameObject[] PowerupIcons(Transform parent)
	{
		// The first enum name is dropped, matching the item pool's values 1 to 7. Each icon is
		// named Icon plus the power-up name and starts inactive.
		return Children(parent, false, Array.ConvertAll(Enum.GetNames(typeof(global::Powerup))[1..], n => "Icon" + n));
	}

	//---------------------------------------------------------------------

	private static void BuildRoad(Transform parent)
	{
		GameObject road = Make("Road", parent);
		PropManager props = road.AddComponent<PropManager>();
		RandomFloatBuffer floats = road.AddComponent<RandomFloatBuffer>();
		Set(floats, "m_Min", 0f);
		Set(floats, "m_Max", 1f);
		RandomIntBuffer ints = road.AddComponent<RandomIntBuffer>();
		Set(ints, "m_Min", 0);
		Set(ints, "m_Max", 100);
		Set(props, "m_FloatBuffer", floats);
		Set(props, "m_IntBuffer", ints);
		// There are two chances, one for each prop pool below (obstacles, then vaultables).
		Set(props, "m_PropChance", new int[] { 60, 40 });

		Set(props, "m_SectionPool", Pool<ObjectPool>("Sections", road.transform, 8, BuildSection));
		Set(props, "m_BuildingPool", Pool<ObjectPool>("Buildings", road.transform, 40, (go, i) =>
			{
				Building building = go.AddComponent<Building>();
				// Sizes alternate with the index: even copies get 5, odd copies 10.
				Set(building, "m_Size", 5f + (i % 2) * 5f);
				Set(building, "m_OffsetRange", 1f);
			}));
		Set(props, "m_PropPools", new ObjectPool[] {
			Pool<ObjectPool>("Obstacles", road.transform, 8, (go, i) =>
				{
					go.tag = "Obstacle";
					// This is the same layer the sight-blocker masks contain, so obstacles block
					// sight.
					go.layer = LAYER_OBSTACLE;
					go.AddComponent<CircleCollider2D>().radius = 0.6f;
					go.AddComponent<Prop>();
				}),
			Pool<ObjectPool>("Vaultables", road.transform, 8, (go, i) =>
				{
					go.AddComponent<CircleCollider2D>().isTrigger = true;
					go.AddComponent<Prop>();
					go.AddComponent<Vaultable>();
				}) });
		Set(props, "m_PickupPool", Pool<ObjectPool>("Pickups", road.transform, 20, (go, i) =>
			{
				// Every fifth copy (indices 4, 9, 14 and 19) is a Gem, so the 20 pickups are 4
				// gems and 16 coins.
				if(i % 5 == 4)
				{
					go.AddComponent<Gem>();
				}
				else
				{
					go.AddComponent<Coin>();
				}
				// BuildPickup fetches the CircleCollider2D with GetComponent and adds none itself,
				// so it runs after the pickup component has been added.
				BuildPickup(go);
			}));
		Set(props, "m_ItemPool", Pool<ObjectPool>("Items", road.transform, 14, (go, i) =>
			{
				// i % 7 + 1 cycles through the values 1 to 7, so the 14 items hold each power-up
				// twice; for example, i = 8 gives 2.
				Set(go.AddComponent<PickupItem>(), "m_PowerUp", (Powerup)(i % 7 + 1));
				BuildPickup(go);
				EffectFlare flare = Make("Flare", go.transform).AddComponent<EffectFlare>();
				Set(flare, "m_SpinRate", 90f);
				Set(flare, "m_Bob", AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
				Set(flare, "m_BobTop", 0.2f);
				Fill(flare);
			}));
		// The chew-toy pool sits under the scene root rather than the road, and no field here
		// holds it.
		Pool<ChewToyPool>("ChewToys", parent, 6, (go, i) =>
			{
				ChewToyDrop drop = go.AddComponent<ChewToyDrop>();
				GameObject region = Make("Region", go.transform, false);
				CircleCollider2D regionCollider = region.AddComponent<CircleCollider2D>();
				regionCollider.isTrigger = true;
				// The region is a 4-unit trigger circle, and it starts inactive like the source.
				regionCollider.radius = 4f;
				region.AddComponent<ZombieDistraction>();
				GameObject source = Make("Source", go.transform, false);
				source.AddComponent<CircleCollider2D>().isTrigger = true;
				source.AddComponent<ZombieDistractionSource>();
				Set(drop, "m_Region", region);
				Set(drop, "m_Source", source);
			});
	}

	private static void BuildPickup(GameObject pickup)
	{
		pickup.GetComponent<CircleCollider2D>().isTrigger = true;
		Make("Body", pickup.transform).AddComponent<Animator>();
	}

	/// <summary>
	/// A section of road: borders, prop, pickup and zombie spawn points, a navigation point, and
	/// on every other section a wave marker.
	/// </summary>
	private static void BuildSection(GameObject go, int index)
	{
		RoadSection section = go.AddComponent<RoadSection>();
		RoadSection.BuildingRun run = new RoadSection.BuildingRun { start = 0, length = 20 };
		Set(section, "m_BuildingsLeft", new List<RoadSection.BuildingRun> { run });
		Set(section, "m_BuildingsRight", new List<RoadSection.BuildingRun> { run });
		Transform t = go.transform;
		for(int i = 0; i < 4; i++)
		{
			// Copies 0 and 1 sit at x = -34.5 and copies 2 and 3 at x = 34.5, with y alternating
			// between 5 and 15. At radius 30, their inner edges fall at x = ±4.5.
			GameObject border = Make("Border", t, true, new Vector3((i < 2 ? -1f : 1f) * 34.5f, 5f + (i % 2) * 10f, 0f));
			border.tag = "Border";
			border.AddComponent<CircleCollider2D>().radius = 30f;
		}
		// Pool index 0 is the obstacle pool and 1 the vaultable pool, in the order of m_PropPools.
		Set(Make("PropSpawn", t, true, new Vector3(-1.5f, 6f, 0f)).AddComponent<PropSpawn>(), "m_PoolIndex", 0);
		Set(Make("PropSpawn", t, true, new Vector3(1.5f, 14f, 0f)).AddComponent<PropSpawn>(), "m_PoolIndex", 1);
		for(int i = 0; i < 3; i++)
		{
			// i = 0, 1 and 2 give the positions (-1, 3), (0, 9) and (1, 15).
			Make("PickupSpawn", t, true, new Vector3(i - 1f, 3f + i * 6f, 0f)).AddComponent<PickupSpawn>();
		}
		Set(Make("ZombieSpawn", t, true, new Vector3(-2.5f, 10f, 0f)).AddComponent<ZombieSpawn>(), "m_Level", 1);
		Set(Make("ZombieSpawn", t, true, new Vector3(2.5f, 18f, 0f)).AddComponent<ZombieSpawn>(), "m_Level", 2);
		GameObject nav = Make("NavPoint", t, true, new Vector3(0f, 10f, 0f));
		nav.AddComponent<CircleCollider2D>().isTrigger = true;
		Set(nav.AddComponent<ZombieNavPoint>(), "m_SightBlockers", (LayerMask)(1 << LAYER_OBSTACLE));
		// Of the 8 section copies, those at odd indices 1, 3, 5 and 7 get a wave marker.
		if(index % 2 == 1)
		{
			Make("WaveEvent", t, true, new Vector3(0f, 0f, 0f)).AddComponent<WaveEvent>();
		}
	}

	private static void BuildZombies(Transform parent)
	{
		GameObject zombies = Make("Zombies", parent);
		ZombieManager manager = zombies.AddComponent<ZombieManager>();
		// Level-1 zombies get a speed limit of 4.5 and level-2 zombies 5.5, against the player's
		// 4.
		Set(manager, "m_Pools", new ObjectPool[] {
			Pool<ObjectPool>("Level1", zombies.transform, 10, (go, i) => BuildZombie(go, 4.5f)),
			Pool<ObjectPool>("Level2", zombies.transform, 6, (go, i) => BuildZombie(go, 5.5f)) });
		Set(manager, "m_SpawnChance", new float[] { 0.5f, 0.5f });
		Set(manager, "m_ZombieQuota", 2);
	}

	private static void BuildZombie(GameObject go, float speedLimit)
	{
		go.tag = "Zombie";
		go.AddComponent<CircleCollider2D>().radius = 0.4f;
		go.AddComponent<ZombieController>();
		Make("Body", go.transform).AddComponent<Animator>();
		SetRunner(go.GetComponent<Runner>(), speedLimit, 1f);
	}

	private static void BuildEffects(Transform parent)
	{
		GameObject effects = Make("Effects", parent);
		EffectsManager manager = effects.AddComponent<EffectsManager>();
		// One builder serves both the impact pool and the trail pool.
		Action<GameObject, int> burst = (go, i) =>
			{
				EffectBurst effect = go.AddComponent<EffectBurst>();
				Set(effect, "m_Duration", 0.4f);
				Set(effect, "m_Curve", AnimationCurve.EaseInOut(0f, 0f, 1f, 1f));
				Set(effect, "m_EndDepthScale", 2f);
				Set(effect, "m_EndWidthScale", 1f);
				Fill(effect);
			};
		Set(manager, "m_ImpactPool", Pool<ObjectPool>("Impacts", effects.transform, 6, burst));
		// Host reads this pool's m_ActiveRoot to report whether a dash trail is showing.
		Set(manager, "m_TrailPool", Pool<ObjectPool>("Trails", effects.transform, 4, burst));
		Set(manager, "m_RivalPool", Pool<ObjectPool>("Rivals", effects.transform, 3, (go, i) =>
			{
				Fill(go.AddComponent<RivalMarker>());
				Set(Make("Label", go.transform).AddComponent<Marker>(), "m_EulerAngles", new Vector3(-60f, 0f, 0f));
			}));
	}

	//---------------------------------------------------------------------

	private static BaseUIPanel[] BuildPanels(Transform parent, GameServicesManager services)
	{
		Transform panels = Make("Panels", parent).transform;

		// The gift panel is made first because the start panel refers to it.
		UIPanelGiftItem gift = Panel<UIPanelGiftItem>(panels);
		Set(gift, "m_Icons", Icons(gift.transform, "Icons", PowerupIcons));

		UIPanelStart start = Panel<UIPanelStart>(panels);
		Set(start, "m_GiftPanel", gift);
		Fill(start);
		// Fill created the record texts flat, and each is moved into the group that shows it.
		Within(start, "m_GroupServices", "m_RecordTextServices");
		Within(start, "m_GroupServicesAuto", "m_RecordTextServicesAuto");
		Within(start, "m_GroupNoServices", "m_RecordTextNoServices");
		// The face-cam buttons are created active inside the group Fill made for m_GroupEPFace.
		GameObject[] faceCam = Children(Get<GameObject>(start, "m_GroupEPFace").transform, true, "IconFaceCamOff", "IconFaceCamMicrophone", "IconFaceCamCamera");
		Array.ForEach(faceCam, b => b.AddComponent<GeoButton>());
		Set(start, "m_FaceCamButtons", faceCam);

		UIPanelSettings settings = Panel<UIPanelSettings>(panels);
		Set(settings, "m_CtrlSensitivityBars", Children(settings.transform, true, "SensitivityBar1", "SensitivityBar2", "SensitivityBar3"));

		UIPanelItemSelection selection = Panel<UIPanelItemSelection>(panels);
		Set(selection, "m_Icons", Icons(selection.transform, "Icons", PowerupIcons));

		UIPanelStore store = Panel<UIPanelStore>(panels);
		UIPanelStore.StoreItem[] items = StoreItems();
		Set(store, "m_Items", items);
		// There is one icon per store item, in the same order as m_Items, named Icon plus the
		// power-up, or plus the billing ID for real-money packs, e.g. IconFood or Iconcoins_small.
		Set(store, "m_Icons", Icons(store.transform, "Icons", t => Children(t, false, Array.ConvertAll(items, item => "Icon" + (item.powerup == global::Powerup.None ? item.billingID : item.powerup.ToString())))));
		Fill(store);
		Within(store, "m_ItemCounter", "m_ItemCounterText");

		UIPanelGameOver gameOver = Panel<UIPanelGameOver>(panels);
		Fill(gameOver);
		Get<Text>(gameOver, "m_AdCountText").text = "0";

		UIPanelDialog dialog = Panel<UIPanelDialog>(panels);
		Set(dialog, "m_YesObjects", Children(dialog.transform, false, "YesTick", "YesStar"));
		Set(dialog, "m_NoObjects", Children(dialog.transform, false, "NoCross"));

		UIPanelScoresLeaderboard leaderboard = Panel<UIPanelScoresLeaderboard>(panels);
		// Ten rows, named Row1 to Row10.
		LeaderboardUiEntry[] rows = new LeaderboardUiEntry[10];
		for(int i = 0; i < rows.Length; i++)
		{
			rows[i] = Make("Row" + (i + 1), leaderboard.transform).AddComponent<LeaderboardUiEntry>();
			Fill(rows[i]);
		}
		Set(leaderboard, "m_Entries", rows);

		UIPanelScoresAchievements achievements = Panel<UIPanelScoresAchievements>(panels);
		// One entry per AchievementHandle value.
		AchievementUiEntry[] entries = new AchievementUiEntry[Enum.GetValues(typeof(AchievementHandle)).Length];
		for(int i = 0; i < entries.Length; i++)
		{
			entries[i] = Make("Achievement" + (i + 1), achievements.transform).AddComponent<AchievementUiEntry>();
			Set(entries[i], "m_SpriteCompleted", new Sprite("Completed"));
			Set(entries[i], "m_SpritePending", new Sprite("Pending"));
			Set(entries[i], "m_DescriptionCompleted", "Achievement " + (i + 1) + ": done");
			Set(entries[i], "m_DescriptionPending", "Achievement " + (i + 1) + ": not yet");
			Fill(entries[i]);
		}
		Set(achievements, "m_Entries", entries);

		UIPanelScoresLogin login = Panel<UIPanelScoresLogin>(panels);
		UIPanelScoresCreateUser createUser = Panel<UIPanelScoresCreateUser>(panels);
		// The panel-based scores UI sits on the Panels object and links the four scores panels,
		// then becomes the services manager's m_UI.
		GameServicesUI_PanelBased scoresUI = panels.gameObject.AddComponent<GameServicesUI_PanelBased>();
		Set(scoresUI, "m_LoginPanel", login);
		Set(scoresUI, "m_CreateUserPanel", createUser);
		Set(scoresUI, "m_LeaderboardPanel", leaderboard);
		Set(scoresUI, "m_AchievementsPanel", achievements);
		Set(services, "m_UI", scoresUI);

		// This array is what InterfaceManager receives. Panels filled earlier are filled again in
		// the loop, but Fill only touches fields still null.
		BaseUIPanel[] all = new BaseUIPanel[] {
			Panel<UIPanelSplashScreen>(panels), start, settings, store, selection, gift,
			gameOver, Panel<UIPanelNewRecord>(panels), Panel<UIPanelSnapshot>(panels),
			dialog, Panel<UIPanelThinking>(panels), Panel<UIPanelScoresRoot>(panels),
			login, createUser, leaderboard, achievements };
		foreach(BaseUIPanel panel in all)
		{
			Fill(panel);
		}
		return all;
	}

	/// <summary>
	/// The store's stock: power-up packs of three for coins or gems, then the four real-money packs,
	/// which must stay last.
	/// </summary>
	private static UIPanelStore.StoreItem[] StoreItems()
	{
		return new UIPanelStore.StoreItem[] {
			Item(string.Empty, global::Powerup.Food, UIPanelStore.TransactionType.Coins, 100),
			Item(string.Empty, global::Powerup.ChewToy, UIPanelStore.TransactionType.Coins, 150),
			Item(string.Empty, global::Powerup.Trainers, UIPanelStore.TransactionType.Coins, 150),
			Item(string.Empty, global::Powerup.Shield, UIPanelStore.TransactionType.Coins, 200),
			Item(string.Empty, global::Powerup.Turbo, UIPanelStore.TransactionType.Coins, 200),
			Item(string.Empty, global::Powerup.CoinFrenzy, UIPanelStore.TransactionType.Gems, 2),
			Item(string.Empty, global::Powerup.ItemFrenzy, UIPanelStore.TransactionType.Gems, 3),
			Item("coins_small", global::Powerup.None, UIPanelStore.TransactionType.IAP, 0),
			Item("coins_large", global::Powerup.None, UIPanelStore.TransactionType.IAP, 0),
			Item("gems_small", global::Powerup.None, UIPanelStore.TransactionType.IAP, 0),
			Item("gems_large", global::Powerup.None, UIPanelStore.TransactionType.IAP, 0) };
	}

	private static UIPanelStore.StoreItem Item(string billingID, Powerup powerup, UIPanelStore.TransactionType type, int cost)
	{
		// Power-up packs hold 3 each and real-money packs 1.
		return new UIPanelStore.StoreItem { billingID = billingID, powerup = powerup, transactionType = type, cost = cost, quantity = (powerup == global::Powerup.None) ? 1 : 3 };
	}

	private static T Panel<T>(Transform parent) where T : BaseUIPanel
	{
		return Make(typeof(T).Name, parent).AddComponent<T>();
	}

	/// <summary>
	/// Moves the part of a panel held by one field into the group held by another.
	/// </summary>
	private static void Within(Component panel, string group, string part)
	{
		// The part keeps its local position when it is moved into the group.
		Get<Component>(panel, part).transform.SetParent(Get<GameObject>(panel, group).transform, false);
	}

	private static IconSwitcher Icons(Transform parent, string name, Func<Transform, GameObject[]> icons)
	{
		IconSwitcher switcher = Make(name, parent).AddComponent<IconSwitcher>();
		Set(switcher, "m_Icons", icons(switcher.transform));
		return switcher;
	}

	//---------------------------------------------------------------------
	// building blocks

	/// <summary>
	/// A pool whose pooled copies are made inactive under its pool root by build.
	/// </summary>
	private static T Pool<T>(string name, Transform parent, int count, Action<GameObject, int> build) where T : ObjectPool
	{
		GameObject go = Make(name, parent);
		T pool = go.AddComponent<T>();
		Transform pooled = Make("Pooled", go.transform).transform;
		Set(pool, "m_PoolRoot", pooled);
		Set(pool, "m_ActiveRoot", Make("Active", go.transform).transform);
		for(int i = 0; i < count; i++)
		{
			// Copies are named after the pool plus their index, e.g. Sections0 to Sections7, and
			// start inactive under Pooled, while Active starts empty.
			build(Make(name + i, pooled, false), i);
		}
		return pool;
	}

	public static GameObject Make(string name, Transform parent, bool active = true, Vector3 localPosition = default(Vector3))
	{
		// Every object gets a RectTransform, whether it is interface or world.
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		go.transform.localPosition = localPosition;
		// Activation comes last, after parenting and positioning.
		go.SetActive(active);
		return go;
	}

	private static GameObject[] Children(Transform parent, bool active, params string[] names)
	{
		return Array.ConvertAll(names, n => Make(n, parent, active));
	}

	/// <summary>
	/// Gives every unset serialized reference of the component a fresh child object named after
	/// the field, holding a component of the field's type where it is one.
	/// </summary>
	public static void Fill(Component component)
	{
		foreach(FieldInfo field in Fields(component.GetType()))
		{
			Type type = field.FieldType;
			// Fill skips fields that are neither public nor marked SerializeField, fields already
			// set, fields not of type GameObject or a Component, and abstract types, so arrays are
			// skipped.
			if(!(field.IsPublic || field.IsDefined(typeof(SerializeField))) || field.GetValue(component) != null
				|| !(type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) || type.IsAbstract)
			{
				continue;
			}
			// The first two characters of the field name are cut off, so m_MusicSource makes a
			// child named MusicSource.
			GameObject child = Make(field.Name.Substring(2), component.transform);
			object value = child;
			if(typeof(Transform).IsAssignableFrom(type))
			{
				// A Transform field gets the child's own transform instead of a new component.
				value = child.transform;
			}
			else if(type != typeof(GameObject))
			{
				value = child.AddComponent(type);
			}
			field.SetValue(component, value);
		}
	}

	/// <summary>
	/// Writes the first field of that name found by Fields, searching the most derived type first,
	/// and throws if no field matches.
	/// </summary>
	public static void Set(object target, string name, object value)
	{
		foreach(FieldInfo field in Fields(target.GetType()))
		{
			if(field.Name == name)
			{
				field.SetValue(target, value);
				return;
			}
		}
		throw new ArgumentException(target.GetType().Name + " has no field " + name);
	}

	/// <summary>
	/// Reads a field found the same way as in Set and casts it to T; an unknown name throws.
	/// </summary>
	public static T Get<T>(object target, string name)
	{
		foreach(FieldInfo field in Fields(target.GetType()))
		{
			if(field.Name == name)
			{
				return (T)field.GetValue(target);
			}
		}
		throw new ArgumentException(target.GetType().Name + " has no field " + name);
	}

	/// <summary>
	/// The search walks from the type up its base types, stopping before MonoBehaviour.
	/// DeclaredOnly at each level lists every field exactly once, including private fields of base
	/// classes, which a single GetFields call on the derived type would not return.
	/// </summary>
	private static IEnumerable<FieldInfo> Fields(Type type)
	{
		for(; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
		{
			foreach(FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				yield return field;
			}
		}
	}
}
