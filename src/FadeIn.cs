using UnityEngine;

// this code needs to be attached to a UIButton
public class FadeIn : MonoBehaviour
{
    private UIButton canvus;
    //Create public variables for fade duration
    public float fadeDuration = 1F;
    public bool doFading = true;
    private float timeLeft;

    private Color c;
    private float alpha;

    //Get the UIButton component
    void Awake() 
    {
        canvus = this.gameObject.GetComponent<UIButton>();
    }

    /// <summary>
    /// The button starts fully transparent before the fade begins.
    /// </summary>
    void Start() {
        c = canvus.color;
        canvus.SetColor(new Color(c.r,c.g,c.b,0));
        SendMessage("StartFading");
    }

    void StartFading(){
        // The colour is captured again here so a later StartFading message restarts the fade.
        c = canvus.color;
        doFading = true;
        timeLeft = fadeDuration;
    }

    //Every frame the script is enabled, raise the alpha of the color over time
    void Update()
    {
        if (doFading){
            timeLeft -= Time.deltaTime;

            if (timeLeft>=0){
                //Fades the alpha from 0 to 1 over X seconds
                alpha = 1-timeLeft/fadeDuration;
                alpha = Mathf.Clamp01(alpha);
                canvus.SetColor(new Color(c.r, c.g, c.b, alpha));
            }
            else{
                // The button's own colour at full alpha once the fade time runs out; doFading stops
                // further updates.
                canvus.SetColor(new Color(c.r, c.g, c.b, 1));
                doFading = false;
            }
        }
    }
}
