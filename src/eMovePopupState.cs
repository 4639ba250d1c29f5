/// <summary>
/// Lists popup movement states: None is 0, MoveUp 1, MoveDown 2.
/// </summary>
public enum eMovePopupState
{
    None,
    MoveUp,
    MoveDown
}
