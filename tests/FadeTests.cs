/*
 * Drives the FADES scene through Runtime.Run in simulated seconds and checks three effects. A
 * fade-in raises a button's alpha to its full colour, stops, then rises again after a StartFading
 * message. A fade-out drops a button to zero alpha in its own colour. A two-canvas slideshow
 * cross-fades, swaps images and wraps back to the first one.
 */
using UnityEngine;
using Xunit;

public class FadeTests : Game
{
    private static T Part<T>(string name) where T : Component
    {
        return Named(name).GetComponent<T>();
    }

    [Fact]
    public void FadeInRisesToItsOwnColourThenStopsAndRestarts()
    {
        // After 0.5 s the alpha is expected to be about half way, and the extra 0.6 s below takes
        // the total past 1 s, by which point the fade must have finished.
        Load(Scenes.FADES, 0.5f);
        UIButton button = Part<UIButton>("FADE_IN");
        Assert.InRange(button.color.a, 0.4f, 0.6f);
        Runtime.Run(0.6f);
        Assert.Equal(new Color(1, 0.5f, 0, 1), button.color);
        Assert.False(button.GetComponent<FadeIn>().doFading);
        button.SendMessage("StartFading");
        Runtime.Run(0.5f);
        Assert.InRange(button.color.a, 0.4f, 0.6f);
    }

    [Fact]
    public void FadeOutFallsToTransparentInItsOwnColour()
    {
        Load(Scenes.FADES, 0.5f);
        UIButton button = Part<UIButton>("FADE_OUT");
        Assert.InRange(button.color.a, 0.4f, 0.6f);
        Runtime.Run(0.6f);
        Assert.Equal(new Color(0, 0.5f, 1, 0), button.color);
        Assert.False(button.GetComponent<FadeOut>().fading);
    }

    [Fact]
    public void CrossFadingSwapsTheCanvasesAndLoadsTheNextImage()
    {
        // Only 0.02 s have run, so the canvases should still show their starting images, with the
        // first canvas opaque and the second hidden.
        Load(Scenes.FADES, 0.02f);
        GUITexture canvas1 = Part<GUITexture>("SLIDE_1"), canvas2 = Part<GUITexture>("SLIDE_2");
        Assert.Equal("image1", canvas1.texture.name);
        Assert.Equal("image2", canvas2.texture.name);
        Assert.Equal(1f, canvas1.color.a);
        Assert.Equal(0f, canvas2.color.a);
        // Traced over time: at 1.1 s the first canvas is still nearly opaque; at 1.6 s both
        // canvases sit near half alpha; at 2.2 s the first canvas has been loaded with image3 and
        // the second is almost fully shown.
        Runtime.Run(1.1f);
        Assert.InRange(canvas1.color.a, 0.85f, 1f);
        Runtime.Run(0.5f);
        Assert.InRange(canvas1.color.a, 0.35f, 0.65f);
        Assert.InRange(canvas2.color.a, 0.35f, 0.65f);
        Runtime.Run(0.6f);
        Assert.Equal("image3", canvas1.texture.name);
        Assert.InRange(canvas2.color.a, 0.95f, 1f);
    }

    [Fact]
    public void CrossFadingWrapsFromTheLastImageToTheFirst()
    {
        Load(Scenes.FADES);
        // Limiting the slideshow to three images means the image after image3 is image1, which is
        // what the asserts check after 4.1 s.
        Part<CrossFading>("Slideshow").totalImage = 3;
        Runtime.Run(4.1f);
        Assert.Equal("image3", Part<GUITexture>("SLIDE_1").texture.name);
        Assert.Equal("image1", Part<GUITexture>("SLIDE_2").texture.name);
    }
}
