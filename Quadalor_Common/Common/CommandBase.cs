/*
 * Implements ICommand by calling a settable delegate in Execute and an optional predicate in
 * CanExecute. CanExecuteChanged is forwarded to CommandManager.RequerySuggested, so WPF asks
 * CanExecute again whenever the command manager re-queries. The generic subclass hides
 * CommandAction with an Action<T> and converts the object parameter before calling it.
 */
using System;
using System.Windows.Input;
using Newtonsoft.Json;

namespace Quadalor_Common.Common
{
    /// <summary>
    /// 绑定命令：执行 CommandAction，可用性由 CanExecuteFunc 决定并随 CommandManager 刷新
    /// </summary>
    public class CommandBase : ICommand
    {
        [JsonIgnore]
        public Action CommandAction { get; set; }

        [JsonIgnore]
        public Func<bool> CanExecuteFunc { get; set; }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // With no CanExecuteFunc set, the command is always enabled.
            return CanExecuteFunc == null || CanExecuteFunc();
        }

        public virtual void Execute(object parameter)
        {
            CommandAction?.Invoke();
        }
    }

    public class CommandBase<T> : CommandBase
    {
        [JsonIgnore]
        public new Action<T> CommandAction { get; set; }

        public override void Execute(object parameter)
        {
            // A parameter that is not a T, including null, becomes default(T); for example, it
            // becomes 0 for int.
            Execute(parameter is T value ? value : default);
        }

        public void Execute(T parameter)
        {
            CommandAction?.Invoke(parameter);
        }
    }
}
