//Crossfading using MonoBehaviour class
using UnityEngine;

/// <summary>
/// Slideshow that alternates two canvases, fading one out while the other fades in, then reloading
/// the hidden one with the next numbered image.
/// </summary>
public class CrossFading : MonoBehaviour
{
    public bool doFading;
    public GUITexture imageCanvus1;
    public GUITexture imageCanvus2;

    public float fadeDuration = 1F;
    public float fadeInterval = 1F;
    public string imagePathPrefix = string.Empty;
    public string imageNamePrefix = string.Empty;
    public int totalImage = 5;

    private float timeLeft;
    private int counter;
    private int lastImageIndex;

    private Color c;
    private float alpha;

    void Start(){
        //Set both of the canvus with image
        imageCanvus1.texture = LoadTexture(1);
        imageCanvus2.texture = LoadTexture(2);

        //Set first canvus to use opaque image
        c = imageCanvus1.color;
        imageCanvus1.color = new Color(c.r, c.g, c.b, 1F);

        //Set second canvus to use transparent
        c = imageCanvus2.color;
        imageCanvus2.color = new Color(c.r, c.g, c.b, 0F);

        lastImageIndex = 2;

        //Start the fading process after fadeInterval seconds
        Invoke("StartFading", fadeInterval);
    }

    void Update(){
        if (doFading){
            timeLeft -= Time.deltaTime;

            if (timeLeft>=0){     
                //Check if we need to crossfade from first to second
                if (counter%2==0) {
                    UpdateFading(imageCanvus1, FadeDirection.FadeOut);
                    UpdateFading(imageCanvus2, FadeDirection.FadeIn);
                }
                //Crossfade from second to first
                else{
                    UpdateFading(imageCanvus1, FadeDirection.FadeIn);
                    UpdateFading(imageCanvus2, FadeDirection.FadeOut);
                }
            }
            else{
                // Each finished cross-fade flips which canvas is visible; the parity of counter
                // picks the direction of the next fade.
                counter++;
                
                //Stop the fading, and wait for fading interval to fire up again
                doFading = false;
                lastImageIndex ++;
                // Image indexes run 1 to totalImage and wrap to 1; with totalImage 5, index 6
                // becomes 1.
                lastImageIndex = lastImageIndex > totalImage ? 1: lastImageIndex;

                //Check if we need to write to canvus1 or canvus2
                if(counter%2 == 0){
                    imageCanvus2.texture = LoadTexture(lastImageIndex);
                }
                else{
                    imageCanvus1.texture = LoadTexture(lastImageIndex);
                }
                
                //Restart the beginning
                Invoke("StartFading",fadeInterval);
            }
        }
    }
    
    //Set the alpha to specified canvus
    void UpdateFading(GUITexture canvus, FadeDirection fadeDir){
        if (fadeDir == FadeDirection.FadeOut){
            // timeLeft falls from fadeDuration to 0, so with a duration of 1 and 0.25 seconds
            // left, alpha is 0.25.
            alpha = timeLeft/fadeDuration;
            alpha = Mathf.Clamp01(alpha);
            canvus.color = new Color(c.r, c.g, c.b, alpha);
        }
        else{
            alpha = timeLeft/fadeDuration;
            alpha = Mathf.Clamp01(alpha);
            canvus.color = new Color(c.r, c.g, c.b, 1-alpha);
        }
    }

    //Dynamicly load texture
    Texture LoadTexture(int imageIndex) {
        // Resources path is pathPrefix + namePrefix + index, so the images must be named with the
        // numbers 1 to totalImage.
        string imageTexturePath = imagePathPrefix+imageNamePrefix+imageIndex;

        //Load the texture from Resources very easily
        return (Texture)Resources.Load(imageTexturePath, typeof(Texture));
    }

    //Set initial data to do process fading
    void StartFading(){
        // Resetting timeLeft restarts the fade clock; this runs again through Invoke after every
        // fadeInterval pause.
        doFading = true;
        timeLeft = fadeDuration;
    }
}
