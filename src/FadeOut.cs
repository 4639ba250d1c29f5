using UnityEngine;

// this code needs to be attached to a UIButton
public class FadeOut : MonoBehaviour
{
    private UIButton canvus;
    //Create public variables for fade duration
    public float fadeDuration = 1F;
    public bool fading = true;
    private float timeLeft;    
    private Color c;
    private float alpha = 1F;

    //Get the UIButton component
    void Awake() 
    {
        canvus = this.gameObject.GetComponent<UIButton>();
    }

    /// <summary>
    /// The button starts fully opaque before the fade begins.
    /// </summary>
    void Start() {
        c = canvus.color;
        canvus.SetColor(new Color(c.r,c.g,c.b,alpha));
        SendMessage("StartFading");
    }

    void StartFading(){
        // The colour is captured again here so a later StartFading message restarts the fade from
        // the current colour.
        c = canvus.color;
        fading = true;
        timeLeft = fadeDuration;
    }

    //Every frame the script is enabled, lower the alpha of the color over time
    void Update()
    {
        if (fading){
            timeLeft -= Time.deltaTime;

            if (timeLeft>=0){
                //Fades the alpha from 1 to 0 over X seconds
                alpha = timeLeft/fadeDuration;
                alpha = Mathf.Clamp01(alpha);
                canvus.SetColor(new Color(c.r, c.g, c.b, alpha));
            }
            else{
                // Fully transparent at the end; clearing fading stops further updates.
                canvus.SetColor(new Color(c.r, c.g, c.b, 0));
                fading = false;
            }
        }
    }
}
