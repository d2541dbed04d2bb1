/*
 * Per-ball flags: sticking, slickness, colour index (default -1), and a scored visit mark.
 */
using UnityEngine;

[System.Serializable]
public class Sticky : MonoBehaviour {
	public bool ballStick = true;
	public bool slick = false;
	public int color = -1;
	public bool scored = false;
}
