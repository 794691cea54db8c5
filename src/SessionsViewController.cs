using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Steps through workouts, clamped at both ends with no wraparound.
/// </summary>
public class SessionsViewController : MonoBehaviour {
	
	public SpriteText workoutLabel;
	public UIScrollList patternScrollList;
	public GameObject patternItemPrefab;
	
	private int workoutIdx_;
	private List<Workout> workouts_;
	
	public void Start() {
		workoutIdx_ = 0;
		// The list starts empty and nothing here fills it; while it is empty the buttons leave the
		// label as it is.
		workouts_ = new List<Workout>();
		workoutLabel.Text = "My Daily Workout";
	}

	public void workoutDidSelectLeftButton() {
		workoutIdx_ = workoutIdx_ - 1 < 0 ? 0 : workoutIdx_ - 1;
		if (workouts_.Count > 0) workoutLabel.Text = workouts_[workoutIdx_].session.name;
	}

	public void workoutDidSelectRightButton() {
		workoutIdx_ = workoutIdx_ + 1 > workouts_.Count - 1 ? workouts_.Count - 1 : workoutIdx_ + 1;
		if (workouts_.Count > 0) workoutLabel.Text = workouts_[workoutIdx_].session.name;
	}
}
