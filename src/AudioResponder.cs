/*
 * Plays the breathing soundtrack for a workout. Each breathing step is turned by samplesForHash
 * into a list of timed tiles (fade-in, loops, fade-out, or one short clip) from the current
 * SoundPack, and playSamples walks the list, giving each tile a fresh AudioSource and handing it
 * to playClip, which plays and later destroys it. A background loop goes through the same path but
 * repeats its single entry until its list is cleared. audioEnabled_ and the shared
 * backgroundAudio_ list are the switches the coroutines check; pause fades the master volume, stop
 * and end silence everything, and exercise and workout ends may add chimes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioResponder : MonoBehaviour
{
	public	SoundPack			soundPack;
	public	AudioClip			endOfExerciseClip;
	public	AudioClip			endOfWorkoutClip;
	
	/// <summary>
	/// When false, playSamples stops at its next tile boundary and playClip stops its source on its
	/// next frame; set true on begin and resume, false on stop, end and after the pause fade.
	/// </summary>
	private bool				audioEnabled_;
	/// <summary>
	/// Both levels start at 0, so sources begin silent until the matching volume-change handler has
	/// supplied a level.
	/// </summary>
	private float				backgroundAudioLevel_;
	private float				foregroundAudioLevel_;
	
	/// <summary>
	/// Set by the volume handlers; the first playSamples loop of that kind to see the flag copies
	/// the level onto its current source and clears the flag.
	/// </summary>
	private bool				backgroundVolDirty_	 = true;
	private bool				foregroundVolDirty_	 = true;
	
	private Workout				activeWorkout_;		 // the workout we are dealing with
	
	/// <summary>
	/// Set by workoutDidStop so the end-of-workout chime is skipped after an explicit stop; cleared
	/// again on begin.
	/// </summary>
	private bool				stopped_;
	
	/// <summary>
	/// The list handed to the background playSamples coroutine; clearing it is how the kill methods
	/// make that coroutine stop its source and exit.
	/// </summary>
	private ArrayList			backgroundAudio_;

	void Update()
	{
		// Escape quits the application from any state.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
	}
	
	void workoutDidChange( Workout workout )				{ activeWorkout_ = workout; }

	void workoutDidBegin( Workout workout )					
	{ 
		stopped_ = false;
		
		audioEnabled_ = true;
		// Restores master volume in case an earlier pause fade left it at 0.
		AudioListener.volume = 1f;
		// If no background loop can be queued, the list stays null and the kill methods skip
		// clearing it.
		backgroundAudio_ = null;
		queueBackgroundAudio();
	}
	
	void workoutDidPause( Workout workout )					
	{ 
		 // Started by name so that workoutDidResume can cancel it with StopCoroutine using the
		 // same name.
		 StartCoroutine( "fadeMasterAudio" );
	}
	
	void workoutDidResume( Workout workout )					
	{ 
		StopCoroutine( "fadeMasterAudio" );
		AudioListener.volume = 1f;
		audioEnabled_ = true;
		// The background loop ends once the pause has silenced it, so it starts again here.
		killAllBackgroundAudio();
		queueBackgroundAudio();
	}

	void workoutDidStop( Workout workout )					
	{ 
		stopped_ = true;
		audioEnabled_ = false;
		killAllAudio();		
	}
	
	void workoutExerciseDidEnd( WorkoutExercise exercise )	
	{ 
		// The chime plays only when the option equals exactly 1 and the workout was not stopped.
		if (!stopped_ && UserOptionsManager.sharedManager.chimeBetweenExercise == 1) {
			// Each chime adds a new AudioSource, removed when the chime has played; killAllAudio
			// stops these as well.
			AudioSource src = (AudioSource) gameObject.AddComponent("AudioSource");
			
			src.volume = UserOptionsManager.sharedManager.foregroundVolume;
			src.PlayOneShot(endOfExerciseClip);
			Destroy(src, endOfExerciseClip.length);
		}
	}
	
	void workoutDidEnd( Workout workout )					
	{ 
		// Audio is silenced first so the end chime is heard alone; it plays through PlayOneShot on
		// its own source, so it does not depend on audioEnabled_.
		audioEnabled_ = false;
		killAllAudio();
		
		if (!stopped_ && UserOptionsManager.sharedManager.chimeAtEndOfWorkout == 1) {
			AudioSource src = (AudioSource) gameObject.AddComponent("AudioSource");
			
			src.volume = UserOptionsManager.sharedManager.foregroundVolume;
			src.PlayOneShot(endOfWorkoutClip);
			Destroy(src, endOfWorkoutClip.length);
		}
		

	}
	
	/// <summary>
	/// Only stores the level; a running playSamples loop applies it to its live source on its next
	/// frame.
	/// </summary>
	void backgroundVolumeDidChange( float vol ) { backgroundAudioLevel_ = vol; backgroundVolDirty_ = true; }
	
	void foregroundVolumeDidChange( float vol ) { foregroundAudioLevel_ = vol; foregroundVolDirty_ = true;}

	/// <summary>
	/// Restarts the background loop at once so the new pack's loop replaces the old one.
	/// </summary>
	void musicStyleDidChange( SoundPack style ) { 
		soundPack = style; 
		killAllBackgroundAudio();
		queueBackgroundAudio();
	}
	
	void killAllAudio()
	{
		// Clearing the shared list makes the running background playSamples stop its current
		// source and exit after that tile's out point.
		if (null != backgroundAudio_) {
			backgroundAudio_.Clear();
		}
		
		AudioSource[] generators = gameObject.GetComponents<AudioSource>();
		
		// Every AudioSource on this object is stopped, foreground tiles and chimes included;
		// stopped tile sources are later destroyed by their playClip coroutines and chime sources
		// by their Destroy timers.
		foreach (AudioSource src in generators) {
			src.Stop();
		}
	}
	
	/// <summary>
	/// Like killAllAudio, but foreground sources keep playing; only sources reading the
	/// background-music tag are stopped.
	/// </summary>
	void killAllBackgroundAudio()
	{
		if (null != backgroundAudio_)
		{
			backgroundAudio_.Clear(); 
		}
		
		AudioSource[] generators = gameObject.GetComponents<AudioSource>();
		
		foreach (AudioSource src in generators) {
			if ("background-music" == src.tag) {
				src.Stop();
			}
		}

	}
	
	void queueBackgroundAudio()
	{
		// Needs a workout from workoutDidChange and a loop clip in the current pack; soundPack
		// itself must be set.
		if (null != activeWorkout_ && null != soundPack.backgroundLoop) {
		 	float len = soundPack.backgroundLoop.length;

			backgroundAudio_ = new ArrayList();
			// The out point is 0.5 s before the clip ends, so each repeat starts while the
			// previous one is still sounding: a 30 s loop starts a new source every 29.5 s.
			backgroundAudio_.Add(iTween.Hash("clip", soundPack.backgroundLoop, "tag", "background-music", "fadestyle", "none", "outpoint", (len - 0.5f), "vol", 1.0f));
			StartCoroutine(playSamples(backgroundAudio_));			
		}
	}

	IEnumerator fadeMasterAudio()
	{
		// From full volume this takes four steps of 0.25, about 0.2 s, before every source is
		// stopped.
		while (AudioListener.volume > 0) {
			AudioListener.volume -= 0.25f;				
			yield return new WaitForSeconds(0.05f);
		}	
		
		// Turning audio off makes any running playSamples end at its next tile boundary.
		audioEnabled_ = false;
		
		AudioSource[] generators = gameObject.GetComponents<AudioSource>();
		
		foreach (AudioSource src in generators) {
			src.Stop();
		}
		
		yield return 0;
	}
	
	void workoutExerciseDidBegin( WorkoutExercise ex )
	{
	}
	
	/// <summary>
	/// Picks the pack clip for a step class and tile type; steps over 5 s get the long fade clips.
	/// Unmatched combinations return null, and only the two retain activities have a 1pt25 clip.
	/// </summary>
	AudioClip clipForStepType( ActivityStep step, string type )
	{		
		AudioClip clip = null;
		
		if (step is InhaleActivity) {
			if (type == "fadein") {
				clip = step.duration > 5.0f ? soundPack.inhaleLongFadeIn : soundPack.inhaleShortFadeIn;
			} else if (type == "fadeout") {
				clip = step.duration > 5.0f ? soundPack.inhaleLongFadeOut : soundPack.inhaleShortFadeOut;
			} else if (type == "loop") {
				clip = soundPack.inhaleLoop;
			}
		}
		
		if (step is InhaleRetainActivity) {
			if (type == "fadein") {
				clip = step.duration > 5.0f ? soundPack.inhaleRetainLongFadeIn : soundPack.inhaleRetainShortFadeIn;
			} else if (type == "fadeout") {
				clip = step.duration > 5.0f ? soundPack.inhaleRetainLongFadeOut : soundPack.inhaleRetainShortFadeOut;
			} else if (type == "loop") {
				clip = soundPack.inhaleRetainLoop;
			} else if (type == "1pt25") {
				clip = soundPack.inhaleRetain1pt25;
			}
		}
		
		if (step is ExhaleActivity) {
			if (type == "fadein") {
				clip = step.duration > 5.0f ? soundPack.exhaleLongFadeIn : soundPack.exhaleShortFadeIn;
			} else if (type == "fadeout") {
				clip = step.duration > 5.0f ? soundPack.exhaleLongFadeOut : soundPack.exhaleShortFadeOut;
			} else if (type == "loop") {
				clip = soundPack.exhaleLoop;
			}
		}
		
		if (step is ExhaleRetainActivity) {
			if (type == "fadein") {
				clip = step.duration > 5.0f ? soundPack.exhaleRetainLongFadeIn : soundPack.exhaleRetainShortFadeIn;
			} else if (type == "fadeout") {
				clip = step.duration > 5.0f ? soundPack.exhaleRetainLongFadeOut : soundPack.exhaleRetainShortFadeOut;
			} else if (type == "loop") {
				clip = soundPack.exhaleRetainLoop;
			} else if (type == "1pt25") {
				clip = soundPack.exhaleRetain1pt25;
			}
		}
		
		return clip;
	}
	
	ArrayList samplesForHash( ActivityStep step, Hashtable hash )
	{
		// now we build it out of tiles
		
		ArrayList  hashSamples = new ArrayList();

		float remainingTime		= 0.0f;
		
		// Steps longer than 1.25 s are built from fade-in, loop and fade-out tiles; shorter ones
		// get a single 1pt25 clip.
		if (step.duration > 1.25) {
			
			// fade in
			hashSamples.Add(iTween.Hash("clip", clipForStepType( step, "fadein" ), "fadestyle", "none", "outpoint", (step.duration <= 5.0f ? 1f : 2f) , "vol", 1.0f));
			
			// compute # of loop type samples to add
			remainingTime = step.duration - ((step.duration <= 5.0f ? 1.25f : 2.25f) * 2);
			
			// For a 4 s step remainingTime is 4 - 2 × 1.25 = 1.5, giving one loop tile; for 8 s it
			// is 8 - 2 × 2.25 = 3.5, giving two. A negative remainder, as for a 2 s step,
			// truncates to zero loops.
			int numLoop = (int) (remainingTime / 1.25f);
			
			for (int index = 0; index < numLoop; index++) {
				// Loop tiles advance every 1.25 s, so the 4 s step's tiles start at 0, 1 and 2.25
				// s, their out points summing to 3.25 s.
				hashSamples.Add(iTween.Hash("clip", clipForStepType( step, "loop" ), "fadestyle", "none", "outpoint", 1.25f , "vol", 1.0f));
			}
			
			// fade out			
			hashSamples.Add(iTween.Hash("clip", clipForStepType( step, "fadeout" ), "fadestyle", "none", "outpoint", (step.duration <= 5.0f ? 1f : 2f), "vol", 1.0f));
			
		} else {
			// Falls back to a single short clip with a 1 s out point.
			hashSamples.Add(iTween.Hash("clip", clipForStepType( step, "1pt25" ), "fadestyle", "none", "outpoint", (step.duration <= 5.0f ? 1f : 2f), "vol", 1.0f));
		}
		
		return hashSamples;		
	}
	
	void inhaleStepDidBegin( InhaleActivity ev )
	{
		// Each step begins a separate playSamples run with its own list, so tiles of an earlier
		// step that are still sounding are not cut off.
		ArrayList hashSamples = samplesForHash( ev, iTween.Hash("fadestyle", "none", "outpoint", 1f, "vol", 1.0f) );
		
		StartCoroutine(playSamples( hashSamples ));
	}

	void inhaleRetainStepDidBegin( InhaleRetainActivity ev ) 
	{
		ArrayList hashSamples = samplesForHash( ev, iTween.Hash("fadestyle", "none", "outpoint", 1f, "vol", 1.0f) );
		
		StartCoroutine(playSamples( hashSamples ));
	}
	
	void exhaleStepDidBegin( ExhaleActivity ev )
	{
		ArrayList hashSamples = samplesForHash( ev, iTween.Hash("fadestyle", "none", "outpoint", 1f, "vol", 1.0f) );
		
		StartCoroutine(playSamples( hashSamples ));
		
	}
	void exhaleRetainStepDidBegin( ExhaleRetainActivity ev )
	{
		ArrayList hashSamples = samplesForHash( ev, iTween.Hash("fadestyle", "none", "outpoint", 1f, "vol", 1.0f) );
		
		StartCoroutine(playSamples( hashSamples ));
	}
	
	/// <summary>
	/// Plays the listed tiles in turn: each gets a new AudioSource stored under source for
	/// playClip, and the next tile starts once outpoint seconds of frame time have passed, even if
	/// the previous clip is still sounding. Entries tagged background-music never advance the
	/// index, so a background list repeats its one entry until it is emptied or audio is disabled.
	/// </summary>
	IEnumerator playSamples( ArrayList samples )
	{
		int sampleIndex = 0;
		
		while (sampleIndex < samples.Count) {

			if (audioEnabled_)
			{
				// add the next audio source to the game object, then wait till it has played.	
				float      			elapsedTime = 0f;
				Hashtable 			sample = (Hashtable) samples[sampleIndex];
			
				// lookup outpoint that was added at prepare-sample
				float				outPoint = sample.ContainsKey("outpoint") ? (float) sample["outpoint"] : 0f;
				
				AudioSource			source = (AudioSource) gameObject.AddComponent("AudioSource");
				sample["source"] = source;
				
				bool isBackground = (sample.ContainsKey("tag") && ((string) sample["tag"]) == "background-music") ?  true : false;		
				
				StartCoroutine(playClip( sample ));
				
				bool keepPlaying = true;
				
				// Counts frame time against the out point; the yield sits outside the try because
				// C# allows no yield return inside a try that has a catch.
				while (keepPlaying && elapsedTime < outPoint) {
					
					try
					{
						// An emptied list means a kill method called this run off: the live source
						// is stopped, and if it is already gone the wait ends at once. After this
						// tile the outer loop condition fails and the coroutine ends.
						if (samples.Count == 0) {
							// called off
							if (null != source) {
								source.Stop();
							}
							else keepPlaying = false;
						}
						
						if (keepPlaying) {
							if (isBackground && backgroundVolDirty_) {
								source.volume = backgroundAudioLevel_;
								backgroundVolDirty_ = false;
							} else if (!isBackground && foregroundVolDirty_) {
								source.volume = foregroundAudioLevel_;
								foregroundVolDirty_ = false;
							}
						}
					}
					catch (System.Exception)
					{
						// Any exception, such as from touching a source that has been destroyed,
						// ends the wait for this tile.
						keepPlaying = false;
					}
					
					yield return 1;
					
					elapsedTime += Time.deltaTime;
				}	
				
				if (!isBackground) {
					// move to next sample
					sampleIndex++;
				}
				
			} else break;
		}
		
		yield return 0;			
	}
	
	/// <summary>
	/// Only the direction of the two levels is used: the volume runs linearly from 1 to 0 when
	/// toLevel is lower, otherwise from 0 to 1, over duration seconds; halfway through a 0.5 s
	/// fade-out it is 0.5.
	/// </summary>
	IEnumerator fadeAudioFromLevelToLevel( AudioSource source, float fromLevel, float toLevel, float duration )
	{
		float fadedTime = 0f;

		while (fadedTime < duration) {
			fadedTime += Time.deltaTime;
			
            if (toLevel < fromLevel) {
                source.volume = 1f - (fadedTime / duration);    
			} else {
				source.volume = (fadedTime / duration);
			}		
			
			yield return 1;
		}
	}
	
	/// <summary>
	/// Sets up the AudioSource that playSamples stored in the hash, plays it, applies any fade,
	/// waits for it to finish, then destroys it a second later. The hash must hold a boxed float
	/// under vol and an AudioSource under source.
	/// </summary>
	IEnumerator playClip( Hashtable clip )
	{
		if (audioEnabled_)
		{
			float vol = (float) clip["vol"];
			
			// query fade clip for fade
			float inVol = (clip.ContainsKey("invol") ? (float) clip["invol"] : 0f);
			float outVol = (clip.ContainsKey("outvol") ? (float) clip["outvol"] : 0f);
		
			// query fade points
			string fadeStyle = (string) clip["fadestyle"];
			
			float fadeDuration = (clip.ContainsKey("fadeduration") ? (float) clip["fadeduration"] : 0f);
		
			// query play out point (if exists) - and stop playback after that point
			float outPoint = (clip.ContainsKey("outpoint") ? (float) clip["outpoint"] : 0f);
			
			float playTime = 0.0f;
			
			AudioSource source = (AudioSource) clip["source"];
	
			source.playOnAwake = false;
			source.priority = 0;
			source.pan = 0;
			
			source.clip = (AudioClip) clip["clip"];
			
			if (clip.ContainsKey("tag")) {
				source.tag = (string) clip["tag"];
			} else {
				source.tag = "foreground-music";
			}
	
			// set start volume of clip to vol based on style (vol or invol if fading)
			// play sample
			if (fadeStyle == "none") {
				source.volume = vol;
			} else if (fadeStyle == "out") {
				source.volume = vol;
			} else if ((fadeStyle == "in") || (fadeStyle == "inout")) {
				source.volume = inVol;
			}
			
			// Whatever the fade style set, the start volume is then replaced by the stored
			// background or foreground level.
			source.volume = (source.tag == "background-music" ? backgroundAudioLevel_ : foregroundAudioLevel_);
				
			source.Play();
			
			// if fade out, wait till at fade out point (outpoint)
			if (fadeStyle == "out") {
				playTime = 0.0f;
				
				// The out and inout styles wait outpoint seconds of play before fading down, inout
				// with a fixed 0.5 s fade; every tile built in this class uses none, so no fade
				// runs for them.
				while (playTime < outPoint) {
					playTime += Time.deltaTime;
					yield return 1;
				}
				
				StartCoroutine(fadeAudioFromLevelToLevel( source, vol, outVol, fadeDuration ));
				
			} else if (fadeStyle == "in") {
				StartCoroutine(fadeAudioFromLevelToLevel( source, inVol, vol, fadeDuration ));				
			} else if (fadeStyle == "inout") {
				StartCoroutine(fadeAudioFromLevelToLevel( source, inVol, vol, fadeDuration ));
				
				playTime = 0.0f;
				
				while (playTime < outPoint) {
					playTime += Time.deltaTime;
					yield return 1;
				}							
				StartCoroutine(fadeAudioFromLevelToLevel( source, vol, outVol, 0.5f ));
			}

			// Polls each frame; if audio is disabled mid-clip the source is stopped and the loop
			// ends.
			while (source.isPlaying) {
				
				if (!audioEnabled_) {
					source.Stop();				
				}
				
				yield return 1;
			}
			
			yield return new WaitForSeconds(1);
			
			Destroy(source);
			
		}
	}
}
