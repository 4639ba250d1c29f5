/// <summary>Menu sounds; each name is a clip under Resources/Audio/UI.</summary>
public enum UISound
{
    SELECT_SOUND
}
