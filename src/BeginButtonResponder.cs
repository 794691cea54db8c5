using UnityEngine;

public class BeginButtonResponder : MonoBehaviour {

	void Start() {
		
		SpriteText spriteText = (SpriteText)GetComponent("SpriteText");
		spriteText.Text = string.Empty;

		// A zero-time fade to 1 shows the button fully at start.
		iTween.FadeTo(this.gameObject.transform.parent.gameObject, 1.0f, 0.0f);
	}
	
	void skinDidChange( AppSkin skin ) {
	}
	
	void fadeOutDidComplete() {
		// now move it back on the z axis
		Vector3 pos = this.gameObject.transform.parent.gameObject.transform.position;
		// Sets z after the fade-out so the hidden button no longer sits in front of other
		// controls.
		pos.z = 0;							// NOTE - 0 corrosponds to level "1"
		this.gameObject.transform.parent.gameObject.transform.position = pos;					
	}
	
	void workoutDidBegin( Workout ev ) {
		(gameObject.transform.parent.gameObject.GetComponent("UIButton") as UIButton).controlIsEnabled = false;
		iTween.FadeTo(this.gameObject.transform.parent.gameObject, iTween.Hash("alpha", 0, "time", 0.35f, "oncomplete", "fadeOutDidComplete", "oncompletetarget", this.gameObject));
	}
	
	void workoutDidEnd( Workout ev ) {
		
		// first move the parent back on the z axis, so the buttons send events properly
		Vector3 pos = this.gameObject.transform.parent.gameObject.transform.position;
		// Moves the button in front again before enabling it, otherwise it does not receive
		// touches.
		pos.z = -10.26679f;
		this.gameObject.transform.parent.gameObject.transform.position = pos;					
		
		(gameObject.transform.parent.gameObject.GetComponent("UIButton") as UIButton).controlIsEnabled = true;
		iTween.FadeTo(this.gameObject.transform.parent.gameObject, iTween.Hash("alpha", 1f, "time", 0.35f));
	}
}
