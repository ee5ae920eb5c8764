// A stand-in for the unserved Prism library, written from this project's callers.
using System.Windows;
using Unity;

namespace Prism.Services.Dialogs;

/// <summary>
/// Shows the view registered under a dialog name in a modal window and hands the callback the
/// result its view model closed it with (ButtonResult.None when closed otherwise).
/// </summary>
public class DialogService : IDialogService
{
    private readonly IUnityContainer _container;

    public DialogService(IUnityContainer container)
    {
        _container = container;
    }

    public void ShowDialog(string name, Action<IDialogResult>? callback)
    {
        ShowDialog(name, null, callback);
    }

    public void ShowDialog(string name, IDialogParameters? parameters, Action<IDialogResult>? callback)
    {
        var view = (FrameworkElement)_container.Resolve<object>(name);
        var dialogAware = (IDialogAware)view.DataContext;
        var window = new Window
        {
            Content = view,
            Title = dialogAware.Title,
            SizeToContent = SizeToContent.WidthAndHeight,
            Owner = Application.Current.MainWindow,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
        };

        IDialogResult result = new DialogResult(ButtonResult.None);
        void RequestClose(IDialogResult? dialogResult)
        {
            result = dialogResult ?? new DialogResult(ButtonResult.None);
            window.Close();
        }
        dialogAware.RequestClose += RequestClose;
        window.Closing += (_, e) =>
        {
            if (!dialogAware.CanCloseDialog())
            {
                e.Cancel = true;
                result = new DialogResult(ButtonResult.None);
            }
        };
        window.Closed += (_, _) =>
        {
            dialogAware.RequestClose -= RequestClose;
            dialogAware.OnDialogClosed();
            callback?.Invoke(result);
        };

        dialogAware.OnDialogOpened(parameters ?? new DialogParameters());
        window.ShowDialog();
    }
}
