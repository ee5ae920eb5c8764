/*
 * Main window code-behind. A file is opened through the view model either when it is dropped on
 * the window or from the command line once the window has loaded.
 */
using Aglaia.ViewModels;
using System.Windows;

namespace Aglaia.Views;
public partial class MainWindow : Window
{
    readonly MainWindowViewModel vm;

    public MainWindow()
    {
        InitializeComponent();

        vm = (MainWindowViewModel)DataContext;
    }

    private void Window_Drop(object sender, DragEventArgs e)
    {
        if (e.Data.GetDataPresent(DataFormats.FileDrop))
        {
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
            // Only the first of several dropped files is opened.
            vm.FileOpen(files[0]);
        }
    }

    private void Window_DragOver(object sender, DragEventArgs e)
    {
        if (e.Data.GetDataPresent(DataFormats.FileDrop))
        {
            e.Effects = DragDropEffects.All;
        }
        else
        {
            e.Effects = DragDropEffects.None;
        }
        // Marking the event handled keeps the effect chosen here, so only file drops show a drop
        // cursor.
        e.Handled = true;
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        // Element 0 is the program path, so cmds[1] is the first real argument, such as a file
        // used to launch the program.
        string[] cmds = Environment.GetCommandLineArgs();
        if (cmds.Length > 1)
        {
            vm.FileOpen(cmds[1]);
        }
    }
}
