/*
 * Code-behind of the tilt grid. It removes the selected row when RemoveTiltCommandMessage is
 * published. Ctrl+V pastes tab-separated clipboard text into the grid, starting at the current
 * cell and the first selected column, with no rows or columns added.
 */
using Aglaia.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Aglaia.Views;
public partial class TiltSection : UserControl
{
    readonly TiltSectionViewModel vm;

    public TiltSection()
    {
        InitializeComponent();

        vm = (TiltSectionViewModel)DataContext;
        RemoveTiltCommandMessage.Instance
            .GetEvent<Prism.Events.PubSubEvent>()
            .Subscribe(RemoveCommandEvent);
    }

    private void RemoveCommandEvent()
    {
        // SelectedIndex is -1 when no row is selected, so nothing is removed.
        if (dg.SelectedIndex == -1) return;

        var drv = (System.Data.DataRowView)dg.SelectedItem;
        // The row is removed from the Tilt data by the DataRow behind the selected DataRowView,
        // not by its position in the grid.
        vm.LM63.Tilt.Remove(drv.Row);
    }

    private static readonly string[] separatorTab = ["\t"];
    private static readonly string[] separatorNewLine = ["\n"];
    private void DataGridKeyDown(object sender, KeyEventArgs e)
    {
        //Excelのコピベへの対応

        // 特にコントロールキーならば
        if (e.Key == Key.V && Keyboard.Modifiers == ModifierKeys.Control)
        {
            // Any exception stops the paste silently, for example a clipboard without text or no
            // selected cell.
            try
            {
                DataGrid? dataGrid = sender as DataGrid;
                if (dataGrid != null)
                {
                    // Finds the row index of the current cell's item through its container.
                    int rowIndex = dataGrid.ItemContainerGenerator.IndexFromContainer(dataGrid.ItemContainerGenerator.ContainerFromItem(dataGrid.CurrentCell.Item));
                    int columnIndex = dataGrid.SelectedCells[0].Column.DisplayIndex;

                    // Excelのコピーはタブ区切りで行と改行が入ってくるのでそれで分割しておきます。
                    string[] clipboardRows = ((string)Clipboard.GetData(DataFormats.Text)).Replace("\r", "").Split(separatorNewLine, StringSplitOptions.RemoveEmptyEntries);

                    // 行方向へループ
                    var lineCount = clipboardRows.Length;
                    // Example: "0\t1.0\r\n10\t0.9" pasted at row 0, column 0 fills rows 0 and 1
                    // with 0, 1.0 and 10, 0.9.
                    for (int r = 0; r < lineCount; r++)
                    {
                        var currentRowIndex = rowIndex + r;
                        // 行が足りなかったらはみ出すので次の行へ
                        if (dataGrid.Items.Count <= currentRowIndex)
                        {
                            // The grid does not grow, so clipboard lines past the last row are
                            // dropped.
                            break;
                        }
                        // Empty fields are kept, so every value stays in the column it was copied
                        // from.
                        var clipBoardRow = clipboardRows[r].Split(separatorTab, StringSplitOptions.None);

                        for (int c = 0; c < clipBoardRow.Length; c++)
                        {
                            var currentColumnIndex = c + columnIndex;
                            if (dataGrid.Columns.Count <= currentColumnIndex)
                            {
                                // Fields beyond the last column are dropped.
                                break;
                            }
                            dataGrid.Columns[currentColumnIndex].OnPastingCellClipboardContent(dataGrid.Items[currentRowIndex], clipBoardRow[c]);
                        }
                    }

                    // Moves the current cell back to where the paste started.
                    dataGrid.CurrentCell = new DataGridCellInfo(dataGrid.Items[rowIndex], dataGrid.Columns[columnIndex]);
                }
            }
            catch
            { }
        }
    }
}
