/*
 * Sets up the Prism application on Unity. CreateShell resolves MainWindow from the container.
 * RegisterTypes registers the services, the views that can be navigated to, and the dialogs that
 * the rest of the program resolves or opens by name.
 */
using Aglaia.Interfaces;
using Aglaia.Services;
using Aglaia.UserControls;
using Aglaia.Views;
using Prism.Ioc;
using Prism.Unity;
using System.Windows;

namespace Aglaia;

public partial class App : PrismApplication
{
    protected override Window CreateShell()
    {
        return Container.Resolve<MainWindow>();
    }

    protected override void RegisterTypes(IContainerRegistry containerRegistry)
    {
        // A single LM63 instance is shared by every view model that takes one, so an edit made in
        // one section is seen by all the others.
        containerRegistry.RegisterSingleton<IESNA.LM63>();
        containerRegistry.Register<IOpenDialog, OpenDialog>();
        containerRegistry.Register<ISaveDialog, SaveDialog>();
        containerRegistry.Register<ISaveFileService, SaveFileService>();
        containerRegistry.Register<IGraphPlot, GraphPlot>();

        // The class name becomes the navigation key, so RequestNavigate("GraphRegion",
        // "IllumiDist") finds IllumiDist through this registration.
        containerRegistry.RegisterForNavigation<EditionSection>();
        containerRegistry.RegisterForNavigation<KeywordsSection>();
        containerRegistry.RegisterForNavigation<TiltSection>();
        containerRegistry.RegisterForNavigation<HeaderDataSection>();
        containerRegistry.RegisterForNavigation<CandelaDataSection>();
        containerRegistry.RegisterForNavigation<GraphSection>();
        containerRegistry.RegisterForNavigation<IllumiDist>();
        containerRegistry.RegisterForNavigation<LuminousIntensityDist>();

        // The string is the name that ShowDialog callers pass in, such as "AngleInputDialog" in
        // the candela view model.
        containerRegistry.RegisterDialog<Info>("Info");
        containerRegistry.RegisterDialog<MessageDialog>("MessageDialog");
        containerRegistry.RegisterDialog<AngleInputDialog>("AngleInputDialog");
        containerRegistry.RegisterDialog<CalcIlluminanceDialog>("CalcIlluminanceDialog");
    }
}
