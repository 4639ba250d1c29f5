using UnityEngine;

public class DummyLoader : MonoBehaviour {
    
	// Use this for initialization
	void Start () {
		CONST.APP_RUN_COUNT++;
	}
	
	// Update is called once per frame
	void Update () {
        // The flag makes the scene load be requested only once, not on every frame.
        if(!isLoading) {
            isLoading = true;

            // Falls back to the main menu when no scene has been saved yet.
            string sceneName = PlayerPrefs.GetString(CONST.KEY_CURRENT_SCENE,CONST.MAIN_MENU);
            Application.LoadLevel(sceneName);
        }
	}

    bool isLoading = false;
}
