/*
 * Keeps at most one pop-up on screen. Show replaces any open pop-up, fills its title and body, and
 * wires its buttons back to this manager. A button press destroys the pop-up, raises onPopupDone
 * and sends the response to the stored caller.
 */
using System;
using UnityEngine;

/// <summary>
/// Shows yes/no and info pop-ups from the POPUP layout and sends the answer, a PopUpResponse, to
/// the caller's method. onPopupOpen and onPopupDone tell screens to pause their navigation.
/// </summary>
public class PopUpManager : MonoBehaviour
{
    public static event Action onPopupOpen;
    public static event Action onPopupDone;

    private static PopUpManager instance;
    private GameObject popup;
    private GameObject caller;
    private string callbackMethod;

    public static PopUpManager GetInstance()
    {
        if (instance == null)
            instance = new GameObject("PopUpManager").AddComponent<PopUpManager>();
        return instance;
    }

    public void ShowYesNoPopUp(string bodyText, GameObject target, string method, PopUpTitleId titleId)
    {
        Show(bodyText, target, method, titleId, true);
    }

    public void ShowInfoPopUp(string bodyText, GameObject target, string method, PopUpTitleId titleId)
    {
        Show(bodyText, target, method, titleId, false);
    }

    private void Show(string bodyText, GameObject target, string method, PopUpTitleId titleId, bool yesNo)
    {
        // The replaced pop-up's caller is overwritten and gets no answer.
        if (popup != null)
            Destroy(popup);
        popup = Instantiate(Resources.Load(CONST.PREFAB_BASE_PATH + "POPUP")) as GameObject;
        caller = target;
        callbackMethod = method;
        // The title is the id's name minus its first 12 characters (PopUp_Title_), upper-cased, so
        // every PopUpTitleId name must start with that prefix; an id PopUp_Title_Quit would read
        // QUIT.
        GameUtil.FindChildByName(popup, "TITLE").GetComponent<SpriteText>().Text = titleId.ToString().Substring("PopUp_Title_".Length).ToUpper();
        GameUtil.FindChildByName(popup, "BODY").GetComponent<SpriteText>().Text = bodyText;
        // Yes/no pop-ups hide OK, and info pop-ups hide YES and NO.
        Wire("POPUP_YES", "OnYes", !yesNo);
        Wire("POPUP_NO", "OnNo", !yesNo);
        Wire("POPUP_OK", "OnOk", yesNo);
        if (onPopupOpen != null)
            onPopupOpen();
    }

    private void Wire(string buttonName, string method, bool hide)
    {
        UIButton button = GameUtil.FindChildByName(popup, buttonName).GetComponent<UIButton>();
        button.scriptWithMethodToInvoke = this;
        button.methodToInvoke = method;
        button.Hide(hide);
    }

    void OnYes() { Answer(PopUpResponse.Yes); }
    void OnNo() { Answer(PopUpResponse.No); }
    void OnOk() { Answer(PopUpResponse.Ok); }

    private void Answer(PopUpResponse response)
    {
        // A second press after the pop-up has closed does nothing.
        if (popup == null)
            return;
        Destroy(popup);
        popup = null;
        // Raised before the callback, so if the caller opens another pop-up, its onPopupOpen comes
        // after this onPopupDone.
        if (onPopupDone != null)
            onPopupDone();
        if (caller != null)
            caller.SendMessage(callbackMethod, response, SendMessageOptions.DontRequireReceiver);
    }
}
