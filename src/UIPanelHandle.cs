/// <summary>
/// One handle per interface panel; None shows no panel (the race runs with only its HUD).
/// </summary>
public enum UIPanelHandle
{
	None,
	SplashScreen,
	StartMenu,
	SettingsMenu,
	StoreMenu,
	ItemSelectMenu,
	GiftItem,
	GameOverMenu,
	NewRecord,
	Snapshot,
	DialogPopup,
	Thinking,
	ScoresRoot,
	ScoresLogin,
	ScoresCreateUser,
	ScoresLeaderboard,
	ScoresAchievements
}
