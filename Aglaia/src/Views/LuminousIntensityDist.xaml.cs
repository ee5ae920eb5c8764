/*
 * Hands the view's plot control to its view model once InitializeComponent has set up DataContext.
 */
using Aglaia.ViewModels;
using System.Windows.Controls;

namespace Aglaia.Views;
public partial class LuminousIntensityDist : UserControl
{
    readonly LuminousIntensityDistViewModel vm;

    public LuminousIntensityDist()
    {
        InitializeComponent();
        vm = (LuminousIntensityDistViewModel)DataContext;
        vm.SetWpfPlot(wpfPlot);

    }
}
