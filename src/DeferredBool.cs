/// <summary>
/// A yes or no answer that may still be on its way.
/// </summary>
public enum DeferredBool
{
	False,
	True,
	Pending
}
