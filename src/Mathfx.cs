using UnityEngine;

/// <summary>
/// Easing curves between start and end for value 0 to 1.
/// </summary>
public static class Mathfx {
	
	/// <summary>
	/// Eases in and out along a smoothstep.
	/// </summary>
	public static float Hermite(float start, float end, float value) {
		value = Mathf.Clamp01(value);
		return Mathf.Lerp(start, end, value * value * (3.0f - 2.0f * value));
	}
	
	/// <summary>
	/// Eases out with a damped bounce: it overshoots end, swings back and settles on it at 1.
	/// </summary>
	public static float Berp(float start, float end, float value) {
		value = Mathf.Clamp01(value);
		value = (Mathf.Sin(value * Mathf.PI * (0.2f + 2.5f * value * value * value)) * Mathf.Pow(1f - value, 2.2f) + value) * (1f + (1.2f * (1f - value)));
		return start + (end - start) * value;
	}
}
