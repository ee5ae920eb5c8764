// A stand-in for the unserved Prism library, written from this project's callers.
using System.Windows.Input;

namespace Prism.Commands;

public class DelegateCommand<T> : ICommand
{
    private readonly Action<T> _execute;

    public DelegateCommand(Action<T> execute)
    {
        _execute = execute;
    }

    /// <summary>
    /// The command can always run, so this never fires.
    /// </summary>
    public event EventHandler? CanExecuteChanged { add { } remove { } }

    public bool CanExecute(object? parameter) => true;

    /// <summary>
    /// Hands the command parameter on as T (null stays null).
    /// </summary>
    public void Execute(object? parameter) => _execute((T)parameter!);
}
