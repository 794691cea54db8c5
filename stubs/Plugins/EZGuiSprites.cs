// Stand-in for the EZ GUI plug-in's animated sprites: plain, only the members the app's scripts call.
using UnityEngine;

/// <summary>A sprite with frame animations; keeps the animation state readable instead of drawing.</summary>
public class PackedSprite : MonoBehaviour
{
    public string animName { get; private set; }
    public bool playing { get; private set; }
    public bool paused { get; private set; }
    public bool reversed { get; private set; }
    public int frame { get; private set; }
    public float framerate { get; private set; }
    public float width { get; private set; } = 1f;
    public float height { get; private set; } = 1f;

    public void PlayAnim(string name)
    {
        animName = name;
        playing = true;
        paused = false;
        reversed = false;
    }

    public void PlayAnimInReverse(string name)
    {
        animName = name;
        playing = true;
        paused = false;
        reversed = true;
    }

    public void PauseAnim()
    {
        paused = true;
    }

    public void UnpauseAnim()
    {
        paused = false;
    }

    public void StopAnim()
    {
        playing = false;
        paused = false;
    }

    public void SetCurFrame(int index)
    {
        frame = index;
    }

    public void SetFramerate(float fps)
    {
        framerate = fps;
    }

    public void SetSize(float w, float h)
    {
        width = w;
        height = h;
    }
}

/// <summary>A sprite made of several animated sprites; keeps the animation state readable.</summary>
public class SuperSprite : MonoBehaviour
{
    public string animName { get; private set; }
    public bool playing { get; private set; }
    public bool paused { get; private set; }

    public void PlayAnim(string name)
    {
        animName = name;
        playing = true;
        paused = false;
    }

    public void PauseAnim()
    {
        paused = true;
    }

    public void UnpauseAnim()
    {
        paused = false;
    }
}
