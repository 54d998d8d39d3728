namespace Core
{
    /// <summary>
    /// A sound that ISoundManager.PlaySound is asked to play (TA.Script.SoundToPlay).
    /// </summary>
    public interface ISound
    {
    }
}
