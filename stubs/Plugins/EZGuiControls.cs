// Stand-in for the EZ GUI plug-in's text and input controls: plain, only the members the app's scripts call.
using UnityEngine;

/// <summary>Marks a control that can be handed to an EZValueChangedDelegate.</summary>
public interface IUIObject
{
}

/// <summary>Called with the control whose value changed (for a list button: the tapped button).</summary>
public delegate void EZValueChangedDelegate(IUIObject obj);

/// <summary>Pointer data given to input delegates.</summary>
public struct POINTER_INFO
{
    public enum INPUT_EVENT { PRESS, RELEASE, RELEASE_OFF, TAP, MOVE, DRAG, NO_CHANGE }

    public INPUT_EVENT evt;
}

/// <summary>A text label.</summary>
public class SpriteText : MonoBehaviour
{
    public string Text { get; set; } = string.Empty;
}

/// <summary>A push button. controlIsEnabled tells whether it takes input.</summary>
public class UIButton : MonoBehaviour, IUIObject
{
    public bool controlIsEnabled = true;
}

/// <summary>A button that shows one of several named states.</summary>
public class UIStateToggleBtn : MonoBehaviour, IUIObject
{
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke;

    public string StateName { get; private set; } = string.Empty;

    public void SetToggleState(string stateName)
    {
        StateName = stateName;
    }
}

/// <summary>A slider whose value stays within 0..1.</summary>
public class UISlider : MonoBehaviour, IUIObject
{
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke;

    float value_;

    public float Value
    {
        get { return value_; }
        set { value_ = value < 0f ? 0f : (value > 1f ? 1f : value); }
    }
}

/// <summary>A progress bar that can be hidden.</summary>
public class UIProgressBar : MonoBehaviour
{
    public float Value { get; set; }

    public bool hidden { get; private set; }

    public void Hide(bool hide)
    {
        hidden = hide;
    }
}

/// <summary>A text entry field; its text is shown by the SpriteText on the same GameObject, if any.</summary>
public class UITextField : MonoBehaviour, IUIObject
{
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke;

    string text_ = string.Empty;

    public string Text
    {
        get { return text_; }
        set
        {
            text_ = value;
            SpriteText label = GetComponent<SpriteText>();
            if (label != null)
                label.Text = value;
        }
    }
}
