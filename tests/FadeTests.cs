using UnityEngine;
using Xunit;

public class FadeTests : Game
{
    private static UIButton MakeButton(Color color)
    {
        UIButton button = new GameObject("button").AddComponent<UIButton>();
        button.color = color;
        return button;
    }

    [Fact]
    public void FadeInRisesToOpaqueThenStopsAndRestarts()
    {
        UIButton button = MakeButton(new Color(1, 1, 1, 1));
        button.gameObject.AddComponent<FadeIn>();
        Runtime.Step();
        Assert.InRange(button.color.a, 0f, 0.05f);
        Runtime.Run(0.5f);
        Assert.InRange(button.color.a, 0.4f, 0.6f);
        Runtime.Run(0.6f);
        Assert.Equal(1f, button.color.a);
        Assert.False(button.GetComponent<FadeIn>().doFading);
        button.SendMessage("StartFading");
        Runtime.Run(0.5f);
        Assert.InRange(button.color.a, 0.4f, 0.6f);
    }

    [Fact]
    public void FadeOutFallsToTransparentInItsOwnColour()
    {
        UIButton button = MakeButton(new Color(1, 0.5f, 0.25f, 0.3f));
        button.gameObject.AddComponent<FadeOut>();
        Runtime.Step();
        Assert.InRange(button.color.a, 0.95f, 1f);
        Runtime.Run(0.5f);
        Assert.InRange(button.color.a, 0.4f, 0.6f);
        Runtime.Run(0.6f);
        Assert.Equal(new Color(1, 0.5f, 0.25f, 0), button.color);
        Assert.False(button.GetComponent<FadeOut>().fading);
    }

    private static CrossFading MakeSlideshow(out GUITexture canvas1, out GUITexture canvas2)
    {
        GameObject go = new GameObject("slideshow");
        canvas1 = new GameObject("canvas1").AddComponent<GUITexture>();
        canvas2 = new GameObject("canvas2").AddComponent<GUITexture>();
        CrossFading slideshow = go.AddComponent<CrossFading>();
        slideshow.imageCanvus1 = canvas1;
        slideshow.imageCanvus2 = canvas2;
        slideshow.imagePathPrefix = "Slideshow/";
        slideshow.imageNamePrefix = "image";
        return slideshow;
    }

    [Fact]
    public void CrossFadingSwapsTheCanvasesAndLoadsTheNextImage()
    {
        MakeSlideshow(out GUITexture canvas1, out GUITexture canvas2);
        Runtime.Step();
        Assert.Equal("image1", canvas1.texture.name);
        Assert.Equal("image2", canvas2.texture.name);
        Assert.Equal(1f, canvas1.color.a);
        Assert.Equal(0f, canvas2.color.a);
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
        CrossFading slideshow = MakeSlideshow(out GUITexture canvas1, out GUITexture canvas2);
        slideshow.totalImage = 3;
        Runtime.Run(4.3f);
        Assert.Equal("image3", canvas1.texture.name);
        Assert.Equal("image1", canvas2.texture.name);
    }
}
