namespace Core
{
    /// <summary>
    /// A sound a script asks to play (TA.Script.SoundToPlay); ISoundManager.PlaySound takes it.
    /// </summary>
    public interface ISound
    {
    }
}
