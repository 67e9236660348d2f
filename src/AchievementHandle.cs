/// <summary>
/// One handle per entry of the backends' achievement id tables, in the same order.
/// </summary>
public enum AchievementHandle
{
	Achievement1,
	Achievement2,
	Achievement3,
	Achievement4,
	Achievement5,
	Achievement6,
	Achievement7
}
