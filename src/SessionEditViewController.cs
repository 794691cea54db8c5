/*
 * Editor for one WorkoutExercise: its duration, its pause and the counts of its four breath
 * phases. initData builds the option lists and the pie renderer once, and both appIsReady and
 * setExercise call it, so either can come first. setExercise converts the exercise's values to
 * list indices. Each left/right handler then steps an index with wraparound, writes the chosen
 * value into activeExercise_ and its steps list, and calls updateUI to refresh the labels and
 * redraw the pie. A step's duration is kept equal to its ratio times 1.25 wherever a ratio is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class SessionEditViewController : MonoBehaviour {
	
	public SpriteText sessionLabel;
	
	public SpriteText durationLabel;
	public SpriteText pauseDurationLabel;
	public SpriteText inhaleCountLabel;
	public SpriteText inhaleRetainCountLabel;
	public SpriteText exhaleCountLabel;
	public SpriteText exhaleRetainCountLabel;
	
	public GameObject patternPie;
	
	private int inhaleIdx_;
	private List<string> inhaleCounts_;
	
	private int inhaleRetainIdx_;
	private List<string> inhaleRetainCounts_;
	
	private int exhaleIdx_;
	private List<string> exhaleCounts_;
	
	private int exhaleRetainIdx_;
	private List<string> exhaleRetainCounts_;
	
	private int durationIdx_;
	private List<string> durations_;
	
	private int pauseIdx_;
	private List<string> pauseDurations_;
	
    private string sessionName_;
    private int exerciseNum_;
	private WorkoutExercise activeExercise_;
	private DialRenderer pieRenderer_;
	
	public void Start() {
	}
	
	private void initData() {
		// durations_ being non-null is the "already built" marker; every list and pieRenderer_ are
		// created together inside this block.
		if(durations_ == null) {
			durations_ = new List<string>();
			// Durations "1" to "30", in minutes according to the label.
			for(int i = 0; i < 30; i++) {
				durations_.Add((i + 1).ToString());
			}
			
		    pauseDurations_ = new List<string>();
		    // Pauses from 0 to 120 seconds in steps of 5; i = 24 gives "120".
		    for(int i = 0; i < 25; i++) {
				pauseDurations_.Add((5 * i).ToString());	
		    }
			
			inhaleCounts_ = new List<string>();
			inhaleCounts_.Add("2");
			inhaleCounts_.Add("3");
			inhaleCounts_.Add("4");
			inhaleCounts_.Add("5");
			inhaleCounts_.Add("6");
			inhaleCounts_.Add("7");
			inhaleCounts_.Add("8");
			inhaleCounts_.Add("9");
			inhaleCounts_.Add("10");
			inhaleCounts_.Add("11");
			inhaleCounts_.Add("12");
			
			inhaleRetainCounts_ = new List<string>();
			// "-" at index 0 means the phase has no retain step, and the retain handlers remove
			// the step when they land on it. Above 12 the entries skip values, so an index cannot
			// be worked out from a count and must be looked up.
			inhaleRetainCounts_.Add("-");
			inhaleRetainCounts_.Add("2");
			inhaleRetainCounts_.Add("3");
			inhaleRetainCounts_.Add("4");
			inhaleRetainCounts_.Add("5");
			inhaleRetainCounts_.Add("6");
			inhaleRetainCounts_.Add("7");
			inhaleRetainCounts_.Add("8");
			inhaleRetainCounts_.Add("9");
			inhaleRetainCounts_.Add("10");
			inhaleRetainCounts_.Add("11");
			inhaleRetainCounts_.Add("12");
			inhaleRetainCounts_.Add("14");
			inhaleRetainCounts_.Add("15");
			inhaleRetainCounts_.Add("16");
			inhaleRetainCounts_.Add("18");
			inhaleRetainCounts_.Add("20");
			inhaleRetainCounts_.Add("24");
			
			exhaleCounts_ = new List<string>();
			exhaleCounts_.Add("2");
			exhaleCounts_.Add("3");
			exhaleCounts_.Add("4");
			exhaleCounts_.Add("5");
			exhaleCounts_.Add("6");
			exhaleCounts_.Add("7");
			exhaleCounts_.Add("8");
			exhaleCounts_.Add("9");
			exhaleCounts_.Add("10");
			exhaleCounts_.Add("11");
			exhaleCounts_.Add("12");
			
			exhaleRetainCounts_ = new List<string>();
			exhaleRetainCounts_.Add("-");
			exhaleRetainCounts_.Add("2");
			exhaleRetainCounts_.Add("3");
			exhaleRetainCounts_.Add("4");
			exhaleRetainCounts_.Add("5");
			exhaleRetainCounts_.Add("6");
			exhaleRetainCounts_.Add("7");
			exhaleRetainCounts_.Add("8");
			exhaleRetainCounts_.Add("9");
			exhaleRetainCounts_.Add("10");
			exhaleRetainCounts_.Add("11");
			exhaleRetainCounts_.Add("12");
			
			pieRenderer_ = new DialRenderer(256, true, 1);
			pieRenderer_.skin = (GameObject.Find("Application").GetComponent("ApplicationController") as ApplicationController).activeSkin;
			// The quad shows the renderer's texture, so calling render() in updatePatternPie
			// redraws what is on screen.
			patternPie.renderer.material.mainTexture = pieRenderer_.texture;
		}
	}
	
	public void appIsReady() {
		initData();
	}
				 
	/// <summary>
	/// Ratios, durations and pauses not found in a list give index -1, and updateUI then throws;
	/// stored values must match these list entries.
	/// </summary>
	public void setExercise(string sessionName, int exerciseNum, WorkoutExercise ex) {
	   initData();
	   sessionName_ = sessionName;
	   exerciseNum_ = exerciseNum;
	   activeExercise_ = ex;
	   // Lookup compares ToString output: selectedDuration 5f gives "5" and index 4, while 5.5f
	   // gives "5.5" and -1.
	   durationIdx_ = indexForStringInList(ex.selectedDuration.ToString(), durations_);
	   pauseIdx_ = indexForStringInList(ex.pauseDuration.ToString(), pauseDurations_);
	   // A phase with no matching step stays at index 0; for the retain lists that entry is "-".
	   inhaleIdx_ = inhaleRetainIdx_ = exhaleIdx_ = exhaleRetainIdx_ = 0;
	   // If a phase type occurs more than once, the last step of that type sets the index.
	   for(int i = 0; i < ex.steps.Count; i++) {
			if(ex.steps[i] is InhaleActivity) {
				inhaleIdx_ = indexForStringInList(ex.steps[i].ratio.ToString(), inhaleCounts_);
			}
			if(ex.steps[i] is InhaleRetainActivity) {
				inhaleRetainIdx_ = indexForStringInList(ex.steps[i].ratio.ToString(), inhaleRetainCounts_);
			}
			if(ex.steps[i] is ExhaleActivity) {
				exhaleIdx_ = indexForStringInList(ex.steps[i].ratio.ToString(), exhaleCounts_);
			}
			if(ex.steps[i] is ExhaleRetainActivity) {
				exhaleRetainIdx_ = indexForStringInList(ex.steps[i].ratio.ToString(), exhaleRetainCounts_);
			}
			
			// Every step's duration is rewritten from its ratio, for example ratio 4 gives 5.0, so
			// setExercise changes the exercise even when nothing is edited.
			ex.steps[i].duration = ex.steps[i].ratio * 1.25f;
		}
		updateUI();
	}
	
	private int indexForStringInList(string str, List<string> lst) {
        int idx = -1;
        for(int i = 0; idx == -1 && i < lst.Count; i++) {
            if(lst[i] == str) {
                idx = i;
            }
        }
        Debug.Log("indexForStringInList:" + str + " - " + idx);
        return idx;
    }
	
	private void updatePatternPie() {
        pieRenderer_.exercise = activeExercise_;
        pieRenderer_.render();
	}
	
	/// <summary>
	/// Sets the ratio of the first step of the given type and recomputes its duration. idx receives
	/// the assigned ratio rather than a position and serves only as a found flag; the ratios passed
	/// are at least 2, so a match is never mistaken for -1. Returns false when no such step exists,
	/// and the retain handlers then call addStep.
	/// </summary>
	private bool updateStep(string type, int ratio) {
		int idx = -1;
		for(int i = 0; idx == -1 && i < activeExercise_.steps.Count; i++) {
			if(type == "inhale" && activeExercise_.steps[i] is InhaleActivity) {
				idx = activeExercise_.steps[i].ratio = ratio;
			} else if(type == "inhaleretain" && activeExercise_.steps[i] is InhaleRetainActivity) {
				idx = activeExercise_.steps[i].ratio = ratio;
			} else if(type == "exhale" && activeExercise_.steps[i] is ExhaleActivity) {
				idx = activeExercise_.steps[i].ratio = ratio;
			} else if(type == "exhaleretain" && activeExercise_.steps[i] is ExhaleRetainActivity) {
				idx = activeExercise_.steps[i].ratio = ratio;
			}
			
			if(idx != -1) {
				activeExercise_.steps[i].duration = activeExercise_.steps[i].ratio * 1.25f;
			}
		}
		return idx != -1;
	}
	
	/// <summary>
	/// Removes the first step of the given type. The loop ends right after the removal because idx
	/// is set, so removing during iteration skips nothing. Returns false when no step of that type
	/// exists.
	/// </summary>
	private bool removeStep(string type) {
	   int idx = -1;
		for(int i = 0; idx == -1 && i < activeExercise_.steps.Count; i++) {
			if(type == "inhale" && activeExercise_.steps[i] is InhaleActivity) {
				idx = i;
			} else if(type == "inhaleretain" && activeExercise_.steps[i] is InhaleRetainActivity) {
				idx = i;
			} else if(type == "exhale" && activeExercise_.steps[i] is ExhaleActivity) {
				idx = i;
			} else if(type == "exhaleretain" && activeExercise_.steps[i] is ExhaleRetainActivity) {
				idx = i;
			}
			
			if(idx != -1) {
				activeExercise_.steps.RemoveAt(idx);
			}
		}	
		return idx != -1;
	}
	
	/// <summary>
	/// Returns the position of the first step of the given type, or -1.
	/// </summary>
	private int stepIndexForType(string type) {
		int idx = -1;
	    for(int i = 0; idx == -1 && i < activeExercise_.steps.Count; i++) {
			if(type == "inhale" && activeExercise_.steps[i] is InhaleActivity) {
				idx = i;
			} else if(type == "inhaleretain" && activeExercise_.steps[i] is InhaleRetainActivity) {
				idx = i;
			} else if(type == "exhale" && activeExercise_.steps[i] is ExhaleActivity) {
				idx = i;
			} else if(type == "exhaleretain" && activeExercise_.steps[i] is ExhaleRetainActivity) {
				idx = i;
			}
		}	
		return idx;
	}
	/// <summary>
	/// Inserts a retain step directly after the first matching breath step: inhaleretain after the
	/// inhale step, exhaleretain after the exhale step. If that breath step is missing, or type
	/// names no retain phase, nothing is inserted; callers ignore the result.
	/// </summary>
	private bool addStep(string type, int ratio) {
		int insertIdx;
		if(type == "inhaleretain") {
		    if((insertIdx = stepIndexForType("inhale")) != -1) {
				activeExercise_.steps.Insert(insertIdx + 1, new InhaleRetainActivity("inhaleretain", ratio * 1.25f, ratio));
			}
		} else if(type == "exhaleretain") {
			if((insertIdx = stepIndexForType("exhale")) != -1) {
			    activeExercise_.steps.Insert(insertIdx + 1, new ExhaleRetainActivity("exhaleretain", ratio * 1.25f, ratio));
			}
		}
		return true;
	}
	
	/// <summary>
	/// Labels are built from the list entries at the current indices, not from the exercise itself,
	/// and the pie is redrawn last.
	/// </summary>
	private void updateUI() {
		sessionLabel.Text = sessionName_ + " - Exercise " + exerciseNum_;
		
	    durationLabel.Text = durations_[durationIdx_] + " minutes";
		pauseDurationLabel.Text = pauseDurations_[pauseIdx_] + " seconds";
		inhaleCountLabel.Text = inhaleCounts_[inhaleIdx_];
		inhaleRetainCountLabel.Text = inhaleRetainCounts_[inhaleRetainIdx_];
		exhaleCountLabel.Text = exhaleCounts_[exhaleIdx_];
		exhaleRetainCountLabel.Text = exhaleRetainCounts_[exhaleRetainIdx_];
		updatePatternPie();
	}
	
	public void didSelectInhaleLeft() {
		// From 0 it wraps to "12". The list string is parsed into the step's int ratio.
		inhaleIdx_ = inhaleIdx_ - 1 < 0 ? inhaleCounts_.Count - 1 : inhaleIdx_ - 1;
	    updateStep("inhale", int.Parse(inhaleCounts_[inhaleIdx_]));
		updateUI();
	}
	
	public void didSelectInhaleRight() {
		inhaleIdx_ = inhaleIdx_ + 1 > inhaleCounts_.Count - 1 ? 0 : inhaleIdx_ + 1;
	    updateStep("inhale", int.Parse(inhaleCounts_[inhaleIdx_]));
		updateUI();
	}
	
	public void didSelectInhaleRetainLeft() {
		inhaleRetainIdx_ = inhaleRetainIdx_ - 1 < 0 ? inhaleRetainCounts_.Count - 1 : inhaleRetainIdx_ - 1;
		// Landing on "-" removes the retain step; any other value updates the existing step or
		// adds a new one. For example, going from "-" to "2": updateStep finds no
		// InhaleRetainActivity, so addStep inserts one after the inhale step with ratio 2 and
		// duration 2.5.
		if(inhaleRetainCounts_[inhaleRetainIdx_] == "-") {
			removeStep("inhaleretain");
		} else if(!updateStep("inhaleretain", int.Parse(inhaleRetainCounts_[inhaleRetainIdx_]))) {
			addStep("inhaleretain", int.Parse(inhaleRetainCounts_[inhaleRetainIdx_]));
		}

		updateUI();
	}
	
	public void didSelectInhaleRetainRight() {
		inhaleRetainIdx_ = inhaleRetainIdx_ + 1 > inhaleRetainCounts_.Count - 1 ? 0 : inhaleRetainIdx_ + 1;
		if(inhaleRetainCounts_[inhaleRetainIdx_] == "-") {
			removeStep("inhaleretain");
		} else if(!updateStep("inhaleretain", int.Parse(inhaleRetainCounts_[inhaleRetainIdx_]))) {
			addStep("inhaleretain", int.Parse(inhaleRetainCounts_[inhaleRetainIdx_]));
		}
		updateUI();
	}
	
	public void didSelectExhaleLeft() {
		exhaleIdx_ = exhaleIdx_ - 1 < 0 ? exhaleCounts_.Count - 1 : exhaleIdx_ - 1;
	    updateStep("exhale", int.Parse(exhaleCounts_[exhaleIdx_]));
		updateUI();
	}
	
	public void didSelectExhaleRight() {
		exhaleIdx_ = exhaleIdx_ + 1 > exhaleCounts_.Count - 1 ? 0 : exhaleIdx_ + 1;
	    updateStep("exhale", int.Parse(exhaleCounts_[exhaleIdx_]));
		updateUI();
	}
	
	public void didSelectExhaleRetainLeft() {
		exhaleRetainIdx_ = exhaleRetainIdx_ - 1 < 0 ? exhaleRetainCounts_.Count - 1 : exhaleRetainIdx_ - 1;
		// Handled the same way as inhale-retain, with the new step inserted after the exhale step.
		if(exhaleRetainCounts_[exhaleRetainIdx_] == "-") {
			removeStep("exhaleretain");
		} else if(!updateStep("exhaleretain", int.Parse(exhaleRetainCounts_[exhaleRetainIdx_]))) {
			addStep("exhaleretain", int.Parse(exhaleRetainCounts_[exhaleRetainIdx_]));
		}
		updateUI();
	}
	
	public void didSelectExhaleRetainRight() {
		exhaleRetainIdx_ = exhaleRetainIdx_ + 1 > exhaleRetainCounts_.Count - 1 ? 0 : exhaleRetainIdx_ + 1;
		if(exhaleRetainCounts_[exhaleRetainIdx_] == "-") {
			removeStep("exhaleretain");
		} else if(!updateStep("exhaleretain", int.Parse(exhaleRetainCounts_[exhaleRetainIdx_]))) {
			addStep("exhaleretain", int.Parse(exhaleRetainCounts_[exhaleRetainIdx_]));
		}
		updateUI();
	}
	
	public void didSelectDurationLeft() {
		durationIdx_ = durationIdx_ - 1 < 0 ? durations_.Count - 1 : durationIdx_ - 1;
		// Parsing "1" to "30" sets selectedDuration to the same minute value the label shows.
		activeExercise_.selectedDuration = float.Parse(durations_[durationIdx_]);
		updateUI();
	}
	
	public void didSelectDurationRight() {
	    durationIdx_ = durationIdx_ + 1 > durations_.Count - 1 ? 0 : durationIdx_ + 1;
		activeExercise_.selectedDuration = float.Parse(durations_[durationIdx_]);
		updateUI();
	}
	
	public void didSelectPauseLeft() {
	    pauseIdx_ = pauseIdx_ - 1 < 0 ? pauseDurations_.Count - 1 : pauseIdx_ - 1;
		// pauseDuration becomes a value from 0 to 120 in steps of 5, shown as seconds.
		activeExercise_.pauseDuration = float.Parse(pauseDurations_[pauseIdx_]);
		updateUI();
	}
	
	public void didSelectPauseRight() {
	    pauseIdx_ = pauseIdx_ + 1 > pauseDurations_.Count - 1 ? 0 : pauseIdx_ + 1;
		activeExercise_.pauseDuration = float.Parse(pauseDurations_[pauseIdx_]);
		updateUI();
	}
}
