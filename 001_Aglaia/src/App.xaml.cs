using Aglaia.Views;
using Prism.Unity;
using System.Windows;

namespace Aglaia;

public partial class App : PrismApplication
{
    protected override Window CreateShell()
    {
        return Container.Resolve<MainWindow>();
    }

}
