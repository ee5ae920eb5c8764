// A stand-in for the unserved Prism library, written from this project's callers.
namespace Prism.Services.Dialogs;

public interface IDialogResult
{
    ButtonResult Result { get; }

    IDialogParameters Parameters { get; }
}
