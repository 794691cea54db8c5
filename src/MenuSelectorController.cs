/*
 * Switches among five panels from a row of tab buttons, keeping one panel active in activePanel_.
 * On a change it broadcasts panelDidBecomeInactive to the old panel and panelDidBecomeActive to
 * the new one, so scripts under each panel can react. It also updates each button's color and
 * selIndicator child. Start hides all panels and opens the courses tab.
 */
using UnityEngine;

public class MenuSelectorController : MonoBehaviour {

	public UIButton coursesButton;
	public UIPanel coursesPanel;
	public UIButton logButton;
	public UIPanel logPanel;
	public UIButton musicButton;
	public UIPanel musicPanel;
	public UIButton communityButton;
	public UIPanel communityPanel;
	public UIButton infoButton;
	public UIPanel infoPanel;
	
	Color activeColor_;
	Color inactiveColor_;

	UIPanel activePanel_;
	
	public void Start()
	{
		activePanel_ = null;
		// Both colors come from the same material color with alpha forced to 0, so they are equal
		// and the selIndicator child is what marks the chosen tab.
		activeColor_ = coursesButton.renderer.material.color;
		inactiveColor_ = coursesButton.renderer.material.color;
		activeColor_.a = inactiveColor_.a = 0.0f;
		coursesPanel.gameObject.SetActive(false);
		communityPanel.gameObject.SetActive(false);
		logPanel.gameObject.SetActive(false);
		musicPanel.gameObject.SetActive(false);
		infoPanel.gameObject.SetActive(false);
		
		activatePage("courses");
	}
	
	UIPanel panelForPage(string page)
	{
		UIPanel panel = null;
		
		if(page == "courses") panel = coursesPanel;
		else if(page == "log") panel = logPanel;
		else if(page == "music") panel = musicPanel;
		else if(page == "community") panel = communityPanel;
		else if(page == "info") panel = infoPanel;
		
		return panel;
	}
	
	/// <summary>
	/// Returns to the courses tab, broadcasting to both panels as any tab change does.
	/// </summary>
	void menuWillDisappear()
	{
		activatePage("courses");
	}
	
	/// <summary>
	/// Hides the given panel without changing activePanel_.
	/// </summary>
	public void fadeOutDidComplete(UIPanel panel)
	{
		panel.gameObject.SetActive(false);
	}
	
	void activatePage(string page)
	{
		UIPanel newPanel = panelForPage(page);
		
		// Re-selecting the current tab, or a page with no panel, does nothing, so
		// panelDidBecomeActive is not sent again.
		if( newPanel != null && activePanel_ != newPanel)
		{
			// The inactive message goes out before SetActive(false) and the active message after
			// SetActive(true), since Unity does not deliver messages to inactive objects.
			if( activePanel_ != null ) {
				activePanel_.gameObject.BroadcastMessage("panelDidBecomeInactive", activePanel_, SendMessageOptions.DontRequireReceiver);
				activePanel_.gameObject.SetActive(false);
			}
			
			activePanel_ = newPanel;
			activePanel_.gameObject.SetActive(true);
			activePanel_.gameObject.BroadcastMessage("panelDidBecomeActive", activePanel_, SendMessageOptions.DontRequireReceiver);
			
			coursesButton.renderer.material.color = (page == "courses") ? activeColor_ : inactiveColor_;
			coursesButton.transform.FindChild("selIndicator").gameObject.SetActive((page == "courses") ? true:false);
			
			logButton.renderer.material.color = (page == "log") ? activeColor_ : inactiveColor_;
			logButton.transform.FindChild("selIndicator").gameObject.SetActive((page == "log") ? true:false);
			
			musicButton.renderer.material.color = (page == "music") ? activeColor_ : inactiveColor_;
			musicButton.transform.FindChild("selIndicator").gameObject.SetActive((page == "music") ? true:false);
			
			communityButton.renderer.material.color = (page == "community") ? activeColor_ : inactiveColor_;
			
			infoButton.renderer.material.color = (page == "info") ? activeColor_ : inactiveColor_;	
			infoButton.transform.FindChild("selIndicator").gameObject.SetActive((page == "info") ? true:false);
			
		}
		
	}
	
	public void didSelectCourses()
	{
		activatePage("courses");
	}
	
	/// <summary>
	/// "sessions" has no panel in panelForPage, so activatePage receives null and ignores it.
	/// </summary>
	public void didSelectSessions()
	{
		activatePage("sessions");
	}
	
	public void didSelectLog()
	{
		activatePage("log");
	}
	
	public void didSelectMusic()
	{
		activatePage("music");
	}

	public void didSelectCommunity()
	{
		activatePage("community");	
	}
	
	public void didSelectInfo()
	{
		activatePage("info");	
	}
	
}
