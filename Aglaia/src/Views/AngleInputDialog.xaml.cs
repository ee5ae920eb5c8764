/*
 * Code-behind for the angle input view; it only builds the XAML-defined content.
 */
using System.Windows.Controls;

namespace Aglaia.Views
{
    /// <summary>
    /// AngleInputDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class AngleInputDialog : UserControl
    {
        public AngleInputDialog()
        {
            InitializeComponent();
        }
    }
}
