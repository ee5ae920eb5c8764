// A stand-in for the unserved Prism library, written from this project's callers.
namespace Prism.Services.Dialogs;

public interface IDialogService
{
    void ShowDialog(string name, IDialogParameters? parameters, Action<IDialogResult>? callback);

    void ShowDialog(string name, Action<IDialogResult>? callback);
}
