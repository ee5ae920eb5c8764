/*
 * Switches GraphRegion between the illuminance view and the luminous intensity view by their
 * registered names. Opening new candela data always navigates back to the illuminance view. The
 * INavigationAware members do nothing, apart from refusing reuse of this instance.
 */
using IESNA;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using static IESNA.CandelaData;

namespace Aglaia.ViewModels;
public class GraphSectionViewModel : BindableBase, INavigationAware
{
    private readonly IRegionManager _regionManager;
    private readonly LM63 _lm63;

    public DelegateCommand IlluminanceCommand { get; }
    public DelegateCommand LuminousCommand { get; }
    
    public GraphSectionViewModel(IRegionManager regionManager, LM63 lm63)
    {
        _regionManager = regionManager;

        IlluminanceCommand = new DelegateCommand(IlluminanceCommandExecute);
        LuminousCommand = new DelegateCommand(LuminousCommandExecute);

        _lm63 = lm63;
        // Each time a file is opened, the graph region is reset to the illuminance distribution.
        _lm63.CandelaData.OpenedCandelaData += OpenEventHandler;
    }

    private void OpenEventHandler()
    {
        IlluminanceCommandExecute();
    }

    void IlluminanceCommandExecute()
    {
        _regionManager.RequestNavigate("GraphRegion", "IllumiDist");
    }

    void LuminousCommandExecute()
    {
        _regionManager.RequestNavigate("GraphRegion", "LuminousIntensityDist");
    }

    public void OnNavigatedTo(NavigationContext navigationContext)
    {
    }

    public bool IsNavigationTarget(NavigationContext navigationContext)
    {
        // Returning false makes Prism create a new instance whenever this view is navigated to,
        // instead of reusing this one.
        return false;
    }

    public void OnNavigatedFrom(NavigationContext navigationContext)
    {
    }
}
