/*
 * Drives an info screen with seven tabbed panels, one page each; only one panel is shown at a
 * time, tracked in activePanel_, and the selector buttons are set to "Active" or "Normal" to
 * match. The text pages are filled from the active LanguagePack by word-wrapping the text into
 * rows of a scroll list. They are rebuilt one page per frame, and only when the language name
 * differs from the last build. The blog page is filled on demand from an RSS fetch, whose success
 * or error callback replaces the loading view with link buttons or an error row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InfoViewController : MonoBehaviour {

	/// <summary>
	/// Fraction of the scroll range moved per up or down press. The scroll handlers allow up to
	/// 0.05 past either end, so from 0.95 a down press reaches 1.02, but from 1.0 it would reach
	/// 1.07 and is refused.
	/// </summary>
	const float SCROLLDISTANCE = 0.07f;

	public UIPanel videoPanel;
	public UIPanel pranayamaPanel;
	public UIPanel breathingPanel;
	public UIPanel exercisesPanel;
	public UIPanel musicPanel;
	public UIPanel animationPanel;
	public UIPanel blogPanel;
	
	public UIStateToggleBtn videoSelector;
	public UIStateToggleBtn pranayamaSelector;
	public UIStateToggleBtn breathingSelector;
	public UIStateToggleBtn exercisesSelector;
	public UIStateToggleBtn musicSelector;
	public UIStateToggleBtn animationSelector;
	public UIStateToggleBtn blogSelector;	
	
	public SpriteText demoText;
	public SpriteText versionInfo;
	
	public GameObject stringItemPrefab;
	public GameObject buttonItemPrefab;		
	
	/// <summary>
	/// Language name the page text was last built for; empty means never built, so the first
	/// panelDidBecomeActive always builds.
	/// </summary>
	string lastLanguage_ = string.Empty;
	
	/// <summary>
	/// Stays empty until the feed succeeds or fails; either outcome adds entries, so the feed is
	/// requested again only after the page text is rebuilt, which empties the blog list.
	/// </summary>
	List<Dictionary<string,string>> blogPosts;
	
	/// <summary>
	/// Panel currently shown; null until Start activates the video page, and the scroll handlers
	/// assume it is set and has a TextScroller child.
	/// </summary>
	UIPanel activePanel_;
	
	/// <summary>
	/// Hides every panel first, because activatePage only hides the previous activePanel_; this
	/// leaves exactly one panel visible.
	/// </summary>
	public void Start()
	{		
		activePanel_ = null;
		videoPanel.gameObject.SetActive(false);
		pranayamaPanel.gameObject.SetActive(false);
		breathingPanel.gameObject.SetActive(false);
		exercisesPanel.gameObject.SetActive(false);		
		musicPanel.gameObject.SetActive(false);		
		animationPanel.gameObject.SetActive(false);		
		blogPanel.gameObject.SetActive(false);		
		
		blogPosts = new List<Dictionary<string, string>>();
		
		activatePage("video");
	}
	
	/// <summary>
	/// Returns null for an unknown page name, which activatePage then ignores.
	/// </summary>
	UIPanel panelForPage(string page)
	{
		UIPanel panel = null;
		
		if( page == "video" ) panel = videoPanel;
		else if( page == "pranayama" ) panel = pranayamaPanel;		
		else if( page == "breathing" ) panel = breathingPanel;		
		else if( page == "exercises" ) panel = exercisesPanel;		
		else if( page == "music" ) panel = musicPanel;
		else if( page == "animation" ) panel = animationPanel;
		else if( page == "blog" ) panel = blogPanel;				
		
		return panel;
	}
	
	/// <summary>
	/// Rebuilds each text page and clears the blog page, yielding a frame before and between steps
	/// so the list building is spread over several frames instead of one.
	/// </summary>
	IEnumerator initPageText()
	{
		yield return 0;
		initPranayamaPage();
		yield return 0;
		initBreathingPage();
		yield return 0;
		initExercisesPage();
		yield return 0;
		initMusicPage();
		yield return 0;
		initAnimationPage();
		yield return 0;
		initBlogPage();
		yield return 0;
		
	}
	
	/// <summary>
	/// An unknown name stops at the null check before touching the selectors. Selector states and
	/// the demo text are refreshed even when the requested page is already showing.
	/// </summary>
	void activatePage(string page)
	{
		UIPanel newPanel = panelForPage(page);
		if( newPanel == null ) return;
		
		if( activePanel_ != newPanel)
		{
			if( activePanel_ != null ) activePanel_.gameObject.SetActive(false);
			
			newPanel.gameObject.SetActive(true);
			activePanel_ = newPanel;
		}
		
		videoSelector.SetToggleState( (page == "video")?"Active":"Normal" );
		pranayamaSelector.SetToggleState( (page == "pranayama")?"Active":"Normal" );
		breathingSelector.SetToggleState( (page == "breathing")?"Active":"Normal" );
		exercisesSelector.SetToggleState( (page == "exercises")?"Active":"Normal" );
		musicSelector.SetToggleState( (page == "music")?"Active":"Normal" );
		animationSelector.SetToggleState( (page == "animation")?"Active":"Normal" );
		blogSelector.SetToggleState( (page == "blog")?"Active":"Normal" );
		
		LanguagePack pack = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage;
		languageDidChange(pack);		
	}
	
	/// <summary>
	/// Matches the message name MenuSelectorController.activatePage broadcasts to a panel's
	/// hierarchy when its tab is shown. Each call resets the view to the video page, and starts a
	/// text rebuild only when the active language name has changed since the last build.
	/// </summary>
	public void panelDidBecomeActive( UIPanel panel )
	{
		
		LanguagePack pack = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage;
		
		if( lastLanguage_ == string.Empty || lastLanguage_ != pack.languageName )
		{
			lastLanguage_ = pack.languageName;
			StartCoroutine(initPageText());
		}
		
		versionInfo.Text = ("v: " + ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).version);
		
		// Shows the video panel directly; activatePage then hides whatever panel activePanel_
		// still points to and records the video panel.
		videoPanel.gameObject.SetActive(true);
		pranayamaPanel.gameObject.SetActive(false);
		breathingPanel.gameObject.SetActive(false);
		exercisesPanel.gameObject.SetActive(false);		
		musicPanel.gameObject.SetActive(false);		
		animationPanel.gameObject.SetActive(false);		
		blogPanel.gameObject.SetActive(false);		
		
		activatePage("video");		
	}
	
	public void didSelectVideo()
	{
		activatePage("video");
	}
	
	public void didSelectPranayama()
	{
		activatePage("pranayama");
	}
	
	public void didSelectBreathing()
	{
		activatePage("breathing");
	}
	
	/// <summary>
	/// An empty blogPosts means no fetch result has arrived since the last rebuild, so a new
	/// request is made. The page is shown at once with its loading sprite until a callback replaces
	/// it.
	/// </summary>
	public void didSelectBlog()
	{
		if( blogPosts.Count == 0 )
		{
			InteractiveRSSUtility rssUtil = GameObject.Find("rssObject").GetComponent<InteractiveRSSUtility>();
			rssUtil.getRSSUpdates("http://www.seltadex.example/blog?format=feed&type=rss",0, feedsDidFinish, feedsHadAnError);
		}
		
		activatePage("blog");
	}
	
	public void didSelectExercises()
	{
		activatePage("exercises");
	}
	
	public void didSelectMusic()
	{
		activatePage("music");
	}
	
	public void didSelectAnimation()
	{
		activatePage("animation");
	}
	
	/// <summary>
	/// "custom" has no entry in panelForPage, so this returns without any change.
	/// </summary>
	public void didSelectCustom()
	{
		activatePage("custom");
	}
	
	public void didSelectScrollDown()
	{
		// Moves by SCROLLDISTANCE only while the result stays within 1.05; otherwise the press is
		// ignored rather than clamped.
		UIScrollList scroller = activePanel_.transform.FindChild("TextScroller").GetComponent<UIScrollList>();
		if( scroller.ScrollPosition + SCROLLDISTANCE <= 1.05 ) scroller.ScrollPosition += SCROLLDISTANCE;
	}
	
	public void didSelectScrollUp()
	{
		UIScrollList scroller = activePanel_.transform.FindChild("TextScroller").GetComponent<UIScrollList>();
		if( scroller.ScrollPosition - SCROLLDISTANCE >= -0.05f ) scroller.ScrollPosition -= SCROLLDISTANCE;		
	}
	
	/// <summary>
	/// Data on each blog button is the post link stored by feedsDidFinish, so the cast to string
	/// opens that post.
	/// </summary>
	public void didClickButton( IUIObject obj )
	{
		UIListButton btn = (UIListButton)obj;
		
		Application.OpenURL( (string)btn.Data );
		
	}
	
	//extra stuff
	public void sendEmailWasPressed()
	{
		Application.OpenURL("mailto:info@seltadex.example");
	}
	
	void languageChangeHelper(UIListItem listItem, LanguagePack newLang)
	{
	}
	
	public void languageDidChange(LanguagePack newLang)	
	{
		demoText.Text = newLang.demo;
	}
	
	//Text Scroller stuff
	
	int numberOfCharsPerLine()
	{
		return GameObject.Find("Application").GetComponent<ApplicationController>().activeLanguage.infoViewFormat;
	}
	
	/// <summary>
	/// Greedy word wrap over words split on single spaces: a word is appended while the line plus a
	/// space and the word fits in charCount. A word that would overflow, or the token "&lt;br&gt;",
	/// emits the current line as one list item. With charCount 10, "one two three &lt;br&gt; four"
	/// gives the rows "one two", "three" and "four". A word longer than charCount still gets its
	/// own unbroken row, after an empty row if nothing came before it.
	/// </summary>
	void populateScrollListWithString( UIScrollList list, string text )
	{
		int charCount = this.numberOfCharsPerLine();
		string textToDisplay = string.Empty;
		
		
		string[] parts =  text.Split(new char[] { ' ' });
		
		foreach(string s in parts)
		{
			
			if(s == "<br>" || (textToDisplay +" "+s).Length > charCount)
			{
				textToDisplay = textToDisplay.Trim();
				
				list.CreateItem(stringItemPrefab,textToDisplay);
								
				// "<br>" only ends the line and is not shown, while an overflowing word starts the
				// next line.
				if(s != "<br>") textToDisplay = s;
				else textToDisplay = string.Empty;
				
				
			}else textToDisplay = textToDisplay +" "+s;
		}
		
		// Emits the last partial line, which the loop leaves without flushing.
		if(textToDisplay.Length > 0) {
			textToDisplay = textToDisplay.Trim();
			list.CreateItem(stringItemPrefab, textToDisplay);	
		}
		
	}
	
	/// <summary>
	/// Returns only the first line of text that fits in charsPerLine, adding "..." when a later
	/// word would overflow or a "&lt;br&gt;" appears. With charsPerLine 10, "alpha beta gamma"
	/// gives " alpha...", because " alpha beta" is 11 long. The result keeps a leading space, which
	/// feedsDidFinish trims.
	/// </summary>
	string formatTextForButtons(string text, int charsPerLine )
	{
		bool hitmax = false;
		
		string currentLine = string.Empty;
		string returnMe = string.Empty;
		
		string[] parts =  text.Split(new char[] { ' ' });
		
		foreach(string s in parts)
		{
			if(s == "<br>" || (currentLine + " "+ s).Length > charsPerLine) 
			{
				currentLine += "...";
				returnMe += currentLine;
				hitmax = true;
				break;
			}
			
			currentLine = currentLine+ " "+ s;
			
		}
		
		if(hitmax == false)
		{
			if(currentLine.Length > 0) returnMe += currentLine;
			
		}
		
		return returnMe;
	}
	
	
	void demoButtonWasSelected()
	{
		Application.OpenURL("http://link.example/demo");
	}
	
	/// <summary>
	/// Replaces blogPosts with the fetched list, so a non-empty feed stops further fetches until
	/// initBlogPage runs. Each post must hold "title" and "link" keys, as the dictionary indexer
	/// throws on an absent key. Titles are cut to 46 characters plus "...", and shrinking the
	/// loading sprite to zero size hides it.
	/// </summary>
	void feedsDidFinish(List<Dictionary<string,string>> feeds)
	{
		blogPosts = feeds;
		
		UIScrollList list = ((UIScrollList)blogPanel.transform.FindChild("TextScroller").GetComponent("UIScrollList"));
		list.ClearList(true);
		PackedSprite loadingSprite =  (PackedSprite)blogPanel.transform.FindChild("loadingSprite").GetComponent("PackedSprite");
		loadingSprite.SetSize(0f,0f);
		
		for(int i =0; i < blogPosts.Count; i++)
		{
			string t = formatTextForButtons(blogPosts[i]["title"], 46);
			t = t.Trim();
			
			UIListButton item = (UIListButton)list.CreateItem(buttonItemPrefab, t);
			
			item.AddValueChangedDelegate(didClickButton);
			item.Data = blogPosts[i]["link"];
		}
		
		list.RepositionItems();
	}
	
	/// <summary>
	/// Stores an entry holding the error text, so blogPosts is no longer empty and the fetch is not
	/// retried until the next text rebuild. The list shows the language's blogError message, not
	/// the error string.
	/// </summary>
	void feedsHadAnError(string error)
	{
		LanguagePack pack =((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage;
		
		Dictionary<string, string> d = new Dictionary<string, string>();
		d["error"] = error;
		blogPosts.Add(d);
		
		UIScrollList list = ((UIScrollList)blogPanel.transform.FindChild("TextScroller").GetComponent("UIScrollList"));
		list.ClearList(true);
		list.CreateItem(stringItemPrefab,pack.blogError);		
		list.RepositionItems();
	}
	
	void initVideoPage()
	{
	}
	
	/// <summary>
	/// Each text-page init clears its scroll list and refills it from one field of the active
	/// language; the other init methods repeat these steps with their own panel and field.
	/// </summary>
	void initPranayamaPage()
	{
		UIScrollList scrollerObject = pranayamaPanel.transform.FindChild("TextScroller").GetComponent<UIScrollList>();		
		scrollerObject.ClearList(false);		
		
		string text = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage.info_pranayama;
		
		populateScrollListWithString(scrollerObject, text);
	}	
	
	void initBreathingPage()
	{
		UIScrollList scrollerObject = breathingPanel.transform.FindChild("TextScroller").GetComponent<UIScrollList>();		
		scrollerObject.ClearList(false);
		
		string text = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage.info_breathing;
			
		populateScrollListWithString(scrollerObject, text);
	}	
	
	/// <summary>
	/// Emptying blogPosts here makes the next didSelectBlog fetch the feed again, so a language
	/// change also refreshes the blog.
	/// </summary>
	void initBlogPage()
	{
		UIScrollList scrollerObject = blogPanel.transform.FindChild("TextScroller").GetComponent<UIScrollList>();				
		scrollerObject.ClearList(false);		
		blogPosts = new List<Dictionary<string, string>>();
				
	}	
	
	void initExercisesPage()
	{
		UIScrollList scrollerObject = exercisesPanel.transform.FindChild("TextScroller").GetComponent<UIScrollList>();		
		scrollerObject.ClearList(false);		
		
		string text = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage.info_exercise;
		
		populateScrollListWithString(scrollerObject, text);
		
	}	
	
	void initMusicPage()
	{
		UIScrollList scrollerObject = musicPanel.transform.FindChild("TextScroller").GetComponent<UIScrollList>();		
		scrollerObject.ClearList(false);		
		
		string text = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage.info_music;
		
		populateScrollListWithString(scrollerObject,text);
		
	}	
	
	void initAnimationPage()
	{
		UIScrollList scrollerObject = animationPanel.transform.FindChild("TextScroller").GetComponent<UIScrollList>();		
		scrollerObject.ClearList(false);		
		
		string text = ((ApplicationController)GameObject.Find("Application").GetComponent("ApplicationController")).activeLanguage.info_animation;
		
		populateScrollListWithString(scrollerObject, text);
	}	
}
