/*
 * Adapts delegates to WPF's ICommand for view-model bindings. One constructor takes a
 * parameterless action; the others take an action with a parameter and an optional enabling
 * predicate.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace Installer.MVVM
{
    class RelayCommand : ICommand
    {
        private readonly Action _action;
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;
        public RelayCommand(Action action)
        {
            this._action = action ?? throw new ArgumentNullException(nameof(action));
        }
        public RelayCommand(Action<object> execute) : this(execute, null) { }
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            this._execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this._canExecute = canExecute;
        }
        /// <summary>
        /// With no predicate, including every command built from a parameterless action, the
        /// command is always enabled.
        /// </summary>
        [DebuggerStepThrough]
        public bool CanExecute(object parameters) => _canExecute == null || _canExecute(parameters);
        public event EventHandler CanExecuteChanged
        {
            // Forwarding to RequerySuggested lets WPF re-query CanExecute on its own input events,
            // so nothing here raises the event.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }
        public void Execute(object parameters)
        {
            // Each constructor sets just one of the two delegates, so exactly one of these calls
            // does anything.
            this._execute?.Invoke(parameters);
            this._action?.Invoke();
        }


    }
}
