/*
 * Keeps the game's unlock state for cars and tracks in PlayerPrefs and ties that state to in-app
 * purchase results. Each unlock is stored per difficulty level under the enum name plus the level
 * digit, and visibility is stored under the enum name plus "_hide". On start the component
 * initializes the purchase plugin, writes default settings and locks on first run, and then keeps
 * asking for the product list until it arrives or the retry limit is reached. Plugin purchase
 * events flow into UnlockBundle, which writes the bundle's unlocks, raises bundleUnlockedEvent and
 * may show a popup.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using RRPlugin;
using RRMediation;


public class UnlockManager : MonoBehaviour {
    /// <summary>
    /// Single surviving instance, set by the first Awake and returned by GetInstance; it stays null
    /// until some UnlockManager has woken.
    /// </summary>
    private static UnlockManager instance = null;
	/// <summary>
	/// Minimum number of unscaled seconds between two product list requests sent from Update.
	/// </summary>
	private const float PRODUCT_LIST_REQUEST_DELTA = 5f;
	/// <summary>
	/// Upper bound on the product list requests Update sends; once the counter reaches it, Update
	/// sends no more even if no list ever arrives.
	/// </summary>
	private const int PRODUCT_LIST_REQUEST_MAX_COUNT = 10;
	/// <summary>
	/// Set when the plugin is initialized, so the first retry waits a full interval after
	/// Initialize rather than firing on the first frame.
	/// </summary>
	private float m_lastProductListRequestTime = 0F;
	private int m_productListRequestCount = 0;
    private bool hasInitialized = false;

	public bool IsPurchaseDone = false;

	private string[] localNotification48HoursText = {"You haven't played in a few days. It's time to burn some rubber!", "The weather is great out there. It's the perfect day to drift!"};

	private string[] localNotification7DaysText = {"Get in your car and get ready for some tight turns and tire marks!","Don't wait until you lose your driving skills... Stick the pedal to the metal and don't forget to use that handbrake!"};

    /// <summary>
    /// Only the first instance is marked to survive scene loads, so unlock state and purchase
    /// handling stay on one object across scenes; later copies destroy their own GameObject.
    /// </summary>
    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
        // The purchase outcome handlers are attached here, so purchase results reach UnlockBundle
        // and the input and activity-view reset code.
        RRIAP.OnProductPurchasedEvent += purchaseSuccessful;
        RRIAP.OnProductPurchasedFailEvent += purchaseFailed;
        RRIAP.OnProductPurchasedCancelEvent += purchaseCancelled;
    }

    public static UnlockManager GetInstance()
    {
        return instance;
    }
	// Use this for initialization
	void Start () {
		// The music library option is forced off on every launch, not just on first install.
		PlayerPrefs.SetInt(CONST.KEY_MUSIC_LIBRARY_USE,0);
		StartCoroutine(InitializePlugin());

		// A missing or zero install flag counts as a first run: SyncForFreshCareer writes defaults
		// and sets the flag to 1, so later launches skip this branch.
		int val = PlayerPrefs.GetInt(CONST.KEY_APP_INSTALL,0);
		if(val == 0)
		{
			SyncForFreshCareer();
		}
		
		if(CONST.CHEAT_VALUE == 1)
		{
			UnlockAll();
		}

		if(CONST.IS_FULL_VERSION)
		{
			UnHideAll();
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// Retries run only while IAP reports initialized and still has no product list. Example:
		// Initialize at t=2 means requests go out on the first frames after t=7, t=12 and so on,
		// for at most 10 requests.
		if(m_productListRequestCount < PRODUCT_LIST_REQUEST_MAX_COUNT && RRPlugin.RRPlugins.GetInstance().IAP.HasInitialized()  && !RRPlugin.RRPlugins.GetInstance().IAP.HasProductList && (Time.unscaledTime > (m_lastProductListRequestTime + PRODUCT_LIST_REQUEST_DELTA)))
		{
			Debug.LogWarning("Still no product list available! SendProductListRequest");
			// The counter and timestamp are updated before the request is sent, so the next
			// attempt is spaced from this one whatever the request does.
			m_productListRequestCount++;
			m_lastProductListRequestTime = Time.unscaledTime;
			RRPlugin.RRPlugins.GetInstance().IAP.SendProductListRequest();
		}
	}

	/// <summary>
	/// Runs when the app goes to the background (pauseStatus true); resuming does nothing here.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{		
		if (pauseStatus)
		{
			ScheduleLocalNotification();
		}
	}
	
	private void ScheduleLocalNotification()
	{
	}

	/// <summary>
	/// Started as a coroutine from Start and waits one frame before touching the plugin. The
	/// hasInitialized guard makes repeated runs no-ops.
	/// </summary>
	public IEnumerator InitializePlugin()
    {
        yield return 0;
        // Initalize plugin
        if (!hasInitialized)
        {
			// Starts the retry clock that Update compares against PRODUCT_LIST_REQUEST_DELTA.
			m_lastProductListRequestTime = Time.unscaledTime;
			RRPlugin.RRPlugins.GetInstance().IAP.Initialize();
            // Crash reporting is enabled only when the plugin database holds a non-empty ID, and
            // it passes the game version and device identifier along.
            if (!string.IsNullOrEmpty(RRPlugin.PluginDatabase.Instance.UnityCrashPUID))
            {
                RRPlugin.RRPlugins.GetInstance().EnableUnityCrashReporting(RRPlugin.PluginDatabase.Instance.UnityCrashPUID, RR_BuildInfo.RRBuildInfo.GetInfo().GameVersion, RRPlugin.RRSystemInfo.deviceUniqueIdentifier);
            }
            if (CONST.IS_FULL_VERSION)
            {
                RRMediationController.IsFullVersion = true;
            }

            hasInitialized = true;
            ScheduleLocalNotification();
        }            
    }
	#region Unlock Logic

	/// <summary>
	/// Marks every car and track as unlocked for difficulty levels 0, 1 and 2, which the comments
	/// below call Pro, Crazy and Endurance.
	/// </summary>
	private void UnlockAll()
	{
		//Pro
		UnlockItem(UnlockKey.Unlock_Car2, 0); 
		UnlockItem(UnlockKey.Unlock_Car3, 0);
		UnlockItem(UnlockKey.Unlock_Car4, 0);
		UnlockItem(UnlockKey.Unlock_Car5, 0);
		UnlockItem(UnlockKey.Unlock_Car6, 0);
		UnlockItem(UnlockKey.Unlock_Car7, 0); 
		UnlockItem(UnlockKey.Unlock_Car8, 0); 
		UnlockItem(UnlockKey.Unlock_Car9, 0);
		UnlockItem(UnlockKey.Unlock_Car10, 0);
		UnlockItem(UnlockKey.Unlock_Car11, 0);
		UnlockItem(UnlockKey.Unlock_Track2, 0);
		UnlockItem(UnlockKey.Unlock_Track3, 0); 
		UnlockItem(UnlockKey.Unlock_Track4, 0);
		UnlockItem(UnlockKey.Unlock_Track5, 0);
		UnlockItem(UnlockKey.Unlock_Track6, 0);
		UnlockItem(UnlockKey.Unlock_Track7, 0);
		UnlockItem(UnlockKey.Unlock_Track8, 0);
		UnlockItem(UnlockKey.Unlock_Car1, 0);
		UnlockItem(UnlockKey.Unlock_Track1, 0);

		//Crazy
		UnlockItem(UnlockKey.Unlock_Car2, 1); 
		UnlockItem(UnlockKey.Unlock_Car3, 1);
		UnlockItem(UnlockKey.Unlock_Car4, 1);
		UnlockItem(UnlockKey.Unlock_Car5, 1);
		UnlockItem(UnlockKey.Unlock_Car6, 1);
		UnlockItem(UnlockKey.Unlock_Car7, 1); 
		UnlockItem(UnlockKey.Unlock_Car8, 1); 
		UnlockItem(UnlockKey.Unlock_Car9, 1);
		UnlockItem(UnlockKey.Unlock_Car10, 1);
		UnlockItem(UnlockKey.Unlock_Car11, 1);
		UnlockItem(UnlockKey.Unlock_Track2, 1);
		UnlockItem(UnlockKey.Unlock_Track3, 1); 
		UnlockItem(UnlockKey.Unlock_Track4, 1);
		UnlockItem(UnlockKey.Unlock_Track5, 1);
		UnlockItem(UnlockKey.Unlock_Track6, 1);
		UnlockItem(UnlockKey.Unlock_Track7, 1);
		UnlockItem(UnlockKey.Unlock_Track8, 1);
		UnlockItem(UnlockKey.Unlock_Car1, 1);
		UnlockItem(UnlockKey.Unlock_Track1, 1);

		//Endurance
		UnlockItem(UnlockKey.Unlock_Car2, 2); 
		UnlockItem(UnlockKey.Unlock_Car3, 2);
		UnlockItem(UnlockKey.Unlock_Car4, 2);
		UnlockItem(UnlockKey.Unlock_Car5, 2);
		UnlockItem(UnlockKey.Unlock_Car6, 2);
		UnlockItem(UnlockKey.Unlock_Car7, 2); 
		UnlockItem(UnlockKey.Unlock_Car8, 2); 
		UnlockItem(UnlockKey.Unlock_Car9, 2);
		UnlockItem(UnlockKey.Unlock_Car10, 2);
		UnlockItem(UnlockKey.Unlock_Car11, 2);
		UnlockItem(UnlockKey.Unlock_Track2, 2);
		UnlockItem(UnlockKey.Unlock_Track3, 2); 
		UnlockItem(UnlockKey.Unlock_Track4, 2);
		UnlockItem(UnlockKey.Unlock_Track5, 2);
		UnlockItem(UnlockKey.Unlock_Track6, 2);
		UnlockItem(UnlockKey.Unlock_Track7, 2);
		UnlockItem(UnlockKey.Unlock_Track8, 2);
		UnlockItem(UnlockKey.Unlock_Car1, 2);
		UnlockItem(UnlockKey.Unlock_Track1, 2);

		// These TRACKn+"_1" keys are set directly in PlayerPrefs rather than through UnlockItem.
		PlayerPrefs.SetInt(CONST.TRACK1+"_1",1);
		PlayerPrefs.SetInt(CONST.TRACK2+"_1",1);
		PlayerPrefs.SetInt(CONST.TRACK3+"_1",1);
		PlayerPrefs.SetInt(CONST.TRACK4+"_1",1);
		PlayerPrefs.SetInt(CONST.TRACK5+"_1",1);
		PlayerPrefs.SetInt(CONST.TRACK6+"_1",1);
		PlayerPrefs.SetInt(CONST.TRACK7+"_1",1);
		PlayerPrefs.SetInt(CONST.TRACK8+"_1",1);		
	
		PlayerPrefs.SetInt(CONST.KEY_APP_INSTALL, 0);
	}

	/// <summary>
	/// Resets a profile to first-run state. It writes default settings, zeroes the per-track,
	/// per-difficulty keys, and locks everything except Car1 and Track1 on all three levels. It
	/// then applies cheat and visibility rules and resets achievements if the player is signed in.
	/// </summary>
	private void SyncForFreshCareer ()
	{
		// New Settings values start
		PlayerPrefs.SetInt(CONST.KEY_APP_INSTALL,1);
		PlayerPrefs.SetInt(CONST.KEY_CAMERA_LEVEL,1);
		PlayerPrefs.SetInt(CONST.KEY_DIFFICULTY_LEVEL,1);		
		PlayerPrefs.SetInt(CONST.KEY_MUSIC_LIBRARY_USE,0);
		PlayerPrefs.SetInt(CONST.KEY_LEADER_BOARD_TYPE,0);
		PlayerPrefs.SetInt(CONST.KEY_GAS_SOURCE,1);
		PlayerPrefs.SetInt(CONST.KEY_CROWD_SOUND_STATE,1); 
		PlayerPrefs.SetInt(CONST.KEY_CAMERA_STABILIZER_STATE,1);
		PlayerPrefs.SetFloat(CONST.KEY_SFX_VOLUME_LEVEL, 5);
		PlayerPrefs.SetFloat(CONST.KEY_MUSIC_VOLUME_LEVEL, 5);
		PlayerPrefs.SetFloat(CONST.KEY_STEERING_SENSITIVITY,5);
		PlayerPrefs.SetString(CONST.KEY_TRACK_NAME,CONST.DEFAULT_TRACK);
		PlayerPrefs.SetInt(CONST.KEY_SHOW_TUTORIAL,1); 
		PlayerPrefs.SetFloat(CONST.KEY_CAREER_TOTAL, 0);

		
		PlayerPrefs.SetInt(CONST.KEY_LAST_SELECTED_CAR,0);
		PlayerPrefs.SetInt(CONST.KEY_LAST_SELECTED_COLOR+"0",0);
		PlayerPrefs.SetInt(CONST.KEY_LAST_SELECTED_COLOR+"1",0);
		PlayerPrefs.SetInt(CONST.KEY_LAST_SELECTED_COLOR+"2",0);
		PlayerPrefs.SetInt(CONST.KEY_LAST_SELECTED_COLOR+"3",0);
		PlayerPrefs.SetInt(CONST.KEY_LAST_SELECTED_COLOR+"4",0);
		PlayerPrefs.SetInt(CONST.KEY_LAST_SELECTED_COLOR+"5",0);
				
		// Key pattern is track constant, then difficulty digit 0 to 2, then "_1"; for example,
		// TRACK3 at level 2 gives TRACK3+"2_1".
		PlayerPrefs.SetInt(CONST.TRACK1+"0"+"_1",0);
		PlayerPrefs.SetInt(CONST.TRACK2+"0"+"_1",0);
		PlayerPrefs.SetInt(CONST.TRACK3+"0"+"_1",0);
		PlayerPrefs.SetInt(CONST.TRACK4+"0"+"_1",0);
		PlayerPrefs.SetInt(CONST.TRACK5+"0"+"_1",0);
		PlayerPrefs.SetInt(CONST.TRACK6+"0"+"_1",0);
		PlayerPrefs.SetInt(CONST.TRACK7+"0"+"_1",0);
		PlayerPrefs.SetInt(CONST.TRACK8+"0"+"_1",0);
		PlayerPrefs.SetInt(CONST.TRACK1+"1"+"_1",0);
		PlayerPrefs.SetInt(CONST.TRACK2+"1"+"_1",0);
		PlayerPrefs.SetInt(CONST.TRACK3+"1"+"_1",0);
		PlayerPrefs.SetInt(CONST.TRACK4+"1"+"_1",0);
		PlayerPrefs.SetInt(CONST.TRACK5+"1"+"_1",0);
		PlayerPrefs.SetInt(CONST.TRACK6+"1"+"_1",0);
		PlayerPrefs.SetInt(CONST.TRACK7+"1"+"_1",0);
		PlayerPrefs.SetInt(CONST.TRACK8+"1"+"_1",0);
		PlayerPrefs.SetInt(CONST.TRACK1+"2"+"_1",0);
		PlayerPrefs.SetInt(CONST.TRACK2+"2"+"_1",0);
		PlayerPrefs.SetInt(CONST.TRACK3+"2"+"_1",0);
		PlayerPrefs.SetInt(CONST.TRACK4+"2"+"_1",0);
		PlayerPrefs.SetInt(CONST.TRACK5+"2"+"_1",0);
		PlayerPrefs.SetInt(CONST.TRACK6+"2"+"_1",0);
		PlayerPrefs.SetInt(CONST.TRACK7+"2"+"_1",0);
		PlayerPrefs.SetInt(CONST.TRACK8+"2"+"_1",0);
		
		PlayerPrefs.SetInt(CONST.KEY_UNLOCKED_TRACK,0);
		
		PlayerPrefs.SetInt(CONST.KEY_LAST_SELECTED_TRACK,0);
		// End
		
		//Pro
		LockItem(UnlockKey.Unlock_Car2, 0); 
		LockItem(UnlockKey.Unlock_Car3, 0);
		LockItem(UnlockKey.Unlock_Car4, 0);
		LockItem(UnlockKey.Unlock_Car5, 0);
		LockItem(UnlockKey.Unlock_Car6, 0);
		LockItem(UnlockKey.Unlock_Car7, 0); 
		LockItem(UnlockKey.Unlock_Car8, 0); 
		LockItem(UnlockKey.Unlock_Car9, 0);
		LockItem(UnlockKey.Unlock_Car10, 0);
		LockItem(UnlockKey.Unlock_Car11, 0);
		LockItem(UnlockKey.Unlock_Track2, 0);
		LockItem(UnlockKey.Unlock_Track3, 0); 
		LockItem(UnlockKey.Unlock_Track4, 0);
		LockItem(UnlockKey.Unlock_Track5, 0);
		LockItem(UnlockKey.Unlock_Track6, 0);
		LockItem(UnlockKey.Unlock_Track7, 0);
		LockItem(UnlockKey.Unlock_Track8, 0);
		// Car1 and Track1 are the starting content, so they are unlocked rather than locked on
		// each difficulty level.
		UnlockItem(UnlockKey.Unlock_Car1, 0);
		UnlockItem(UnlockKey.Unlock_Track1, 0);
		//Crazy
		LockItem(UnlockKey.Unlock_Car2, 1); 
		LockItem(UnlockKey.Unlock_Car3, 1);
		LockItem(UnlockKey.Unlock_Car4, 1);
		LockItem(UnlockKey.Unlock_Car5, 1);
		LockItem(UnlockKey.Unlock_Car6, 1);
		LockItem(UnlockKey.Unlock_Car7, 1); 
		LockItem(UnlockKey.Unlock_Car8, 1); 
		LockItem(UnlockKey.Unlock_Car9, 1);
		LockItem(UnlockKey.Unlock_Car10, 1);
		LockItem(UnlockKey.Unlock_Car11, 1);
		LockItem(UnlockKey.Unlock_Track2, 1);
		LockItem(UnlockKey.Unlock_Track3, 1); 
		LockItem(UnlockKey.Unlock_Track4, 1);
		LockItem(UnlockKey.Unlock_Track5, 1);
		LockItem(UnlockKey.Unlock_Track6, 1);
		LockItem(UnlockKey.Unlock_Track7, 1);
		LockItem(UnlockKey.Unlock_Track8, 1);
		UnlockItem(UnlockKey.Unlock_Car1, 1);
		UnlockItem(UnlockKey.Unlock_Track1, 1);
		//Endurance
		LockItem(UnlockKey.Unlock_Car2, 2); 
		LockItem(UnlockKey.Unlock_Car3, 2);
		LockItem(UnlockKey.Unlock_Car4, 2);
		LockItem(UnlockKey.Unlock_Car5, 2);
		LockItem(UnlockKey.Unlock_Car6, 2);
		LockItem(UnlockKey.Unlock_Car7, 2); 
		LockItem(UnlockKey.Unlock_Car8, 2); 
		LockItem(UnlockKey.Unlock_Car9, 2);
		LockItem(UnlockKey.Unlock_Car10, 2);
		LockItem(UnlockKey.Unlock_Car11, 2);
		LockItem(UnlockKey.Unlock_Track2, 2);
		LockItem(UnlockKey.Unlock_Track3, 2); 
		LockItem(UnlockKey.Unlock_Track4, 2);
		LockItem(UnlockKey.Unlock_Track5, 2);
		LockItem(UnlockKey.Unlock_Track6, 2);
		LockItem(UnlockKey.Unlock_Track7, 2);
		LockItem(UnlockKey.Unlock_Track8, 2);
		UnlockItem(UnlockKey.Unlock_Car1, 2);
		UnlockItem(UnlockKey.Unlock_Track1, 2);

		if(CONST.CHEAT_VALUE == 1)
		{
			UnlockAll();
		}

		// The full version shows all items; otherwise UnHideLite hides a fixed subset.
		if(CONST.IS_FULL_VERSION)
		{
			UnHideAll();
		}
		else
		{
			UnHideLite();
		}

		// Achievement reset needs an authenticated game network session and is skipped silently
		// otherwise.
		if (RRPlugin.RRPlugins.GetInstance().GameNetwork.IsAuthenticated())
			RRPlugin.RRPlugins.GetInstance().GameNetwork.ResetAchievements();
	}

	/// <summary>
	/// Stores 1 under the enum name followed by the difficulty digit; for example, Unlock_Car8 at
	/// level 2 writes "Unlock_Car82". IsLocked reads the same key.
	/// </summary>
	public void UnlockItem(UnlockKey itemKey, int diffLevel)
	{
		if(PlayerPrefs.GetInt("wifi", 0) == 1)
		{
			PlayerPrefs.SetInt(CONST.KEY_UNLOCKED_TRACK, 0);
			return;
		}
		PlayerPrefs.SetInt(itemKey.ToString()+diffLevel.ToString(),1);
	}

	public void UnHideItem(UnlockKey itemKey)
	{
		// Visibility uses inverted values: 1 under "_hide" means visible, and IsHidden treats 0 or
		// a missing key as hidden.
		PlayerPrefs.SetInt(itemKey.ToString()+"_hide",1);
	}
	public void HideItem(UnlockKey itemKey)
	{
		PlayerPrefs.SetInt(itemKey.ToString()+"_hide",0);
	}
	
	/// <summary>
	/// Each recognized bundle unlocks its cars and tracks on all three difficulty levels and sets
	/// its bundle flag. The event and popup below run even when the identifier matches neither
	/// bundle.
	/// </summary>
	public void UnlockBundle(string productIdentifier, int qty, bool showPopup)
	{
		// Identifiers are compared by exact string equality with the product keys that
		// PluginDatabase holds for BundleI and BundleII.
		if(productIdentifier == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.BundleI).ProductKey)
		{			
			UnlockItem(UnlockKey.Unlock_Car8,0);
			UnlockItem(UnlockKey.Unlock_Car8,1);
			UnlockItem(UnlockKey.Unlock_Car8,2);

			UnlockItem(UnlockKey.Unlock_Car9,0);
			UnlockItem(UnlockKey.Unlock_Car9,1);
			UnlockItem(UnlockKey.Unlock_Car9,2);
			
			UnlockItem(UnlockKey.Unlock_Track6,0);
			UnlockItem(UnlockKey.Unlock_Track6,1);
			UnlockItem(UnlockKey.Unlock_Track6,2);		

			PlayerPrefs.SetInt(CONST.KEY_BUNDLE_I,1);
		}
		if(productIdentifier == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.BundleII).ProductKey)
		{
			UnlockItem(UnlockKey.Unlock_Car10,0);
			UnlockItem(UnlockKey.Unlock_Car10,1);
			UnlockItem(UnlockKey.Unlock_Car10,2);

			UnlockItem(UnlockKey.Unlock_Car11,0);
			UnlockItem(UnlockKey.Unlock_Car11,1);
			UnlockItem(UnlockKey.Unlock_Car11,2);

			UnlockItem(UnlockKey.Unlock_Track7,0);
			UnlockItem(UnlockKey.Unlock_Track7,1);
			UnlockItem(UnlockKey.Unlock_Track7,2);
			
			UnlockItem(UnlockKey.Unlock_Track8,0);
			UnlockItem(UnlockKey.Unlock_Track8,1);
			UnlockItem(UnlockKey.Unlock_Track8,2);
			PlayerPrefs.SetInt(CONST.KEY_BUNDLE_II,1);
		}

		// Static event, so listeners in any scene hear about the unlock. The null check avoids an
		// exception when nobody has subscribed.
		if (bundleUnlockedEvent != null)
		{
			bundleUnlockedEvent(productIdentifier);
		}
		if(showPopup)
			ShowBundlePopup(productIdentifier);
	}

	/// <summary>
	/// Chooses popup text by bundle. An unrecognized identifier gets the upgrade text, unless the
	/// current scene is CONST.UPGRADE, in which case no popup is shown.
	/// </summary>
	private void ShowBundlePopup(string bundleId)
	{
		bool showPopup = true;
		string popUpStr = string.Empty;
		if(bundleId == RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.BundleI).ProductKey)
		{
			popUpStr = PopUpBodyText.InAppBundleEndurance;
		}
		else if(bundleId ==  RRPlugin.PluginDatabase.Instance.GetProductDefinition(IAPKeys.ProductKeys.BundleII).ProductKey)
		{
			popUpStr = PopUpBodyText.InAppBundleUnlimited;
		}
		else
		{
			string level = Application.loadedLevelName;
			if(level != CONST.UPGRADE)
				popUpStr = PopUpBodyText.InAppUpgrade;
			else
			{
				Debug.Log("Skipping Unlock popup!");
				showPopup = false;
			}
		}
		if(showPopup)
			PopUpManager.GetInstance().ShowInfoPopUp(popUpStr, this.gameObject, "OnPopUpClose",PopUpTitleId.PopUp_Title_Tip);
	}

	void OnPopUpClose(PopUpResponse pType)
	{
		UISoundController.GetInstance().PlaySoundById(UISound.SELECT_SOUND);
	}

	public void LockItem(UnlockKey itemKey, int diffLevel)
	{
		PlayerPrefs.SetInt(itemKey.ToString()+diffLevel.ToString(),0);
	}

	/// <summary>
	/// Reads the same key UnlockItem and LockItem write; a key never written counts as locked.
	/// </summary>
	public bool IsLocked(UnlockKey itemKey, int diffLevel)
	{
		return PlayerPrefs.GetInt(itemKey.ToString()+diffLevel.ToString(),0) == 0;
	}

	public bool IsHidden(UnlockKey itemKey)
	{
		int hidden = PlayerPrefs.GetInt(itemKey.ToString()+"_hide",0);
		return hidden == 0;
	}

	public void UnHideAll ()
	{
		UnHideItem(UnlockKey.Unlock_Car1); 
		UnHideItem(UnlockKey.Unlock_Car2); 
		UnHideItem(UnlockKey.Unlock_Car3);
		UnHideItem(UnlockKey.Unlock_Car4);
		UnHideItem(UnlockKey.Unlock_Car5);
		UnHideItem(UnlockKey.Unlock_Car6);
		UnHideItem(UnlockKey.Unlock_Car7); 
		UnHideItem(UnlockKey.Unlock_Car8); 
		UnHideItem(UnlockKey.Unlock_Car9);
		UnHideItem(UnlockKey.Unlock_Car10);
		UnHideItem(UnlockKey.Unlock_Car11);
		UnHideItem(UnlockKey.Unlock_Track1);
		UnHideItem(UnlockKey.Unlock_Track2);
		UnHideItem(UnlockKey.Unlock_Track3); 
		UnHideItem(UnlockKey.Unlock_Track4);
		UnHideItem(UnlockKey.Unlock_Track5);
		UnHideItem(UnlockKey.Unlock_Track6);
		UnHideItem(UnlockKey.Unlock_Track7);
		UnHideItem(UnlockKey.Unlock_Track8);
	}
	/// <summary>
	/// In the lite version, Car4 to Car7 and Track3 to Track5 are hidden and every other car and
	/// track is shown.
	/// </summary>
	private void UnHideLite ()
	{
		UnHideItem(UnlockKey.Unlock_Car1); 
		UnHideItem(UnlockKey.Unlock_Car2); 
		UnHideItem(UnlockKey.Unlock_Car3);
		
		HideItem(UnlockKey.Unlock_Car4);
		HideItem(UnlockKey.Unlock_Car5);
		HideItem(UnlockKey.Unlock_Car6);
		HideItem(UnlockKey.Unlock_Car7);
		
		UnHideItem(UnlockKey.Unlock_Car8); 
		UnHideItem(UnlockKey.Unlock_Car9);
		UnHideItem(UnlockKey.Unlock_Car10);
		UnHideItem(UnlockKey.Unlock_Car11);

		UnHideItem(UnlockKey.Unlock_Track1);
		UnHideItem(UnlockKey.Unlock_Track2);
		
		HideItem(UnlockKey.Unlock_Track3);
		HideItem(UnlockKey.Unlock_Track4);
		HideItem(UnlockKey.Unlock_Track5);
		
		UnHideItem(UnlockKey.Unlock_Track6);
		UnHideItem(UnlockKey.Unlock_Track7);
		UnHideItem(UnlockKey.Unlock_Track8);
	}
	

	/// <summary>
	/// Matches by exact, case-sensitive comparison with each enum name and returns Unlock_None for
	/// anything else, including null or an empty string.
	/// </summary>
	public UnlockKey NameToKey(string str)
	{
		if(str == UnlockKey.Unlock_Car1.ToString())
			return UnlockKey.Unlock_Car1;
		else if(str == UnlockKey.Unlock_Car2.ToString())
			return UnlockKey.Unlock_Car2;
		else if(str == UnlockKey.Unlock_Car3.ToString())
			return UnlockKey.Unlock_Car3;
		else if(str == UnlockKey.Unlock_Car4.ToString())
			return UnlockKey.Unlock_Car4;
		else if(str == UnlockKey.Unlock_Car5.ToString())
			return UnlockKey.Unlock_Car5;
		else if(str == UnlockKey.Unlock_Car6.ToString())
			return UnlockKey.Unlock_Car6;
		else if(str == UnlockKey.Unlock_Car7.ToString())
			return UnlockKey.Unlock_Car7;
		else if(str == UnlockKey.Unlock_Car8.ToString())
			return UnlockKey.Unlock_Car8;
		else if(str == UnlockKey.Unlock_Car9.ToString())
			return UnlockKey.Unlock_Car9;
		else if(str == UnlockKey.Unlock_Car10.ToString())
			return UnlockKey.Unlock_Car10;
		else if(str == UnlockKey.Unlock_Car11.ToString())
			return UnlockKey.Unlock_Car11;
		else if(str == UnlockKey.Unlock_Track1.ToString())
			return UnlockKey.Unlock_Track1;
		else if(str == UnlockKey.Unlock_Track2.ToString())
			return UnlockKey.Unlock_Track2;
		else if(str == UnlockKey.Unlock_Track3.ToString())
			return UnlockKey.Unlock_Track3;
		else if(str == UnlockKey.Unlock_Track4.ToString())
			return UnlockKey.Unlock_Track4;
		else if(str == UnlockKey.Unlock_Track5.ToString())
			return UnlockKey.Unlock_Track5;
		else if(str == UnlockKey.Unlock_Track6.ToString())
			return UnlockKey.Unlock_Track6;
		else if(str == UnlockKey.Unlock_Track7.ToString())
			return UnlockKey.Unlock_Track7;
		else if(str == UnlockKey.Unlock_Track8.ToString())
			return UnlockKey.Unlock_Track8;
		else
			return UnlockKey.Unlock_None;
	}
	#endregion	

	/// <summary>
	/// On failure or cancel, the UI accepts input again and the activity view is closed, so the
	/// screen does not stay blocked after a purchase attempt.
	/// </summary>
	private void purchaseFailed()
	{
		UIManager.instance.UnlockInput();
		RRPlugin.RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0);
	}
	private void purchaseCancelled()
	{
		UIManager.instance.UnlockInput();
		RRPlugin.RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0);
	}
	/// <summary>
	/// Restored purchases still unlock content but skip the popup; new purchases show it. Input is
	/// unlocked only after UnlockBundle returns.
	/// </summary>
	private void purchaseSuccessful(string productIdentifier, int quantity, RRPlugin.ePurchaseSuccessReason aPurchaseSuccessReason)
	{
		UnlockBundle(productIdentifier, quantity, aPurchaseSuccessReason != ePurchaseSuccessReason.Restore);
		UIManager.instance.UnlockInput();
		RRPlugin.RRPlugins.GetInstance().ActivityView.SetActivityViewEnabled(false, 0);
	}
	
    /// <summary>
    /// Raised with the product identifier after every successful or restored purchase that goes
    /// through UnlockBundle.
    /// </summary>
    public static event Action<string> bundleUnlockedEvent;
}
