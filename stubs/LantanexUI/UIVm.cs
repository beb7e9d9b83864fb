/*
 * Stands in for the LantanexUI view-model base class, which no package registry serves: change
 * notification, SetValue helpers and one cached command per calling property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace LantanexUI
{
    public class UIVm : INotifyPropertyChanged
    {
        private readonly Dictionary<string, ICommand> _commands = new Dictionary<string, ICommand>();

        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetValue<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            return SetValue(ref field, value, null, propertyName);
        }

        /// <summary>
        /// 值变化时通知并回调 changed(新值, 旧值)
        /// </summary>
        protected bool SetValue<T>(ref T field, T value, Action<T, T> changed, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            var oldValue = field;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            changed?.Invoke(value, oldValue);
            return true;
        }

        protected ICommand EnsureCommand(Action execute, [CallerMemberName] string propertyName = null)
        {
            if (!_commands.TryGetValue(propertyName, out var command))
            {
                command = new ActionCommand(execute);
                _commands[propertyName] = command;
            }
            return command;
        }

        private class ActionCommand : ICommand
        {
            private readonly Action _execute;

            public ActionCommand(Action execute)
            {
                _execute = execute;
            }

            public event EventHandler CanExecuteChanged { add { } remove { } }

            public bool CanExecute(object parameter) => true;

            public void Execute(object parameter) => _execute();
        }
    }
}
