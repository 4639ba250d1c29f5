/*
 * Runs the main menu screen: Awake loads a layout prefab for the current resolution and sizes the
 * background array, and Start gives each menu button a callback method on this controller, links
 * the buttons into a controller navigation grid and starts a looping cross-fade between background
 * images. The scene buttons play a select sound and load another scene; the others open a yes/no
 * pop-up whose answer comes back to a named callback such as OnExitGame or OnOpenDMC2. Update and
 * StartFading share timeLeft, counter and the two canvas references to alternate which image fades
 * in. OnEnable and OnDisable add and remove the input, pop-up, store and login handlers in
 * matching pairs.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

public class MainMenuController : UIController
{
     /// <summary>
    /// Fading Image Resourse Code Sample....................................
    /// </summary>
    /// 
    public float fadeDuration = 1f, fadeInterval = 1f;
    /// <summary>
    /// Sets the length of backgrounds in Awake and the point where lastImageIndex wraps to 0, so
    /// the layout needs children UI_BACKGROUND1 through UI_BACKGROUND{totalImage}.
    /// </summary>
    public int totalImage = 5;
    private string openingURL;
    private UIButton[] backgrounds ;
    //Array of UIButton to hold the UIButton to the background image.
    public bool doFading = false;   //flag to start Fading.
    /// <summary>
    /// The two backgrounds currently cross-fading; the parity of counter decides which one fades
    /// out.
    /// </summary>
    private UIButton imageCanvus1, imageCanvus2;
    private float timeLeft; //Duration of the Fading.
    /// <summary>
    /// counter counts finished fades; lastImageIndex is the index of the background most recently
    /// placed on a canvas.
    /// </summary>
    private int counter = 0, lastImageIndex;  //Keep Track of the Background Image index.
    private float alpha;    //Fading Alpha value.
    /// <summary>
    /// Set when the leaderboard is asked for before sign-in, so that playerAuthenticated can open
    /// it once login completes.
    /// </summary>
    private bool showNativeDialogAfterLogin = false;

    /// <summary>
    /// One slot per menu role, in the order Start fills them; slot 1 holds practice or upgrade
    /// depending on version, and slot 6 stays null when the layout has no exit button.
    /// </summary>
    private UIButton[] btnList = new UIButton[8];
    public MainMenuController()
    {
    }

    #region MONO_METHODS
    public override void Awake()
    {
        base.Awake();        
        // The prefab name joins the base path, "MAINMENU_" and the resolution text, so each
        // supported resolution needs its own prefab.
        this.screenLayout = GameObject.Instantiate(Resources.Load(CONST.PREFAB_BASE_PATH + "MAINMENU_" + CONST.GetResolutionText())) as GameObject;        
        // Only the x axis is scaled, by the delta ratio plus the local fix, which widens the
        // layout without changing its height.
        this.screenLayout.transform.localScale = new Vector3(CONST.DELTA_RATIO + this.LOCAL_SCALE_FIX, 1, 1);
        // Allocated here so that Start, which runs after Awake, can fill it by index.
        backgrounds = new UIButton[totalImage];
    }
    
    // Use this for initialization
    public override void Start() 
    {
        base.Start();

        GameObject g = null;
        
        // All buttons are looked up by child name under UI_BUTTONS; the exit button is the only
        // one checked for null, so it alone may be absent from the layout.
        GameObject uiButton = GameUtil.FindChildByName(this.screenLayout, "UI_BUTTONS");

        g = GameUtil.FindChildByName(uiButton, "UI_BUTTON_CAREER");

        this.btnList[0] = g.GetComponent<UIButton>();
        // The callback is given as the target object plus a method name string, so renaming a
        // handler in this class means changing the matching string here.
        this.btnList[0].scriptWithMethodToInvoke = this;
        this.btnList[0].methodToInvoke = "OnDrift";        
        // nav0 to nav8 keep the button objects for the navigation links made at the end of Start;
        // nav1 or nav2 stays null depending on version.
        GameObject nav0 = g;
        GameObject nav1 = null;
        GameObject nav2 = null;
        // The full version hides upgrade and uses practice; otherwise practice is hidden and
        // upgrade is used, and slot 1 takes whichever button stays visible.
        if (CONST.IS_FULL_VERSION)
        {
            g = GameUtil.FindChildByName(uiButton, "UI_BUTTON_UPGRADE");
            g.SendMessage("Hide", true);

            g = GameUtil.FindChildByName(uiButton, "UI_BUTTON_PRACTICE");
            this.btnList[1] = g.GetComponent<UIButton>();
            this.btnList[1].scriptWithMethodToInvoke = this;
            this.btnList[1].methodToInvoke = "OnPractice";
            nav2 = g;
        }
        else
        {
            g = GameUtil.FindChildByName(uiButton, "UI_BUTTON_PRACTICE");
            g.SendMessage("Hide", true);//inactive buttons bug fix.
            
            g = GameUtil.FindChildByName(uiButton, "UI_BUTTON_UPGRADE");
            this.btnList[1] = g.GetComponent<UIButton>();
            this.btnList[1].scriptWithMethodToInvoke = this;
            this.btnList[1].methodToInvoke = "OnUpgrade";
            nav1 = g;
        }
        
        g = GameUtil.FindChildByName(uiButton, "UI_BUTTON_OPTIONS");
        this.btnList[2] = g.GetComponent<UIButton>();
        this.btnList[2].scriptWithMethodToInvoke = this;
        this.btnList[2].methodToInvoke = "OnOptions";        
        GameObject nav3 = g;
        g = GameUtil.FindChildByName(uiButton, "UI_BUTTON_BONUS");
        this.btnList[3] = g.GetComponent<UIButton>();
        this.btnList[3].scriptWithMethodToInvoke = this;
        this.btnList[3].methodToInvoke = "OnBonus";        
        GameObject nav4 = g;
        g = GameUtil.FindChildByName(uiButton, "UI_BUTTON_SHOP");        
        this.btnList[4] = g.GetComponent<UIButton>();
        this.btnList[4].scriptWithMethodToInvoke = this;
        this.btnList[4].methodToInvoke = "OnShop";        
        GameObject nav5 = g;

        g = GameUtil.FindChildByName(uiButton, "UI_BUTTON_VIEW_GAMES");        
        this.btnList[5] = g.GetComponent<UIButton>();
        this.btnList[5].scriptWithMethodToInvoke = this;
        this.btnList[5].methodToInvoke = "OnViewsOurGame";
        
        GameObject nav6 = g;
        g = GameUtil.FindChildByName(uiButton, "UI_BUTTON_EXIT");
        if (g != null)
        {
            this.btnList[6] = g.GetComponent<UIButton>();
            this.btnList[6].scriptWithMethodToInvoke = this;
            this.btnList[6].methodToInvoke = "QuitApp";
        }        
        // nav7 is null when the exit button was not found, and its navigation entry is still added
        // below.
        GameObject nav7 = g;
        g = GameUtil.FindChildByName(uiButton, "UI_DOWNLOAD_DMC2");
        this.btnList[7] = g.GetComponent<UIButton>();
        this.btnList[7].scriptWithMethodToInvoke = this;
        this.btnList[7].methodToInvoke = "OnDownLoadDmc2";        
        GameObject nav8 = g;

        RRPlugin.RRUtils.TrySetChildActive(uiButton, "UI_BUTTON_AMAZON", false, false);

        GameObject go = null;
        String name = "UI_BACKGROUND";
        String childName = null;
        int j = 1;
        GameObject back = GameUtil.FindChildByName(screenLayout, "BACKGROUNDS");
        // With totalImage 5, i from 0 to 4 looks up UI_BACKGROUND1 to UI_BACKGROUND5.
        for (int i = 0; i < backgrounds.Length; i++)
        {
            j = i + 1;
            childName = name + j;
            go = GameUtil.FindChildByName(back, childName);
            backgrounds[i] = go.GetComponent<UIButton>();
        }

        //Set firist image canvus.
        imageCanvus1 = backgrounds[0];
        // lastImageIndex starts at 1 because backgrounds[1] is already on the second canvas, so
        // the first swap brings in index 2.
        imageCanvus2 = backgrounds[1];
        lastImageIndex = 1;

        //Start Fading.
        Invoke("StartFading", fadeInterval);

        UIMusicController.GetInstance().PlayUIMusic(false);

        //Show Dialog Box to Rate the app.
        if (CONST.APP_RUN_COUNT == CONST.SHOW_POP_UP_AFTER)
        {
            // Moving the count past the threshold makes the equality fail if Start runs again, so
            // the review prompt is asked only once.
            CONST.APP_RUN_COUNT++;
            RRPlugin.RRPlugins.GetInstance().MarketUserReview.AskForUserReview(
                CONST.REVIEW_TITLE,CONST.REVIEW_MSG,string.Empty);
        }

        if (CONST.ENABLE_LVL_CHECKING)
        {
            LicenseChecker.StartChecking();
        }

        //Lock screenm and post back is called for background canvas to avoid
        //mulitple input at the same time.
        UIManager.instance.LockInput();
        // Input stays locked for 1.5 seconds and is then unlocked through Invoke on the UIManager.
        UIManager.instance.Invoke("UnlockInput", 1.5f);
        Input.multiTouchEnabled = true;

        // Each call links a button to four positional neighbour lists and names its select method;
        // lists holding both nav2 and nav1 cover whichever of the two exists in this version.
        AddNavButton(nav0, new GameObject[1] { nav6 }, null, new GameObject[1] { nav8 }, new GameObject[2] { nav2, nav1 }, "OnDrift", NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        AddNavButton(nav6, null, new GameObject[1] { nav5 }, new GameObject[1] { nav5 }, new GameObject[1] { nav7 }, "OnViewsOurGame", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
        
        AddNavButton(nav7, null, new GameObject[1] { nav5 }, new GameObject[1] { nav6 }, null, "QuitApp", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
        
        AddNavButton(nav2, new GameObject[1] { nav6 }, null, new GameObject[1] { nav0 }, new GameObject[1] { nav3 }, "OnPractice", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
        
        AddNavButton(nav1, new GameObject[1] { nav6 }, null, new GameObject[1] { nav0 }, new GameObject[1] { nav3 }, "OnUpgrade", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
        
        AddNavButton(nav3, new GameObject[1] { nav6 }, null, new GameObject[2] { nav2, nav1 }, new GameObject[1] { nav4 }, "OnOptions", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
        
        AddNavButton(nav4, new GameObject[1] { nav6 }, null, new GameObject[1] { nav3 }, new GameObject[1] { nav5 }, "OnBonus", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
        
        AddNavButton(nav5, new GameObject[1] { nav6 }, null, new GameObject[1] { nav4 }, new GameObject[1] { nav6 }, "OnShop", NavigationAction.HighLightItem, NavigationAction.HighLightItem);

        AddNavButton(nav8, null, null, null, new GameObject[1] { nav0 }, "OnDownLoadDmc2", NavigationAction.HighLightItem, NavigationAction.HighLightItem);
        
        // A starting highlight is chosen only when a controller is already active.
        if (RRInput.AnyActiveController())
        {
            FindNextNav();
        }
    }
    #endregion
    #region MENU_BUTTON_EVENT_METHODS

    /// <summary>
    /// Stores DRIFT_TYPE1 under KEY_DRIFT_TYPE before loading car selection; OnPractice differs
    /// only by storing DRIFT_TYPE2, so the chosen mode survives the scene load.
    /// </summary>
    public void OnDrift()
    {
        ShowAd();
        PlaySoundById(UISound.SELECT_SOUND);
        PlayerPrefs.SetString(CONST.KEY_DRIFT_TYPE, CONST.DRIFT_TYPE1);
        StartCoroutine(LoadLevelByName(CONST.CAR_SELECTION));
    }

    public void OnPractice()
    {
        ShowAd();
        PlaySoundById(UISound.SELECT_SOUND);
        PlayerPrefs.SetString(CONST.KEY_DRIFT_TYPE, CONST.DRIFT_TYPE2);
        StartCoroutine(LoadLevelByName(CONST.CAR_SELECTION));
    }

    public void OnOptions()
    {
        ShowAd();
        PlaySoundById(UISound.SELECT_SOUND);        
        StartCoroutine(LoadLevelByName(CONST.OPTIONS));
    }

    public void OnBonus()
    {
        ShowAd();
        PlaySoundById(UISound.SELECT_SOUND);        
        StartCoroutine(LoadLevelByName(CONST.BONUS));
    }


    /// <summary>
    /// When signed in, shows the career total leaderboard at once; otherwise sets the flag so
    /// playerAuthenticated can show it after login, and on iPhone shows a sign-in alert instead of
    /// calling Login.
    /// </summary>
    public void OnLeaderBoard()
    {
        if (RRPlugin.RRPlugins.GetInstance().GameNetwork.IsAuthenticated())
        {
            RRPlugin.RRPlugins.GetInstance().GameNetwork.ShowLeaderboard(CONST.leaderboardIDCareerTotal);
        }
        else
        {
            showNativeDialogAfterLogin = true;
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                RRPlugin.RRPlugins.GetInstance().Alert.showAlertWithTitleMessageAndButton("Enable Game Center", 
                    "Please sign in to Game Center from your device home menu", "OK");
            }
            else
            {
                RRPlugin.RRPlugins.GetInstance().GameNetwork.Login();
            }
        }
    }

    public void OnShop()
    {
        ShowAd();
        PlaySoundById(UISound.SELECT_SOUND);
        StartCoroutine(LoadLevelByName(CONST.DMC_SHOP));
    }

    public void OnUpgrade()
    {
        ShowAd();
        PlaySoundById(UISound.SELECT_SOUND);
        StartCoroutine(LoadLevelByName(CONST.UPGRADE));
    }

    private void OnViewsOurGame()
    {
        PlaySoundById(UISound.SELECT_SOUND);
        // The pop-up reports its answer by calling OnPopUpCallBack on this game object.
        PopUpManager.GetInstance().ShowYesNoPopUp(PopUpBodyText.ExitApp,
            base.gameObject,"OnPopUpCallBack",PopUpTitleId.PopUp_Title_Exit);
    }

    private void OnDownLoadDmc2()
    {
        PlaySoundById(UISound.SELECT_SOUND);
        PopUpManager.GetInstance().ShowYesNoPopUp(PopUpBodyText.ExitApp, base.gameObject, "OnOpenDMC2", PopUpTitleId.PopUp_Title_Exit);
    }

    private void OnOpenDMC2(PopUpResponse pType)
    {
        // Only a Yes answer opens the store page: the Google URL for the Google target, and the
        // Amazon URL for any other target.
        if (pType == PopUpResponse.Yes)
        {
            if (CONST.TARGET_MARKET == PlatformTarget.GOOGLE)
            {
                Application.OpenURL(CONST.DMC2_GOOGLE_URL);
            }
            else
            {
                Application.OpenURL(CONST.DMC2_AMAZON_URL);
            }
        } 
    }

    private void QuitApp()
    {
        PlaySoundById(UISound.SELECT_SOUND);        
        PopUpManager.GetInstance().ShowYesNoPopUp(PopUpBodyText.ExitGame,
            base.gameObject,"OnExitGame",PopUpTitleId.PopUp_Title_Exit); 
    }

    private void OnExitGame(PopUpResponse pType)
    {
        // Quits only on Yes; any other answer leaves the menu open.
        if(pType == PopUpResponse.Yes)
        {
            Application.Quit();   
        }
    }
    #endregion
    # region Fading-Sample-CODE

    public override void Update()
    {
        // Worked case with fadeDuration 1 and counter 0: for one second canvas 1 fades out and
        // canvas 2 fades in; then counter becomes 1, lastImageIndex becomes 2 and canvas 1 takes
        // backgrounds[2], so the next fade brings canvas 1 back in over canvas 2.
        if (doFading == true)
        {
            timeLeft -= Time.deltaTime;

            if (timeLeft >= 0)
            {
                if (counter % 2 == 0)
                {
                    UpdateFading(imageCanvus1, FadeMode.FadeOut);
                    UpdateFading(imageCanvus2, FadeMode.FadeIn);
                }
                else
                {
                    UpdateFading(imageCanvus1, FadeMode.FadeIn);
                    UpdateFading(imageCanvus2, FadeMode.FadeOut);
                }
            }
            else
            {
                counter++;
                doFading = false;
                //index
                lastImageIndex++;
                // Wraps the index, so with totalImage 5 the step after index 4 picks index 0.
                lastImageIndex = lastImageIndex >= totalImage ? 0 : lastImageIndex;
                // The canvas swapped is always the one that just faded out: after an even-to-odd
                // step canvas 1, after an odd-to-even step canvas 2.
                if (counter % 2 == 0)
                {
                    imageCanvus2 = backgrounds[lastImageIndex];
                }
                else
                {
                    imageCanvus1 = backgrounds[lastImageIndex];
                }
                //Restart the Fading after wait for the "fadeInterval".
                Invoke("StartFading", fadeInterval);
            }
        }
    }
    

    //Caluate the Image canvus alpha to make the effect of the Fading.
    void UpdateFading(UIButton canvus, FadeMode fadeDir)
    {
        // alpha is timeLeft divided by fadeDuration, clamped to 0 to 1; with fadeDuration 1 and
        // timeLeft 0.25 the fading-out canvas gets 0.25 and the fading-in canvas gets 0.75.
        if (fadeDir == FadeMode.FadeOut)
        {
            alpha = timeLeft / fadeDuration;
            alpha = Mathf.Clamp01(alpha);
            canvus.SetColor(new Color(1, 1, 1, alpha));
        }
        else
        {
            alpha = timeLeft / fadeDuration;
            alpha = Mathf.Clamp01(alpha);
            canvus.SetColor(new Color(1, 1, 1, 1.0f - alpha));
        }
    }
    /// <summary>
    /// Called by name through Invoke; resetting timeLeft before Update reads it gives each fade its
    /// full duration.
    /// </summary>
    void StartFading()
    {
        doFading = true;
        timeLeft = fadeDuration; //fading time for one texture change.
    }

    private void OnPopUpCallBack(PopUpResponse pType)
    {
        print(pType.ToString());
        if (pType == PopUpResponse.Yes)
        {
            Application.OpenURL(CONST.RRPanelURL);
        }
    }

    #endregion

    #region AMAZON_RESTORE

    /// <summary>
    /// Repeats the version-based swap from Start after a purchase and also unhides the chosen
    /// button; DontRequireReceiver keeps SendMessage from logging an error when no Hide receiver
    /// exists.
    /// </summary>
    private void restorationDoneEvent()
    {
        
        GameObject g = null;
        GameObject uiButton = GameUtil.FindChildByName(this.screenLayout, "UI_BUTTONS");
        if (CONST.IS_FULL_VERSION)
        {
            g = GameUtil.FindChildByName(uiButton, "UI_BUTTON_UPGRADE");
            g.SendMessage("Hide", true, SendMessageOptions.DontRequireReceiver);

            g = GameUtil.FindChildByName(uiButton, "UI_BUTTON_PRACTICE");
            g.SendMessage("Hide", false, SendMessageOptions.DontRequireReceiver);

            this.btnList[1] = g.GetComponent<UIButton>();
            this.btnList[1].scriptWithMethodToInvoke = this;
            this.btnList[1].methodToInvoke = "OnPractice";
        }
        else
        {
            g = GameUtil.FindChildByName(uiButton, "UI_BUTTON_PRACTICE");
            g.SendMessage("Hide", true, SendMessageOptions.DontRequireReceiver);//inactive buttons bug fix.

            g = GameUtil.FindChildByName(uiButton, "UI_BUTTON_UPGRADE");
            g.SendMessage("Hide", false, SendMessageOptions.DontRequireReceiver);

            this.btnList[1] = g.GetComponent<UIButton>();
            this.btnList[1].scriptWithMethodToInvoke = this;
            this.btnList[1].methodToInvoke = "OnUpgrade";
        }
    }

    /// <summary>
    /// Each subscription here has a matching removal in OnDisable, so a disabled or destroyed menu
    /// stops getting events; activity and touch listeners are bound only when an RRInput instance
    /// exists.
    /// </summary>
    void OnEnable()
    {
        Prime31.EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
        UnlockManager.bundleUnlockedEvent += BundlePurchased;
        if (RRInput.Instance)
        {
            RRInput.Instance.BindListenToActivity(OnActivity);
            RRInput.Instance.BindListenToTouch(OnTouch);
        }
        OnEnableImpl();
    }

    void OnDisable()
    {
        Prime31.EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
        UnlockManager.bundleUnlockedEvent -= BundlePurchased;
        if (RRInput.Instance)
        {
            RRInput.Instance.UnbindListenToActivity(OnActivity);
            RRInput.Instance.UnbindListenToTouch(OnTouch);
        }
        OnDisableImpl();
    }

    void OnEnableImpl()
    {
        RRInput.Instance.BindNavigateEvent(OnChangeNavigation);
        RRInput.Instance.BindOkEvent(OnItemSelect);
        RRInput.Instance.BindUpdateEvent(OnControllerUpdate);
        RRInput.Instance.BindDeviceBackEvent(OnDeviceBack);
        RRInput.Instance.BindCancelEvent(OnControllerBack);
        PopUpManager.onPopupDone += OnPopupDone;
        PopUpManager.onPopupOpen += OnPopupOpen;		
        RRPlugin.RRGameNetwork.OnLoggedInEvent += playerAuthenticated;
    }

    void OnDisableImpl()
    {
        RRInput.Instance.UnbindNavigateEvent(OnChangeNavigation);
        RRInput.Instance.UnbindOkEvent(OnItemSelect);
        RRInput.Instance.UnbindUpdateEvent(OnControllerUpdate);
        RRInput.Instance.UnbindDeviceBackEvent(OnDeviceBack);
        RRInput.Instance.UnbindCancelEvent(OnControllerBack);
        PopUpManager.onPopupDone -= OnPopupDone;
        PopUpManager.onPopupOpen -= OnPopupOpen;
        RRPlugin.RRGameNetwork.OnLoggedInEvent -= playerAuthenticated;
    }

    protected override void OnControllerBack(ref eInputEvent evt)
    {
        // Controller cancel and device back both open the exit confirmation, but only when the
        // event is not already marked dirty.
        if (!(evt.isDirty))
        {
            QuitApp();
        }
    }

    void OnDeviceBack(ref eInputEvent evt)
    {
        if (!(evt.isDirty))
        {
            QuitApp();
        }
    }

    void playerAuthenticated()
    {
        // Opens the leaderboard only if login succeeded and the player had asked for it; clearing
        // the flag first stops a later login event from opening it again.
        if (RRPlugin.RRPlugins.GetInstance().GameNetwork.IsAuthenticated() && showNativeDialogAfterLogin)
        {
            showNativeDialogAfterLogin = false;
            RRPlugin.RRPlugins.GetInstance().GameNetwork.ShowLeaderboard(CONST.leaderboardIDCareerTotal);
        }    
    }

    void BundlePurchased(string bundleId)
    {
        // Only the full-game upgrade product starts the button swap; other bundle ids are ignored.
        if (bundleId == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.FullGameVersionUpgrade).ProductKey)
        {
            restorationDoneEvent();
        }
    }

    void licenseCheckedSuccessfully(string result)
    {
        Debug.Log("restoreTransactions");
    }

    void alertButtonClickedEvent(string positiveButton)
    {
        Debug.Log("alertButtonClickedEvent: " + positiveButton);
        // The button text is lower-cased before comparing, so "Yes" and "YES" both quit.
        if (positiveButton.ToLower() == "yes")
        {
            Application.Quit();
        }
    }

    void ShowAd()
    {
    }

    #endregion
}
