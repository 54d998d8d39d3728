using LordaRex;
using LordaRex.Infrastructure;
using Unity;

namespace GUI.Services
{
    public static class ServiceConfiguration
    {
        /// <summary>
        /// The program's container: one main window, which also serves as the support chat's file
        /// dialog host, and the support chat's services and view models.
        /// </summary>
        public static IUnityContainer ConfigureServices(this IUnityContainer container)
        {
            return container
                .RegisterSingleton<MainForm>()
                .RegisterFactory<IOpenFileDialogHost>(c => c.Resolve<MainForm>())
                .RegisterChatSupport();
        }
    }
}
