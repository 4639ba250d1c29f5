/// <summary>Pop-up titles; the shown title is the part after "PopUp_Title_".</summary>
public enum PopUpTitleId
{
    PopUp_Title_Exit,
    PopUp_Title_Tip
}
