/*
 * Code-behind for a WPF user control that adds no behaviour beyond loading its XAML.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace Aglaia.Views
{
    /// <summary>
    /// HeaderDataSection.xaml の相互作用ロジック
    /// </summary>
    public partial class HeaderDataSection : UserControl
    {
        public HeaderDataSection()
        {
            // Loads the markup-defined content into this control instance.
            InitializeComponent();
        }
    }
}
