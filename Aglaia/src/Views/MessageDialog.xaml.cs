/*
 * Code-behind for the message view; it only builds the XAML-defined content.
 */
using System.Windows.Controls;

namespace Aglaia.Views
{
    /// <summary>
    /// MessageDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class MessageDialog : UserControl
    {
        public MessageDialog()
        {
            InitializeComponent();
        }
    }
}
