/*
 * On a didClickMessage message, finds the splash object's Bootstrap and calls its didSelectSplash.
 */
using UnityEngine;

public class RemoteMessagingResponder : MonoBehaviour {
	
	public RemoteMessagingResponder() {
	}
	
	private void didClickMessage() {
		Bootstrap loader = GameObject.Find("splash").GetComponent<Bootstrap>();
		loader.didSelectSplash();	
	}
}
