using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the menu screens: the screen's layout, gamepad and keyboard navigation between its
/// buttons, and the shared sound and scene helpers. Navigation is ignored while a pop-up is open.
/// </summary>
public class UIController : MonoBehaviour
{
    protected GameObject screenLayout;
    protected float LOCAL_SCALE_FIX = 0f;

    private readonly List<NavItem> navItems = new List<NavItem>();
    private NavItem focused;
    private bool highlightShown;
    private bool popupOpen;

    private class NavItem
    {
        public GameObject item;
        public GameObject[][] neighbours;
        public string method;
        public NavigationAction onFocus;
        public NavigationAction onSelect;
    }

    /// <summary>The item the highlight is on, or null when no highlight is shown.</summary>
    public GameObject HighlightedItem
    {
        get { return highlightShown && focused != null ? focused.item : null; }
    }

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// Registers a navigation item with its up, down, left and right neighbours; each list is
    /// tried in order for the first neighbour that exists and is shown. A null item is skipped.
    /// </summary>
    protected void AddNavButton(GameObject item, GameObject[] up, GameObject[] down, GameObject[] left, GameObject[] right,
        string method, NavigationAction onFocus, NavigationAction onSelect)
    {
        if (item == null)
            return;
        navItems.Add(new NavItem { item = item, neighbours = new[] { up, down, left, right }, method = method, onFocus = onFocus, onSelect = onSelect });
    }

    /// <summary>Focuses the first registered item that is shown.</summary>
    protected void FindNextNav()
    {
        foreach (NavItem nav in navItems)
        {
            if (IsShown(nav.item))
            {
                Focus(nav);
                return;
            }
        }
    }

    private void Focus(NavItem nav)
    {
        focused = nav;
        highlightShown = nav.onFocus == NavigationAction.HighLightItem;
    }

    private bool IsShown(GameObject item)
    {
        if (item == null || !item.activeInHierarchy)
            return false;
        UIButton button = item.GetComponent<UIButton>();
        return button == null || !button.IsHidden();
    }

    private NavItem Find(GameObject item)
    {
        return navItems.Find(n => n.item == item && IsShown(item));
    }

    protected void OnChangeNavigation(ref eInputEvent evt, RRInput.eNavDir dir)
    {
        if (popupOpen || evt.isDirty)
            return;
        evt.isDirty = true;
        if (focused == null || !IsShown(focused.item))
        {
            FindNextNav();
            return;
        }
        if (!highlightShown)
        {
            highlightShown = true;
            return;
        }
        GameObject[] candidates = focused.neighbours[(int)dir];
        if (candidates == null)
            return;
        foreach (GameObject candidate in candidates)
        {
            NavItem next = Find(candidate);
            if (next != null)
            {
                Focus(next);
                return;
            }
        }
    }

    protected void OnItemSelect(ref eInputEvent evt)
    {
        if (popupOpen || evt.isDirty || focused == null || !highlightShown || !IsShown(focused.item))
            return;
        evt.isDirty = true;
        highlightShown = focused.onSelect == NavigationAction.HighLightItem;
        SendMessage(focused.method);
    }

    /// <summary>Controller activity brings the highlight back after a touch hid it.</summary>
    protected void OnActivity(ref eInputEvent evt)
    {
        if (popupOpen || highlightShown)
            return;
        if (focused != null && IsShown(focused.item))
            highlightShown = true;
        else
            FindNextNav();
    }

    protected void OnTouch(ref eInputEvent evt)
    {
        highlightShown = false;
    }

    protected virtual void OnControllerBack(ref eInputEvent evt)
    {
    }

    protected virtual void OnControllerUpdate(ref eInputEvent evt)
    {
    }

    protected void OnPopupOpen()
    {
        popupOpen = true;
    }

    protected void OnPopupDone()
    {
        popupOpen = false;
    }

    protected void PlaySoundById(UISound soundId)
    {
        UISoundController.GetInstance().PlaySoundById(soundId);
    }

    /// <summary>Saves the scene as the current one, lets a frame pass, then loads it.</summary>
    protected IEnumerator LoadLevelByName(string levelName)
    {
        PlayerPrefs.SetString(CONST.KEY_CURRENT_SCENE, levelName);
        yield return null;
        Application.LoadLevel(levelName);
    }
}
