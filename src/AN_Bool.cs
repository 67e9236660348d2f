/// <summary>
/// Two-valued yes or no choice, declared with Yes first so Yes is value zero.
/// </summary>
public enum AN_Bool { Yes, No}
