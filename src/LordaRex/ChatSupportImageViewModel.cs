/*
 * Backs the full-size image view. The manager sets ImageSource and Visibility when a picture is
 * opened. The return command only logs and raises ReturnRequested, and the manager then clears the
 * image and switches back to the list.
 */
using LordaRex.Infrastructure;
using System;
using System.Windows.Input;
using WpfControls.Common;

namespace LordaRex
{
    public class ChatSupportImageViewModel :
        BindableBase
    {
        private readonly ILog log;
        private string imageSource;
        private System.Windows.Visibility visibility;

        public event EventHandler ReturnRequested;

        public ChatSupportImageViewModel(ILog log)
        {
            this.log = log;
            ReturnCommand = new SimpleCommand(ExecuteReturnCommand);
        }

        public string ImageSource
        {
            get 
            {
                return imageSource;
            }
            set
            {
                Set(ref imageSource, value);
            }
        }

        public ICommand ReturnCommand { get; }

        public System.Windows.Visibility Visibility
        {
            get
            {
                return visibility;
            }
            set
            {
                Set(ref visibility, value);
            }
        }

        /// <summary>
        /// With no subscriber, the command only writes the log line.
        /// </summary>
        private void ExecuteReturnCommand(object obj)
        {
            log.Info("image view model executing return command");
            ReturnRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
