using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Small shared routines: GUI rectangles, number and time formats, ray maths, texture shading and
/// resizing, ranges, shuffling and capitalising.
/// </summary>
public static class Helpers {
	
	public static Rect RectCentered(float width, float height) {
		return new Rect(Screen.width / 2 - width / 2, Screen.height / 2 - height / 2, width, height);
	}
	
	/// <summary>
	/// Minutes and seconds, e.g. 65.3 gives "1:05".
	/// </summary>
	public static string FormatTime(float seconds) {
		int whole = (int)seconds;
		return string.Format("{0}:{1:00}", whole / 60, whole % 60);
	}
	
	/// <summary>
	/// Dollars with thousands separators and cents, e.g. 1234.5 gives "$1,234.50".
	/// </summary>
	public static string FormatMoney(float amount) {
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, "${0:#,0.00}", amount);
	}
	
	/// <summary>
	/// Distance along the ray to the plane of points p with Dot(normal, p) == distance.
	/// </summary>
	public static float DistanceRayPlane(Ray ray, Vector3 normal, float distance) {
		float facing = Vector3.Dot(normal, ray.direction);
		if (facing == 0) return 0;
		return (distance - Vector3.Dot(normal, ray.origin)) / facing;
	}
	
	/// <summary>
	/// A copy of the texture tinted by color.
	/// </summary>
	public static Texture2D ShadeTexture(Texture2D texture, Color color) {
		Texture2D shaded = new Texture2D(texture.width, texture.height);
		for (int y = 0; y < texture.height; y++)
			for (int x = 0; x < texture.width; x++)
				shaded.SetPixel(x, y, texture.GetPixel(x, y) * color);
		shaded.Apply();
		shaded.name = string.Format("{0} {1:X2}{2:X2}{3:X2}", texture.name, (int)(color.r * 255), (int)(color.g * 255), (int)(color.b * 255));
		return shaded;
	}
	
	/// <summary>
	/// A resized copy, sampled bilinearly when smooth is set, or by nearest pixel.
	/// </summary>
	public static Texture2D TextureResize(Texture2D texture, int width, int height, bool smooth) {
		Texture2D resized = new Texture2D(width, height);
		for (int y = 0; y < height; y++) {
			for (int x = 0; x < width; x++) {
				float u = (x + 0.5f) * texture.width / width - 0.5f;
				float v = (y + 0.5f) * texture.height / height - 0.5f;
				if (!smooth) {
					resized.SetPixel(x, y, texture.GetPixel(Mathf.Clamp((int)(u + 0.5f), 0, texture.width - 1), Mathf.Clamp((int)(v + 0.5f), 0, texture.height - 1)));
					continue;
				}
				int x0 = (int)Mathf.Floor(u), y0 = (int)Mathf.Floor(v);
				float fu = u - x0, fv = v - y0;
				Color bottom = texture.GetPixel(x0, y0) * (1 - fu) + texture.GetPixel(x0 + 1, y0) * fu;
				Color top = texture.GetPixel(x0, y0 + 1) * (1 - fu) + texture.GetPixel(x0 + 1, y0 + 1) * fu;
				resized.SetPixel(x, y, bottom * (1 - fv) + top * fv);
			}
		}
		resized.Apply();
		return resized;
	}
	
	/// <summary>
	/// How far value has gone from start toward end, clamped to 0 to 1; start may be the larger,
	/// e.g. (6, 10, 4) gives 0.667.
	/// </summary>
	public static float PercentInRange(float value, float start, float end) {
		if (start == end) return value >= end ? 1 : 0;
		return Mathf.Clamp01((value - start) / (end - start));
	}
	
	public static void ShuffleArrayList(ArrayList list) {
		for (int i = list.Count - 1; i > 0; i--) {
			int j = UnityEngine.Random.Range(0, i + 1);
			object swap = list[i];
			list[i] = list[j];
			list[j] = swap;
		}
	}
	
	public static string Capitalize(string text) {
		if (string.IsNullOrEmpty(text)) return text;
		return char.ToUpper(text[0]) + text.Substring(1);
	}
}
