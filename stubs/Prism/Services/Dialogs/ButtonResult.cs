// A stand-in for the unserved Prism library, written from this project's callers.
namespace Prism.Services.Dialogs;

public enum ButtonResult
{
    Cancel,
    None,
    OK
}
