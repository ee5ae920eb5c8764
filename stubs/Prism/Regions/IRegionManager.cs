// A stand-in for the unserved Prism library, written from this project's callers.
namespace Prism.Regions;

public interface IRegionManager
{
    void RegisterViewWithRegion(string regionName, string viewName);

    void RequestNavigate(string regionName, string viewName);
}
