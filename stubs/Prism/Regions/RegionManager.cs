// A stand-in for the unserved Prism library, written from this project's callers.
using System.Windows;
using System.Windows.Controls;
using Prism.Unity;
using Unity;

namespace Prism.Regions;

/// <summary>
/// A region is a ContentControl named by the RegionName attached property; its content is the view
/// registered for navigation under the requested name. A view asked for before its region exists
/// is placed when the region's name is set.
/// </summary>
public class RegionManager : IRegionManager
{
    public static readonly DependencyProperty RegionNameProperty =
        DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager),
            new PropertyMetadata(null, RegionNameChanged));

    public static string GetRegionName(DependencyObject obj) => (string)obj.GetValue(RegionNameProperty);

    public static void SetRegionName(DependencyObject obj, string value) => obj.SetValue(RegionNameProperty, value);

    private static void RegionNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var regionManager = (RegionManager)PrismApplication.CurrentContainer.Resolve<IRegionManager>();
        regionManager.AddRegion((string)e.NewValue, (ContentControl)d);
    }

    private readonly IUnityContainer _container;
    private readonly Dictionary<string, ContentControl> _regions = [];
    /// <summary>
    /// The view name last asked for in each region not declared yet.
    /// </summary>
    private readonly Dictionary<string, string> _pendingViews = [];
    /// <summary>
    /// The views made so far in each region, with the names they were asked for by.
    /// </summary>
    private readonly Dictionary<string, List<(string Name, FrameworkElement View)>> _regionViews = [];

    public RegionManager(IUnityContainer container)
    {
        _container = container;
    }

    public void RegisterViewWithRegion(string regionName, string viewName)
    {
        Show(regionName, viewName);
    }

    public void RequestNavigate(string regionName, string viewName)
    {
        Show(regionName, viewName);
    }

    private void AddRegion(string regionName, ContentControl region)
    {
        _regions[regionName] = region;
        _regionViews[regionName] = [];
        if (_pendingViews.Remove(regionName, out string? viewName))
        {
            Show(regionName, viewName);
        }
    }

    private void Show(string regionName, string viewName)
    {
        if (!_regions.TryGetValue(regionName, out ContentControl? region))
        {
            _pendingViews[regionName] = viewName;
            return;
        }

        var navigationContext = new NavigationContext();
        if (region.Content is FrameworkElement { DataContext: INavigationAware current })
        {
            current.OnNavigatedFrom(navigationContext);
        }

        // An earlier view of that name is reused when its view model agrees; otherwise a new one is made.
        List<(string Name, FrameworkElement View)> views = _regionViews[regionName];
        FrameworkElement? view = views
            .Where(x => x.Name == viewName && x.View.DataContext is INavigationAware aware && aware.IsNavigationTarget(navigationContext))
            .Select(x => x.View)
            .FirstOrDefault();
        if (view == null)
        {
            view = (FrameworkElement)_container.Resolve<object>(viewName);
            views.Add((viewName, view));
        }

        region.Content = view;
        if (view.DataContext is INavigationAware next)
        {
            next.OnNavigatedTo(navigationContext);
        }
    }
}
