using UnityEngine;

/// <summary>
/// A button drawn with geometry; Select gives it the pressed bump.
/// </summary>
[RequireComponent(typeof(PulseScaler))]
public class GeoButton : MonoBehaviour
{
	public void Select()
	{
		GetComponent<PulseScaler>().Pulse();
	}
}
