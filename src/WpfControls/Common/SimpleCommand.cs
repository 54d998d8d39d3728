/*
 * Wraps a delegate as an ICommand whose CanExecute is always true. The parameterless constructor
 * wraps its action in one that ignores the command parameter.
 */
using System;
using System.Windows.Input;

namespace WpfControls.Common
{
    /// <summary>
    /// A command that can always run and runs the given action.
    /// </summary>
    public class SimpleCommand : ICommand
    {
        private readonly Action<object> execute;

        public SimpleCommand(Action<object> execute)
        {
            this.execute = execute;
        }

        public SimpleCommand(Action execute) : this(_ => execute())
        {
        }

        public event EventHandler CanExecuteChanged
        {
            // No handlers are stored, so CanExecuteChanged never fires and bound controls stay
            // enabled.
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
