/*
 * Opens and closes a menu panel when the menu title is selected, and tells the
 * ApplicationController's notificationTarget about each step by broadcast, with no error if
 * nothing receives it. The menuVisible_ flag is the only state: didSelectMenuTitle reads it to
 * choose a show or dismiss transition on the child named menuPanel, then flips it. A preparing
 * message goes out at once. The will and did messages come from a coroutine half a second later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuBarResponder : MonoBehaviour {
	
	public Camera menuCamera;
	                         
	/// <summary>
	/// True between an open and the next close; Start sets it false, and it decides which branch
	/// didSelectMenuTitle takes.
	/// </summary>
	bool menuVisible_;
	
	// Use this for initialization
	void Start () {
		menuVisible_ = false;	
		//make the transition show/hide animations instant
		UIPanel panel = (UIPanel)transform.FindChild("menuPanel").GetComponent("UIPanel");
		// Covers all of the panel's transitions, not only the two modes started below.
		for(int i = 0; i < panel.transitions.list.Length; i++){
			for(int j = 0; j < panel.transitions.list[i].animParams.Length; j++){
				panel.transitions.list[i].animParams[j].duration = 0.0f;
			}
		}
	}
	
	IEnumerator notifyMenuEvent(bool open)
    {
       	// Waits half a second before notifying; on close, both disappear messages go out together
       	// after that delay.
       	yield return new WaitForSeconds (.5f);
		if(open){
			((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).notificationTarget.BroadcastMessage("menuWillAppear", SendMessageOptions.DontRequireReceiver);
		}
		else{
			//overlay
			((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).notificationTarget.BroadcastMessage("menuWillDisappear", SendMessageOptions.DontRequireReceiver);
			//main
			((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).notificationTarget.BroadcastMessage("menuDidDisappear", SendMessageOptions.DontRequireReceiver);
		}
    }

	private void didSelectMenuTitle() {			
		if(!menuVisible_) {
			//opening the menu
			((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).notificationTarget.BroadcastMessage("menuPreparingToAppear", SendMessageOptions.DontRequireReceiver);
			StartCoroutine(notifyMenuEvent(true));
			menuVisible_ = true;
			//open the menu
			UIPanel panel = (UIPanel)transform.FindChild("menuPanel").GetComponent("UIPanel");
			panel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
			panel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
		}
		else if (menuVisible_){
			//closing the menu
			menuVisible_ = false;
			((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).notificationTarget.BroadcastMessage("menuPreparingToDisappear", SendMessageOptions.DontRequireReceiver);
			//hide the menu
			UIPanel panel = (UIPanel)transform.FindChild("menuPanel").GetComponent("UIPanel");
			panel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
			StartCoroutine(notifyMenuEvent(false));
		}
	}
}
