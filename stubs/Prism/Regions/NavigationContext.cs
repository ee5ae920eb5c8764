// A stand-in for the unserved Prism library, written from this project's callers.
namespace Prism.Regions;

/// <summary>
/// Handed to INavigationAware; the callers read nothing from it.
/// </summary>
public class NavigationContext
{
}
