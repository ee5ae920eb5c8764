/*
 * Code-behind of the keyword grid. When RemoveKeywordCommandMessage is published, it passes the
 * grid's SelectedIndex to the view model, and that index is -1 when no row is selected.
 */
using Aglaia.ViewModels;
using System.Windows.Controls;

namespace Aglaia.Views;
public partial class KeywordsSection : UserControl
{
    readonly KeywordsSectionViewModel vm;

    public KeywordsSection()
    {
        InitializeComponent();

        vm = (KeywordsSectionViewModel)DataContext;
        RemoveKeywordCommandMessage.Instance
            .GetEvent<Prism.Events.PubSubEvent>()
            .Subscribe(RemoveCommandEvent);
    }

    private void RemoveCommandEvent()
    {
        vm.RemoveDataTableRow(dg.SelectedIndex);
    }
}
