/*
 * Builds BarRenderer and the Barycentric helpers without the app scene, then reads texture pixels
 * or return values. The skin gives each step type a half-transparent colour. The full bar draws
 * these colours opaque, while progress drawing keeps the skin's alpha.
 */
using UnityEngine;
using Xunit;

/// <summary>BarRenderer draws through BresenhamLine in the skin's step colours; the geometry helpers.</summary>
public class RenderingTests : AppTest
{
    /// <summary>
    /// Blue inhale, red exhale and yellow exhale retain, each at alpha 0.5, so full and partial
    /// opacity can be told apart.
    /// </summary>
    static AppSkin skin()
    {
        var skin = new GameObject("skin").AddComponent<AppSkin>();
        skin.dialInhaleColor = new Color(0, 0, 1, 0.5f);
        skin.dialExhaleColor = new Color(1, 0, 0, 0.5f);
        skin.dialExhaleRetainColor = new Color(1, 1, 0, 0.5f);
        return skin;
    }

    [Fact]
    public void theBarShowsEachStepsShareInItsOpaqueColour()
    {
        // Ratios 2, 1 and 1 split the bar into a half and two quarters, so x 25, 60 and 90 each
        // fall inside one step.
        var bar = new BarRenderer(100, 2) { skin = skin(), exercise = exercise(1, 0f, new InhaleActivity("inhale", 4f, 2), new ExhaleActivity("exhale", 2f, 1), new ExhaleRetainActivity("exhale retain", 2f, 1)) };

        bar.render();

        Assert.Equal(new Color(0, 0, 1, 1), bar.texture.GetPixel(25, 2));
        Assert.Equal(new Color(1, 0, 0, 1), bar.texture.GetPixel(60, 2));
        Assert.Equal(new Color(1, 1, 0, 1), bar.texture.GetPixel(90, 2));
        // Pixels away from the bar stay transparent white.
        Assert.Equal(new Color(1, 1, 1, 0), bar.texture.GetPixel(25, 50));
    }

    [Fact]
    public void progressDrawsOnlyTheNewSegmentOfAKnownStep()
    {
        var inhale = new InhaleActivity("inhale", 4f, 2);
        var exhale = new ExhaleActivity("exhale", 4f, 2);
        var bar = new BarRenderer(100, 2) { skin = skin() };
        bar.updateWithExcercise(exercise(1, 0f, inhale, exhale));

        bar.render(inhale.guid, -0.25f, Color.white);
        // An id that matches no step draws nothing, so x 70 stays clear despite the large
        // fraction.
        bar.render(System.Guid.NewGuid(), -0.9f, Color.white);
        bar.render(exhale.guid, -0.5f, Color.white);

        Assert.Equal(new Color(0, 0, 1, 0.5f), bar.texture.GetPixel(10, 2));
        Assert.Equal(new Color(1, 0, 0, 0.5f), bar.texture.GetPixel(40, 2));
        Assert.Equal(new Color(1, 1, 1, 0), bar.texture.GetPixel(70, 2));
    }

    [Fact]
    public void theGeometryHelpersTellInsideFromOutside()
    {
        // Triangle (10,10), (10,90), (90,80): (30,50) is inside and (80,20) lies below its lower
        // edge, while x 9.5 and 10.5 sit on either side of the edge at x 10.
        float[] xs = { 10, 10, 90 }, ys = { 10, 90, 80 };
        Assert.True(Barycentric.pointInPolygon(3, xs, ys, 30, 50));
        Assert.False(Barycentric.pointInPolygon(3, xs, ys, 80, 20));
        Assert.True(Barycentric.isPointInTriangle(10, 10, 10, 90, 90, 80, 30, 50, new BarycentricUVW()));
        Assert.False(Barycentric.isPointInTriangle(10, 10, 10, 90, 90, 80, 200, 200, new BarycentricUVW()));
        Assert.False(Barycentric.isPointInTriangle(10, 10, 10, 90, 90, 80, 9.5f, 50, new BarycentricUVW()));
        Assert.True(Barycentric.isPointInTriangle(10, 10, 10, 90, 90, 80, 10.5f, 50, new BarycentricUVW()));
        // Sides 3, 4 and 5 give area 6, which is half of 3 times 4 for this right triangle.
        Assert.Equal(6f, Barycentric.triarea(3, 4, 5));
    }
}
