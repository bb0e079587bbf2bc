/*
 * Binds a parameterless Action as a WPF command, and the command parameter is ignored.
 */
using System;
using System.Windows.Input;

namespace Dravoto.CustomControls.Commands
{
    /// <summary>
    /// An ICommand that runs an Action; it is always executable.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action _execute;

        public DelegateCommand(Action execute)
        {
            _execute = execute;
        }

        /// <summary>
        /// CanExecute never changes, so handlers are dropped and this event is never raised.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }
}
