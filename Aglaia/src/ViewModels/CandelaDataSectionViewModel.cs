/*
 * Backs the candela grid by exposing the shared LM63 candela table as DataView, with commands to
 * add an angle row or column and to remove the selected one. The view's code-behind fills in the
 * selection indices, RemoveCommand reads them, and both are then cleared. Whenever the set of
 * columns can change (opening data, adding a vertical angle, removing one), DataView is set to
 * null and then back to the table so that the grid rebuilds its columns.
 */
using IESNA;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using System.Data;
using static IESNA.CandelaData;

namespace Aglaia.ViewModels;
public class CandelaDataSectionViewModel : BindableBase
{
    private readonly IDialogService _dialogService;
    private DataView? _dataView;
    /// <summary>
    /// These are set by header clicks in the view. If both are non-null, the row is removed and the
    /// column is ignored.
    /// </summary>
    public int? SelectedRowIndex, SelectedColumnIndex;


    public DelegateCommand RowAddCommand { get; }
    public DelegateCommand ColumnAddCommand { get; }
    public DelegateCommand RemoveCommand { get; }
    public DataView? DataView
    {
        get => _dataView;
        set => SetProperty(ref _dataView, value);
    }
    public LM63 LM63 { get; private set; }

    public CandelaDataSectionViewModel(IDialogService dialogService, LM63 lm63)
    {
        _dialogService = dialogService;
        
        RowAddCommand = new DelegateCommand(RowAddCommandExecute);
        ColumnAddCommand = new DelegateCommand(ColumnAddCommandExecute);
        RemoveCommand = new DelegateCommand(RemoveCommandExecute);

        LM63 = lm63;
        LM63.CandelaData.OpenedCandelaData += OpenedCandelaData;
        DataView = LM63.CandelaData.Candela;
    }

    private void RemoveCommandExecute()
    {
        if (SelectedRowIndex != null)
        {
            // Removing a row leaves the column layout alone, so this path does not rebind
            // DataView.
            LM63.CandelaData.RemoveAtHorizontalAngle(SelectedRowIndex.Value);
        }
        else if (SelectedColumnIndex != null)
        {
            LM63.CandelaData.RemoveAtVerticalAngle((int)SelectedColumnIndex);
            // SetProperty skips a value equal to the current one, so setting null first makes it
            // raise a change for the same table and rebuild the columns.
            DataView = null;
            DataView = LM63.CandelaData.Candela;
        }

        SelectedRowIndex = null;
        SelectedColumnIndex = null;
    }


    private void RowAddCommandExecute()
    {
        // The callback runs only when the user confirms with OK. A cancelled dialog adds nothing.
        _dialogService.ShowDialog("AngleInputDialog", x =>
        {
            if (x.Result == ButtonResult.OK)
            {
                var angle = x.Parameters.GetValue<double>("Angle");
                LM63.CandelaData.AddHorizontalAngle(angle);
            }
        });
    }
    private void ColumnAddCommandExecute()
    {
        _dialogService.ShowDialog("AngleInputDialog", x =>
        {
            if (x.Result == ButtonResult.OK)
            {
                var angle = x.Parameters.GetValue<double>("Angle");
                LM63.CandelaData.AddVerticalAngle(angle);
            }
        });

        // ShowDialog is modal, so by this point the callback has already added the column and the
        // rebind picks it up.
        DataView = null;
        DataView = LM63.CandelaData.Candela;
    }

    /// <summary>
    /// Public because it is subscribed to OpenedCandelaData in the constructor. It rebinds for the
    /// columns of the newly opened data.
    /// </summary>
    public void OpenedCandelaData()
    {
        DataView = null;
        DataView = LM63.CandelaData.Candela;
    }
}
