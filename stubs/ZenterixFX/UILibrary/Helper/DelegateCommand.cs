// Stand-in for the ZenterixFX framework's command that runs a delegate.
using System;
using System.Windows.Input;

namespace ZenterixFX.UILibrary.Helper
{
    public class DelegateCommand : ICommand
    {
        private readonly Action<object> _execute;

        public DelegateCommand(Action<object> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute?.Invoke(parameter);
    }
}
