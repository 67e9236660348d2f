// Stand-in for the Full Inspector editor plugin (namespace FullInspector). Only the attribute the
// game's scripts put on their classes; it changes nothing outside the Unity editor.

namespace FullInspector
{
	/// <summary>
	/// Marks a class to be drawn by the Full Inspector editor only. No effect at run time.
	/// </summary>
	[System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct)]
	public class fiInspectorOnlyAttribute : System.Attribute
	{
	}
}
