namespace WpfControls.CustomControls.Login
{
    /// <summary>
    /// The sign-in control a wizard hosts.
    /// </summary>
    public interface ILoginControl
    {
    }

    /// <summary>
    /// A wizard page that holds the sign-in control.
    /// </summary>
    public interface ILoginPage
    {
        ILoginControl LoginControl { get; }
    }
}
