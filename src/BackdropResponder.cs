/*
 * Swaps this object's GUITexture image for the skin's backdrop whenever the skin changes.
 */
using UnityEngine;

public class BackdropResponder : MonoBehaviour {

	void skinDidChange( AppSkin skin )
	{
		((GUITexture) gameObject.GetComponent("GUITexture")).texture = skin.backdrop;
	}	
}
