using System.IO;
using LordaRex.Infrastructure;
using LordaRex.Infrastructure.Websocket;
using SELRABEX.Common.Helpers;
using Unity;

namespace LordaRex
{
    public static class ChatSupportRegistration
    {
        /// <summary>
        /// The support chat's services and view models, one of each, so that ChatSupportManager and
        /// the views (filled through their [Dependency] properties) share them. The host registers
        /// itself as IOpenFileDialogHost, resolves ChatSupportManager and ChatSupportView (on the UI
        /// thread) and calls StartServices with the user.
        /// </summary>
        public static IUnityContainer RegisterChatSupport(this IUnityContainer container)
        {
            var folder = Path.Combine(ApplicationPaths.ElteRexDataFolder, "Chat");
            return container
                .RegisterSingleton<ILog, ChatLog>()
                .RegisterSingleton<IConnectionManager, ChatConnectionManager>()
                .RegisterSingleton<IMessageServiceParams, ChatMessageServiceParams>()
                .RegisterSingleton<IStompClient, StompClient>()
                .RegisterSingleton<ConnectionService>()
                .RegisterFactory<IConnectionService>(c => c.Resolve<ConnectionService>())
                .RegisterInstance<IMessageDatabase>(new MessageDatabase(Path.Combine(folder, "Messages")))
                .RegisterInstance<IImageDatabase>(new ImageDatabase(Path.Combine(folder, "Images")))
                .RegisterSingleton<IMessageService, MessageService>()
                .RegisterSingleton<IMessageCheckService, MessageCheckService>()
                .RegisterSingleton<ChatSupportMessageViewModel>()
                .RegisterSingleton<ChatSupportFeedbackViewModel>()
                .RegisterSingleton<ChatSupportImageViewModel>()
                .RegisterSingleton<ChatSupportViewModel>()
                .RegisterSingleton<ChatSupportManager>();
        }
    }
}
