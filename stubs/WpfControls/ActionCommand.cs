/*
 * Replaces ActionCommand of Microsoft.Xaml.Behaviors.Wpf (package not served here): an ICommand that
 * runs the given action, with or without the command parameter, and can always execute.
 */
using System.Windows.Input;

namespace Microsoft.Xaml.Behaviors.Core;

public sealed class ActionCommand : ICommand
{
    private readonly Action<object> action;

    public ActionCommand(Action action) => this.action = _ => action();

    public ActionCommand(Action<object> action) => this.action = action;

    public event EventHandler CanExecuteChanged
    {
        add { }
        remove { }
    }

    public bool CanExecute(object parameter) => true;

    public void Execute(object parameter) => action(parameter);
}
