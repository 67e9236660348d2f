/*
 * Computes the Animator hash of each trigger and parameter name once, when the class is first
 * used, so callers can pass the int instead of hashing the string on every call.
 */
using UnityEngine;

/// <summary>
/// Animator hashes of the triggers and parameters that the scripts set.
/// </summary>
public static class AnimationHashes
{
	public static readonly int start = Animator.StringToHash("start");
	public static readonly int dead = Animator.StringToHash("dead");
	public static readonly int eat = Animator.StringToHash("eat");
	public static readonly int vault = Animator.StringToHash("vault");
	public static readonly int lunge = Animator.StringToHash("lunge");
	public static readonly int dodgeLeft = Animator.StringToHash("dodgeLeft");
	public static readonly int dodgeRight = Animator.StringToHash("dodgeRight");
	public static readonly int shrink = Animator.StringToHash("shrink");
	public static readonly int stretch1 = Animator.StringToHash("stretch1");
	public static readonly int stretch2 = Animator.StringToHash("stretch2");
	public static readonly int speed = Animator.StringToHash("speed");
}
