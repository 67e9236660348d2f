/// <summary>
/// A friend's best distance in metres.
/// </summary>
public class RivalScore
{
	public string name;
	public float distance;
}
