/*
 * Holds one named set of audio clips assigned in the inspector. Inhale, inhale retain, exhale,
 * exhale retain and background each get a loop plus short and long fade-in and fade-out clips. The
 * two retain phases also get a 1pt25 clip. The constructor does nothing.
 */
using UnityEngine;

public class SoundPack : MonoBehaviour {

	public string packName;
	public AudioClip inhaleLoop;
	public AudioClip inhaleShortFadeIn;
	public AudioClip inhaleShortFadeOut;
	public AudioClip inhaleLongFadeIn;
	public AudioClip inhaleLongFadeOut;
	public AudioClip inhaleRetainLoop;
	public AudioClip inhaleRetainShortFadeIn;
	public AudioClip inhaleRetainShortFadeOut;
	public AudioClip inhaleRetainLongFadeIn;
	public AudioClip inhaleRetainLongFadeOut;
	public AudioClip inhaleRetain1pt25;
	public AudioClip exhaleLoop;
	public AudioClip exhaleShortFadeIn;
	public AudioClip exhaleShortFadeOut;
	public AudioClip exhaleLongFadeIn;
	public AudioClip exhaleLongFadeOut;
	public AudioClip exhaleRetainLoop;
	public AudioClip exhaleRetainShortFadeIn;
	public AudioClip exhaleRetainShortFadeOut;
	public AudioClip exhaleRetainLongFadeIn;
	public AudioClip exhaleRetainLongFadeOut;
	public AudioClip exhaleRetain1pt25;
	public AudioClip backgroundLoop;
	public AudioClip backgroundShortFadeIn;
	public AudioClip backgroundShortFadeOut;
	public AudioClip backgroundLongFadeIn;
	public AudioClip backgroundLongFadeOut;
	
	public SoundPack() {
		
	}
}
