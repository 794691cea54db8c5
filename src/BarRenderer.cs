/*
 * Draws an exercise as a horizontal bar on a texture, each step a segment in its activity color
 * from Helper.colorForActivity. The parameterless render redraws the full bar with segment lengths
 * proportional to step durations, while render with a guid extends a progress line for one step
 * from the last drawn point. updateWithExcercise sets the exercise and resets progress; the
 * progress path needs exercise and texture set.
 */
using UnityEngine;
using System;

public class BarRenderer
{
    /// <summary>
    /// Fully transparent white, the default fill for clearTexture.
    /// </summary>
    static Color CLEAR_COLOR = new Color(1f, 1f, 1f, 0f);

    private Texture2D texture_;
    private int thickness_;
    private AppSkin skin_;
    private float scaleFactor_;
    
    private Color clearColor_;
    private float percentageComplete_;
    private WorkoutExercise exercise_;

    public float scaleFactor {
        get {
            return scaleFactor_;
        }
        set {
            scaleFactor_ = value;
        }
    }

    public AppSkin skin
    {
        get
        {
            return skin_;
        }
        set
        {
            skin_ = value;
        }
    }

    public Color clearColor
    {
        get
        {
            return clearColor_;
        }
        set
        {
            clearColor_ = value;
        }
    }

    public Texture2D texture
    {
        get
        {
            return texture_;
        }
        set
        {
            texture_ = value;
        }
    }

    public int thickness
    {
        get
        {
            return thickness_;
        }
        set
        {
            thickness_ = value;
        }
    }

    public WorkoutExercise exercise
    {
        get
        {
            return exercise_;
        }
        set
        {
            exercise_ = value;
        }
    }

    /// <summary>
    /// Leaves the texture unset, so it must be assigned before drawing; render does nothing without
    /// it.
    /// </summary>
    public BarRenderer()
    {
        thickness_ = 2;
        clearColor_ = CLEAR_COLOR;
        scaleFactor_ = 1;
    }

    /// <summary>
    /// Creates a square texture with the given side length.
    /// </summary>
    public BarRenderer(int textureDim, int thickness)
    {
        thickness_ = thickness;
        clearColor_ = CLEAR_COLOR;
        scaleFactor_ = 1;
        
        texture_ = new Texture2D(textureDim, textureDim);
    }

    public BarRenderer(Texture2D texture, int thickness)
    {
        texture_ = texture;
        thickness_ = thickness;
        scaleFactor_ = 1;
        clearColor_ = CLEAR_COLOR;
    }

    /// <summary>
    /// A null exercise leaves everything unchanged; otherwise progress restarts at 0, so the next
    /// progress render clears the texture first.
    /// </summary>
    public void updateWithExcercise(WorkoutExercise exercise)
    {
        if (exercise != null)
        {
            percentageComplete_ = 0;
            exercise_ = exercise;
        }
    }

    /// <summary>
    /// The percentage is negated on entry, so an argument of -0.5 means half. The line runs along
    /// row thickness from the previous end to the new one: on a 200-pixel texture, a previous 0.25
    /// and an argument of -0.5 draw x 50 to 100. Only the step with the matching guid is drawn.
    /// </summary>
    public void render(Guid guid, float percentage, Color color)
    {
        percentage = (percentage * -1.0f);
        // Zero progress marks a fresh exercise, so the texture is wiped before the first segment.
        if (percentageComplete_ == 0) clearTexture();

        foreach (var step in exercise_.steps)
        {
            if (step.guid.Equals(guid))
            {
                var line = new Line();
                line.a.y = thickness_;
                line.b.y = thickness_;
                line.a.x = Mathf.RoundToInt(percentageComplete_ * texture_.width);
                line.b.x = Mathf.RoundToInt(percentage * texture_.width);
                BresenhamLine.drawLineOnTexture(texture_, line, Helper.colorForActivity(skin_, step), thickness_);
                texture_.Apply();
                percentageComplete_ = percentage;
                break;
            }
        }
    }

    public void render()
    {
        draw();
    }

    public void clearTexture()
    {

        if (texture_ != null)
        {
            Color[] cls = new Color[texture_.width * texture_.height];
            for (int i = 0; i < cls.Length; i++)
            {
                cls[i] = clearColor_;
            }
            texture_.SetPixels(cls);
            texture_.Apply();
        }
    }
    
    /// <summary>
    /// Clears, then lays steps end to end: each segment ends at the running total of durations over
    /// the exercise duration, times the view width, plus the offset. With scale 0.5 on a 200-pixel
    /// texture the view is 100 wide at offset 50, and steps of 2 and 6 seconds end at x 75 and 150.
    /// Scale 1 or more gives offset 0.
    /// </summary>
    void draw()
    {
        if (exercise_ != null && texture_ != null)
        {
            clearTexture();
            int viewWidth = Mathf.RoundToInt(texture_.width * scaleFactor_);
            int xOffset = scaleFactor_ < 1 ? Mathf.RoundToInt((texture_.width - viewWidth)/2) : 0;

            var line = new Line();
            line.a.y = thickness_;
            line.b.y = thickness_;
            line.a.x = xOffset; 

            var totalTime = exercise_.duration();
            float elapsedTime = 0;

            foreach (var step in exercise_.steps)
            {
                elapsedTime += step.duration;

                var percentage = elapsedTime / totalTime;
                line.b.x = Mathf.RoundToInt(percentage * viewWidth) + xOffset;

                var clr = Helper.colorForActivity(skin_, step);

                // Alpha is forced to 1 so the full bar is opaque whatever the skin color.
                clr.a = 1;
                BresenhamLine.drawLineOnTexture(texture_, line, clr, thickness_);

                line.a.x = line.b.x;
            }
            
            texture_.Apply();
        }
    }
}
