// A stand-in for the unserved Prism library, written from this project's callers.
namespace Prism.Services.Dialogs;

/// <summary>
/// The view model of a dialog view; it closes its dialog by raising RequestClose (null closes it
/// with ButtonResult.None).
/// </summary>
public interface IDialogAware
{
    string Title { get; }

    event Action<IDialogResult> RequestClose;

    bool CanCloseDialog();

    void OnDialogClosed();

    void OnDialogOpened(IDialogParameters parameters);
}
