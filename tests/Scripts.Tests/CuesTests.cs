/*
 * Rotates the three cue objects, then checks their x positions, which cue answers presses, and the
 * anatomical cue's opacity slider. Only the cue at x 0 reacts: presses and slider requests sent to
 * the other cues are ignored. The slider moves the stored option and the overlay renderers' alpha
 * together, and it hides itself after a pause.
 */
using UnityEngine;
using Xunit;

/// <summary>The visual cues and the anatomical overlay's opacity.</summary>
public class CuesTests : AppTest
{
    /// <summary>
    /// World position of the named cue's transform; the tests compare only x, where the cue that
    /// answers presses sits at 0 and the others at 2 and -2.
    /// </summary>
    static Vector3 at(string cue) { return find<Transform>(cue).position; }

    [Fact]
    public void rotatingTheCuesMovesThemAndChangesWhichOneIsPrimary()
    {
        AppHost host = launch();
        // Before any rotation the dial press leaves no log line, while after one rotateRight puts
        // the dial at x 0 the same press is logged.
        host.execute("send Dial OnMouseUp");
        Assert.DoesNotContain("dial indicator was pressed", log);

        host.execute("send Cues rotateRight");
        Assert.Equal((0f, 2f, -2f), (at("Dial").x, at("Anatomical").x, at("Social").x));
        host.execute("send Dial OnMouseUp");
        Assert.Contains("dial indicator was pressed", log);
        // Anatomical is at x 2 here, so its slider request creates no slider.
        host.execute("send Anatomical opacityDidSelectShow");
        Assert.Null(GameObject.Find("wholeSliderGUI"));

        host.execute("send Cues rotateLeft");
        host.execute("send Cues rotateLeft");
        Assert.Equal((0f, -2f, 2f), (at("Social").x, at("Anatomical").x, at("Dial").x));
        host.execute("send Social OnMouseUp");
        Assert.Contains("social indicator was pressed", log);
        // Pressing the social cue turns it by 30 degrees around y over about a second; the
        // comparison is to one decimal place.
        float angle = find<Transform>("Social").eulerAngles.y;
        host.execute("wait 1");
        Assert.Equal(angle + 30f, find<Transform>("Social").eulerAngles.y, 1);
    }

    [Fact]
    public void theOpacitySliderStepsIsStoredAppliedAndHidesItself()
    {
        AppHost host = launch();
        host.execute("send Anatomical opacityDidSelectShow");
        host.execute("wait 0.1");
        Assert.Equal(1f, find<UISlider>("opacitySlider").Value);
        Assert.True(GameObject.Find("upButton") != null);

        // From 0.4, one down step stores and applies 0.3, so a step is 0.1; the value reaches both
        // the option and the idle renderer's alpha.
        host.execute("set opacitySlider 0.4");
        host.execute("send Anatomical opacityDidSelectDown");
        host.execute("wait 0.1");
        Assert.Equal(0.3f, UserOptionsManager.sharedManager.anatomicalOpacity, 3);
        Assert.Equal(0.3f, find<Renderer>("idle").material.color.a, 3);
        host.execute("wait 1.5");
        // The up press restarts the hide countdown: the slider is still present 1.5 s after it and
        // is gone 0.6 s later.
        host.execute("send Anatomical opacityDidSelectUp");
        host.execute("wait 1.5");
        Assert.Equal(0.4f, UserOptionsManager.sharedManager.anatomicalOpacity, 3);
        Assert.True(GameObject.Find("opacitySlider") != null);
        host.execute("wait 0.6");
        Assert.Null(GameObject.Find("opacitySlider"));

        // A fresh launch reads the stored 0.4 back into the retain renderer.
        launch();
        Assert.Equal(0.4f, find<Renderer>("retain").material.color.a, 3);
    }

    [Fact]
    public void theOptionsPanelOpensAndClosesWhenTheCueLeaves()
    {
        AppHost host = launch();
        host.execute("send Anatomical showOptions");
        host.execute("wait 0.1");
        Assert.True(find<UIPanel>("optionsPanel").shown);
        // Rotating while the options panel is open removes it.
        host.execute("send Cues rotateLeft");
        Assert.Null(GameObject.Find("optionsPanel"));
    }
}
