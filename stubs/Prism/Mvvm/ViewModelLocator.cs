// A stand-in for the unserved Prism library, written from this project's callers.
using System.Windows;
using Prism.Unity;

namespace Prism.Mvvm;

public static class ViewModelLocator
{
    public static readonly DependencyProperty AutoWireViewModelProperty =
        DependencyProperty.RegisterAttached("AutoWireViewModel", typeof(bool), typeof(ViewModelLocator),
            new PropertyMetadata(false, AutoWireViewModelChanged));

    public static bool GetAutoWireViewModel(DependencyObject obj) => (bool)obj.GetValue(AutoWireViewModelProperty);

    public static void SetAutoWireViewModel(DependencyObject obj, bool value) => obj.SetValue(AutoWireViewModelProperty, value);

    /// <summary>
    /// A view X in namespace N.Views gets N.ViewModels.XViewModel from its own assembly, resolved by
    /// the container, as its DataContext at once (the code-behind reads it after InitializeComponent).
    /// </summary>
    private static void AutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (!(bool)e.NewValue)
        {
            return;
        }
        Type viewType = d.GetType();
        string viewNamespace = viewType.Namespace!;
        string viewModelName = viewNamespace[..viewNamespace.LastIndexOf('.')] + ".ViewModels." + viewType.Name + "ViewModel";
        Type viewModelType = viewType.Assembly.GetType(viewModelName, true)!;
        ((FrameworkElement)d).DataContext = PrismApplication.CurrentContainer.Resolve(viewModelType);
    }
}
