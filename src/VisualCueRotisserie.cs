using UnityEngine;

/// <summary>
/// Moves cue objects between primary, left and right along named iTweenPath paths and tells each
/// cue whether it is primary.
/// </summary>
public class VisualCueRotisserie : MonoBehaviour {
	
	public float animationDuration;
	public Transform primaryCueTarget;
	public Transform leftCueTarget;
	public Transform rightCueTarget;
	public GameObject[] cue;
	private int primaryCue_;
	private RaycastHit hitDetection_;
		
	// Use this for initialization
	void Start () {
		primaryCue_ = 0;
		hitDetection_ = new RaycastHit();
		hitDetection_.ToString();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	//hook these to the onRelease methods in the previous/next objects
	
	private void rotateLeft() {
		//primary moves left
		//left goes to right
		//right goes to primary
		iTween.MoveTo(cue[primaryCue_], iTween.Hash("path", iTweenPath.GetPath("primaryToLeft"),"time", animationDuration));
		// Wraps by subtracting cue.Length once; with three cues and primary 2, this picks 0 and 1.
		iTween.MoveTo(cue[(primaryCue_+1 < cue.Length ? primaryCue_+1 : (primaryCue_+1)-cue.Length)], iTween.Hash("path", iTweenPath.GetPath("leftToRight"),"time", animationDuration));
		iTween.MoveTo(cue[(primaryCue_+2 < cue.Length ? primaryCue_+2 : (primaryCue_+2)-cue.Length)], iTween.Hash("path", iTweenPath.GetPath("rightToPrimary"),"time", animationDuration));
		
		// Left decrements with wrap to the last index, and right increments with wrap to 0.
		primaryCue_--;
		if(primaryCue_ < 0){
			primaryCue_ = cue.Length - 1;
		}
		
		for(int i = 0; i < cue.Length; i++){
			// Every cue is told its state, so only the cue at primaryCue_ is primary afterwards.
			cue[i].BroadcastMessage((i == primaryCue_ ? "visualCueIsPrimary" : "visualCueIsSecondary"), SendMessageOptions.DontRequireReceiver);	
		}
	}
	
	
	private void rotateRight(){
		//primary moves right
		//right goes to left
		//left goes to primary
		iTween.MoveTo(cue[primaryCue_], iTween.Hash("path", iTweenPath.GetPath("primaryToRight"),"time", animationDuration));
		// Wraps by adding cue.Length once; with three cues and primary 0, this picks 2 and 1.
		iTween.MoveTo(cue[(primaryCue_-1 >= 0 ? primaryCue_-1 : (primaryCue_-1)+cue.Length)], iTween.Hash("path", iTweenPath.GetPath("rightToLeft"),"time", animationDuration));
		iTween.MoveTo(cue[(primaryCue_-2 >= 0 ? primaryCue_-2 : (primaryCue_-2)+cue.Length)], iTween.Hash("path", iTweenPath.GetPath("leftToPrimary"),"time", animationDuration));
		
		primaryCue_++;	
		if(primaryCue_ > cue.Length-1){
			primaryCue_ = 0;
		}
		
		for(int i = 0; i < cue.Length; i++){
			cue[i].BroadcastMessage((i == primaryCue_ ? "visualCueIsPrimary" : "visualCueIsSecondary"), SendMessageOptions.DontRequireReceiver);	
		}
	}
}
