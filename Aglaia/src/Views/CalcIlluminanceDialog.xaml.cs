/*
 * Code-behind for the illuminance calculation view; it only builds the XAML-defined content.
 */
using System.Windows.Controls;

namespace Aglaia.Views
{
    /// <summary>
    /// CalcIlluminanceDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class CalcIlluminanceDialog : UserControl
    {
        public CalcIlluminanceDialog()
        {
            InitializeComponent();
        }
    }
}
