/*
 * Drives a layered breathing animation and its opacity control. Start caches the SuperSprite on
 * this object and four child PackedSprites (idle, inhale, exhale, retain), applies the saved
 * anatomical opacity, and shows the idle clip with the separate lungs sprite at frame 0. Workout
 * and step handlers switch the SuperSprite between clips and time each clip to the step's
 * duration, while the lungs sprite plays its inhale clip forward or backward. The opacity slider
 * and its up and down buttons appear only in the primary position, and Update hides them again two
 * seconds after the last show or button press.
 */
using UnityEngine;
using System.Collections;

public class AnatomicalIndicatorResponder : MonoBehaviour {

	public PackedSprite lungs;

	/// <summary>
	/// Set by visualCueIsPrimary and visualCueIsSecondary; opacityDidSelectShow acts only while it
	/// is true.
	/// </summary>
	private bool inPrimaryPosition_ = false;
	private SuperSprite sprite_;
	private PackedSprite idleSprite_;
	private PackedSprite inhaleSprite_;
	private PackedSprite exhaleSprite_;
	private PackedSprite retainSprite_;
	/// <summary>
	/// Seconds at each end of a retain step during which the retain clip may run;
	/// inhaleRetainStepDidProgress pauses it in between.
	/// </summary>
	private const float retainRate = 0.5f;
	/// <summary>
	/// Duration of the current retain step, saved at its start so the progress handler can work out
	/// when the closing run of the clip begins.
	/// </summary>
	private float storedRetainTime_;

	public UISlider opacitySlider;
	public GameObject wholeSliderGUI;
	public GameObject upButton;
	public GameObject downButton;
	/// <summary>
	/// Seconds the slider GUI has been visible since it was shown or a button was pressed; Update
	/// resets it whenever the GUI is inactive.
	/// </summary>
	private float timeInactive;


	void Start() {
		inPrimaryPosition_ = true;
		// The child lookups need children named exactly inhale, exhale, idle and retain; if one is
		// missing, the GetComponent call on the null result throws.
		sprite_ = (SuperSprite) gameObject.GetComponent("SuperSprite");
		inhaleSprite_ = (PackedSprite) transform.FindChild("inhale").GetComponent("PackedSprite");
		exhaleSprite_ = (PackedSprite) transform.FindChild("exhale").GetComponent("PackedSprite");
		idleSprite_ = (PackedSprite) transform.FindChild("idle").GetComponent("PackedSprite");
		retainSprite_ = (PackedSprite) transform.FindChild("retain").GetComponent("PackedSprite");
		
		opacitySlider.Value = UserOptionsManager.sharedManager.anatomicalOpacity;
		
		// Opacity goes through the coroutine, so the sprites and the ApplicationController receive
		// the saved value one frame after Start.
		didChangeOpacity();
		
		sprite_.PlayAnim( "idle" );
		lungs.SetCurFrame( 0 );
		
		timeInactive = 0f;
		wholeSliderGUI.SetActive(false);
		upButton.SetActive(false);
		downButton.SetActive(false);
	}
	
	/// <summary>
	/// With the GUI shown and no presses, timeInactive passes 2 after about two seconds of frames
	/// and all three controls are hidden; each up or down press restarts the count.
	/// </summary>
	void Update() {
		if (wholeSliderGUI.activeInHierarchy) {
			timeInactive += Time.deltaTime;
		} else {
			timeInactive = 0f;
		}
		
		if (timeInactive >= 2f) {
			timeInactive = 0f;
			wholeSliderGUI.SetActive(false);
			upButton.SetActive(false);
			downButton.SetActive(false);
		}
	}

	/// <summary>
	/// Waits one frame, then sets the alpha on the four sprites and reports it to the
	/// ApplicationController on the object named Application, which must exist with that component.
	/// </summary>
	IEnumerator updateOpacity(float opacity) {
		yield return 1;
		setOpacity( opacity );
		
		ApplicationController controller = (ApplicationController) GameObject.Find("Application").GetComponent("ApplicationController");
		controller.anatomicalOpacityDidChange( opacity );
		
		yield return 0;
	}
	
	void opacityDidSelectUp() {
		// Steps by 0.1 per press and restarts the auto-hide count before the new value is applied.
		opacitySlider.Value += 0.1f;
		
		timeInactive = 0f;
		didChangeOpacity();
	}
	
	void opacityDidSelectDown() {
		opacitySlider.Value -= 0.1f;
		
		timeInactive = 0f;
		didChangeOpacity();
	}
	
	void didChangeOpacity() {
		StartCoroutine( updateOpacity( opacitySlider.Value ) );
	}
	
	/// <summary>
	/// Shows the controls if the slider is hidden and hides them otherwise; in the secondary
	/// position it does nothing.
	/// </summary>
	void opacityDidSelectShow() {
		if (inPrimaryPosition_) {
			if (!opacitySlider.gameObject.activeInHierarchy) {
				upButton.SetActive(true);
				downButton.SetActive(true);
				wholeSliderGUI.gameObject.SetActive(true);
				opacitySlider.gameObject.SetActive(true);

				// The slider shows the saved value at once, and nextFrameShow sets the same value
				// again one frame later.
				opacitySlider.Value = UserOptionsManager.sharedManager.anatomicalOpacity;

				// temp restore for opacity change after scene loads
				StartCoroutine( nextFrameShow() );

			} else {
				wholeSliderGUI.gameObject.SetActive(false);
				upButton.SetActive(false);
				downButton.SetActive(false);
			}
		}
	}
	
	// temp restore for opacity change after scene loads 
	IEnumerator nextFrameShow() {
		yield return 1;
		opacitySlider.Value = UserOptionsManager.sharedManager.anatomicalOpacity;		
	}
	
	/// <summary>
	/// Toggles the options panel: when hidden it is activated at zero scale and, one frame later,
	/// asked to transition in; when shown it is asked to transition out.
	/// </summary>
	IEnumerator showOptions() {
		bool vis = transform.FindChild("optionsPanel").gameObject.activeInHierarchy;
		if (!vis) {
			transform.FindChild("optionsPanel").transform.localScale = new Vector3( 0, 0, 0 );
			transform.FindChild("optionsPanel").gameObject.SetActive(true);
			// The frame wait lets the newly activated panel run a frame before StartTransition is
			// called on it.
			yield return 1;
			UIPanel panel = (UIPanel) transform.FindChild("optionsPanel").GetComponent("UIPanel");
			panel.StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
		}
		else {
			UIPanel panel = (UIPanel) transform.FindChild("optionsPanel").GetComponent("UIPanel");
			panel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
		}

	}

	public void setOpacity( float v ) {
		// RGB comes from the inhale sprite's current material color, so all four layers end up
		// with that color and alpha v.
		Color c = inhaleSprite_.renderer.material.color;
		c.a = v;
		idleSprite_.renderer.material.color = c;
		inhaleSprite_.renderer.material.color = c;
		exhaleSprite_.renderer.material.color = c;
		retainSprite_.renderer.material.color = c;		
	}

	void visualCueIsPrimary() {
		inPrimaryPosition_ = true;
	}
	
	void visualCueIsSecondary() {
		inPrimaryPosition_ = false;
		if (transform.FindChild("optionsPanel").gameObject.activeInHierarchy) {
			UIPanel panel = (UIPanel) transform.FindChild("optionsPanel").GetComponent("UIPanel");
			panel.StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
		}
	}
	
	void workoutDidBegin( Workout ev )
	{
	}
	
	void workoutDidPause( Workout ev )
	{
		// Pausing holds both sprites on their current frames.
		sprite_.PauseAnim();
		lungs.PauseAnim();
	}
	
	void workoutDidEnd( Workout ev )
	{
		// Returns the figure to idle and rewinds the lungs to their first frame.
		sprite_.PlayAnim( "idle" );
		lungs.StopAnim();
		lungs.SetCurFrame( 0);
	}
	
	void inhaleStepDidBegin( InhaleActivity ev )
	{
		sprite_.PlayAnim( "inhale" );
		// Frames divided by seconds makes each clip fill the step: a 4 s inhale gives 23 / 4 =
		// 5.75 fps for the figure and 24 / 4 = 6 fps for the lungs.
		inhaleSprite_.SetFramerate( 23f / ev.duration ); // animation has 23 frames
		lungs.PlayAnim( "inhale" );
		lungs.SetFramerate( 24f / ev.duration ); // inhale has 24 frames
	}
	
	void inhaleStepDidEnd( InhaleActivity ev )
	{
		// Pausing holds the last shown frame until the next step starts its own clip.
		sprite_.PauseAnim();
		lungs.PauseAnim();
	}
	
	void exhaleStepDidBegin( ExhaleActivity ev )
	{
		sprite_.PlayAnim( "exhale" );
		exhaleSprite_.SetFramerate( 21f / ev.duration );
		// Exhale runs the lungs' inhale clip backward at the same 24-frame rate, so the lungs go
		// back to their start over the step's duration.
		lungs.PlayAnimInReverse( "inhale" );
		lungs.SetFramerate( 24f / ev.duration );
	}
	
	void exhaleStepDidEnd( ExhaleActivity ev )
	{
		sprite_.PauseAnim();
		lungs.PauseAnim();
	}
	
	void inhaleRetainStepDidBegin( InhaleRetainActivity ev )
	{
		sprite_.PlayAnim( "retain" );
		// The retain clip runs at a fixed rate instead of one tied to the duration; the progress
		// handler decides when it is paused.
		retainSprite_.SetFramerate( 18f ); // becomes a loop animation
		storedRetainTime_ = ev.duration;
	}
	
	void inhaleRetainStepDidEnd( InhaleRetainActivity ev )
	{
		sprite_.PauseAnim();
	}

	void inhaleRetainStepDidProgress( ActivityProgressNotificationData data )
	{
		// For a 4 s retain, animEndTime is 3.5: the clip runs until 0.5 s, stays paused between
		// 0.5 and 3.5 s, and resumes once elapsed time passes 3.45 s.
		float animEndTime = storedRetainTime_ - retainRate;
		
		if (data.elapsedTime > retainRate && data.elapsedTime < animEndTime ) {
			sprite_.PauseAnim();
		}
		else if ((data.elapsedTime > animEndTime-0.05f && data.elapsedTime < animEndTime+0.05f)
				|| data.elapsedTime > animEndTime-0.05f) {
			sprite_.UnpauseAnim();			
		}
	}
}
