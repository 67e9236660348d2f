/// <summary>
/// The pool of chew toy drops.
/// </summary>
public class ChewToyPool : ObjectPool
{
	public static ChewToyPool instance { get; private set; }

	private void Awake()
	{
		instance = this;
	}
}
