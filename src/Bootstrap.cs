/*
 * Startup scene that may show a downloaded splash image, then loads the main level chosen by
 * screen shape. startApp downloads the image when forced or when a day has passed since the stored
 * paid-run time, and shows it for 3.5 seconds only if it arrived within 6 seconds and is a real
 * image. FixedUpdate meanwhile keeps landscape orientation and times the download, disposing it
 * after 10 seconds.
 */
using System;
using UnityEngine;

public class Bootstrap : MonoBehaviour
{
    private const string appName = "pranayama";
 
	public GameObject remoteMessaging;
    bool licenseCheck_ = false;
    bool IS_FREE_VERSION = false;
    private bool isGenuine_ = true;
	
	bool timeOutWWW = false;
	float timeSpentOnWWW = 0.0f;
	WWW www = null;
	
	void Awake()
	{
        // Lite mode in ApplicationController selects the free-version image and link.
        IS_FREE_VERSION = (ApplicationController.staticAppFeatureMode == AppFeatureMode.lite) ? true : false;
	}
	
    // Use this for initialization
    void Start() {
        remoteMessaging.SetActive(false);
		timeSpentOnWWW = 0.0f;
		timeOutWWW = false;

        if (isGenuine_) {
		// Two or more touches at startup force the splash download.
		bool forceAd = (Input.touchCount > 1) ? true : false;
		StartCoroutine(startApp(forceAd));
        }
    }
    
	void FixedUpdate() {
        if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeLeft) {
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }
        if (Input.deviceOrientation == DeviceOrientation.LandscapeRight && Screen.orientation != ScreenOrientation.LandscapeRight) {
			Screen.orientation = ScreenOrientation.LandscapeRight;
		}
		
		// Counts time only while a download is pending; at 10 seconds the request is disposed and
		// counting stops.
		if (timeOutWWW) {
			timeSpentOnWWW += Time.deltaTime;
			if (timeSpentOnWWW >= 10.0f) {
				timeOutWWW = false;
				www.Dispose();
			}
		}
	}
	
    System.Collections.IEnumerator startApp(bool forceAd)
    {
        DateTime now = DateTime.UtcNow;
        // The free version never writes this key, so its default date keeps the gap over one day
        // and the download runs on every launch.
        DateTime last = DateTime.Parse(PlayerPrefs.GetString("last_run_paid_pranayama", "1/1/2011"));
        TimeSpan span = now - last;

        //START AD LOAD CODE
		if (forceAd || (span.TotalDays >= 1)) {
		
			string url = "";
			if (IS_FREE_VERSION)
			{
                url = "http://www.seltadex.com/mobile/ads/universalpranayama/android/androidlite.jpg?cachebuster=" + now.Ticks;
            }
			else
			{
				url = "http://www.seltadex.com/mobile/ads/universalpranayama/android/androidpaid.jpg?cachebuster=" + now.Ticks;
			}
			
			if (url.Length > 0)
			{
				www = new WWW(url);
				timeOutWWW = true;
				yield return www;
				timeOutWWW = false;
				// Shown only for a reply under 6 seconds with no error, no HTML text, and not the
				// error image.
				if ((timeSpentOnWWW < 6.0f) && (www.error == null) && (www.text.Contains("<html>") == false) && (isErrorImage(www.texture) == false))
				{
					remoteMessaging.SetActive(true);
					remoteMessaging.renderer.material.mainTexture = www.texture;
					yield return new WaitForSeconds(3.5f);
					remoteMessaging.SetActive(false);
				}
			}
		}

        PlayerPrefs.SetString("last_run_date_pranayama", now.ToShortDateString());
        if (IS_FREE_VERSION == false)
        {
            PlayerPrefs.SetString("last_run_paid_pranayama", DateTime.UtcNow.ToString());
        }
        yield return new WaitForSeconds(1);
        
        // Short side over long side: 768 by 1024 gives 0.75 and loads level 2, while 640 by 1136
        // gives about 0.56 and loads level 1.
        float w = Mathf.Min(Screen.width, Screen.height);
        float h = Mathf.Max(Screen.width, Screen.height);
        float aspect = w / h;
        if (aspect > .7f)
        {
            Application.LoadLevel(2);
        }
        else
        {
            Application.LoadLevel(1);
        }

        yield return 0;
    }


	/// <summary>
	/// Matches an unnamed 8 by 8 texture, the shape treated as the failed-download image.
	/// </summary>
	public static bool isErrorImage(Texture tex)
	{
		return tex && tex.name == string.Empty && tex.height == 8 && tex.width == 8;
	}


    /// <summary>
    /// Opens one of two fixed links depending on the version.
    /// </summary>
    public void didSelectSplash() {
        if (IS_FREE_VERSION) {
            Application.OpenURL("http://short.example/bcny");
        } else {
            Application.OpenURL("http://short.example/7nk2");
        }
    }
}
