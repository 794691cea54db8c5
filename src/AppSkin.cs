/*
 * Inspector-set theme values: a name, two textures, a phase text font and color, and four dial
 * colors.
 */
using UnityEngine;

public class AppSkin : MonoBehaviour {
	public string skinName;
	public Texture2D backdrop;
	public Texture2D beginButton;
	public Font phaseTextFont;
	public Color phaseTextColor;
	public Color dialInhaleColor;
	public Color dialInhaleRetainColor;
	public Color dialExhaleColor;
	public Color dialExhaleRetainColor;
}
