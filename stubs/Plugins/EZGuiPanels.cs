// Stand-in for the EZ GUI plug-in's panels and panel transitions: plain, only the members the app's scripts call.
using UnityEngine;

/// <summary>Holds the panel transition modes.</summary>
public class UIPanelManager : MonoBehaviour
{
    public enum SHOW_MODE { BringInForward, BringInBack, DismissForward, DismissBack }
}

/// <summary>
/// A panel that is brought in or dismissed at once: bringing in activates its GameObject and marks it
/// shown; dismissing marks it not shown and deactivates the GameObject only when deactivateAllOnDismiss is set.
/// </summary>
public class UIPanel : MonoBehaviour
{
    public class AnimParams
    {
        public float duration = 0.5f;
    }

    public class Transition
    {
        public AnimParams[] animParams = { new AnimParams() };
    }

    public class TransitionList
    {
        public Transition[] list = { new Transition(), new Transition(), new Transition(), new Transition() };
    }

    public bool deactivateAllOnDismiss;
    public bool shown = true;
    public TransitionList transitions = new TransitionList();

    public void StartTransition(UIPanelManager.SHOW_MODE mode)
    {
        if (mode == UIPanelManager.SHOW_MODE.BringInForward || mode == UIPanelManager.SHOW_MODE.BringInBack)
        {
            gameObject.SetActive(true);
            shown = true;
        }
        else
        {
            shown = false;
            if (deactivateAllOnDismiss)
                gameObject.SetActive(false);
        }
    }
}
