/*
 * Code-behind of the candela grid. It labels the columns with vertical angles and the row headers
 * with horizontal angles. A column-header click selects the whole column in Cell mode, and a
 * row-header click selects the row in FullRow mode. Each click records its index in the view model
 * for RemoveCommand. Moving the current cell clears both indices, and Ctrl+V pastes tab-separated
 * text starting at the current cell.
 */
using Aglaia.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using static IESNA.CandelaData;

namespace Aglaia.Views;
public partial class CandelaDataSection : UserControl
{
    readonly CandelaDataSectionViewModel vm;

    public CandelaDataSection()
    {
        InitializeComponent();

        this.dg.CurrentCellChanged += Dg_CurrentCellChanged;

        // The constructor depends on DataContext already being the CandelaDataSectionViewModel
        // when InitializeComponent returns.
        vm = (CandelaDataSectionViewModel)DataContext;
        // Headers are renamed only when data is opened. The view model's column rebinds do not
        // call this.
        vm.LM63.CandelaData.OpenedCandelaData += ColumnsHeaderName;
    }

    private void ColumnsHeaderName()
    {
        // The header count of vertical angles drives the loop. Column i gets angle i as text, so
        // angles 0, 22.5 and 45 become headers "0", "22.5" and "45".
        int nv = vm.LM63.DataHeader.NumberOfVerticalAngles;

        for (int i = 0; i < nv; i++)
        {
            var value = vm.LM63.CandelaData.GetVerticalAngle(i);
            dg.Columns[i].Header = value.ToString();
        }
    }

    /// <summary>
    /// セル選択クリア
    /// </summary>
    private void Dg_CurrentCellChanged(object? sender, System.EventArgs e)
    {
        // Putting the grid back in Cell mode and clearing both indices means RemoveCommand does
        // nothing until a header is clicked again.
        dg.SelectionUnit = DataGridSelectionUnit.Cell;
        vm.SelectedRowIndex = null;
        vm.SelectedColumnIndex = null;
        dg.SelectedCells.Clear();
    }

    private void DataGridLoadingRow(object? sender, DataGridRowEventArgs e)
    {
        // Row i is labelled with horizontal angle i, so each row stands for one horizontal angle.
        e.Row.Header = vm.LM63.CandelaData.GetHorizontalAngle(e.Row.GetIndex()).ToString();
    }

    private void DataGridColumnHeader_Click(object sender, RoutedEventArgs e)
    {
        dg.SelectionUnit = DataGridSelectionUnit.Cell;
        var dataGridColumnHeader = sender as DataGridColumnHeader;
        // DisplayIndex is used both to index dg.Columns and as the vertical-angle index passed on
        // to the remove call.
        var n = dataGridColumnHeader.Column.DisplayIndex;
        var rowCount = dg.Items.Count;
        dg.SelectedCells.Clear();
        // Adds one DataGridCellInfo per item, so every cell of column n is selected.
        for (int i = 0; i < rowCount; i++)
        {
            var cellInfo = new DataGridCellInfo(dg.Items[i], dg.Columns[n]);
            dg.SelectedCells.Add(cellInfo);
        }
        // The row index is cleared so that RemoveCommand takes the column path.
        vm.SelectedColumnIndex = n;
        vm.SelectedRowIndex = null;
    }

    private void DataGridRowHeader_Click(object sender, RoutedEventArgs e)
    {
        dg.SelectionUnit = DataGridSelectionUnit.FullRow;
        DataGridRowHeader dataGridRowHeader = (DataGridRowHeader)sender;

        // Finds the row by comparing the header text with each horizontal angle's ToString, and
        // the first match wins. With no match, n stays -1, which clears the grid selection and is
        // stored as the row index.
        int n = -1;
        for (int i = 0; i < vm.LM63.CandelaData.NumberOfHorizontalAngles; i++)
        {
            if (vm.LM63.CandelaData.GetHorizontalAngle(i).ToString() == dataGridRowHeader.Content.ToString())
            {
                n = i;
                break;
            }
        }
        dg.SelectedIndex = n;
        vm.SelectedRowIndex = n;
        vm.SelectedColumnIndex = null;
    }

    private void DataGridCell_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        // A plain cell click leaves the FullRow mode set by a row-header click.
        dg.SelectionUnit = DataGridSelectionUnit.Cell;
    }

    /// <summary>
    /// Arrays, because this String.Split overload takes string separators.
    /// </summary>
    private static readonly string[] separatorTab = ["\t"];
    private static readonly string[] separatorNewLine = ["\n"];

    private void DataGridKeyDown(object sender, KeyEventArgs e)
    {
        //Excelのコピベへの対応

        // 特にコントロールキーならば
        if (e.Key == Key.V && Keyboard.Modifiers == ModifierKeys.Control)
        {
            // Any exception ends the paste silently. Examples are a clipboard without text, where
            // the string cast gives null, or no selected cell for SelectedCells[0].
            try
            {
                DataGrid? dataGrid = sender as DataGrid;
                if (dataGrid != null)
                {
                    // Finds the row index of the current cell's item through its row container.
                    int rowIndex = dataGrid.ItemContainerGenerator.IndexFromContainer(dataGrid.ItemContainerGenerator.ContainerFromItem(dataGrid.CurrentCell.Item));
                    // The column comes from the first selected cell, not from the current cell.
                    int columnIndex = dataGrid.SelectedCells[0].Column.DisplayIndex;

                    // Excelのコピーはタブ区切りで行と改行が入ってくるのでそれで分割しておきます。
                    string[] clipboardRows = ((string)Clipboard.GetData(DataFormats.Text)).Replace("\r", "").Split(separatorNewLine, StringSplitOptions.RemoveEmptyEntries);

                    // 行方向へループ
                    var lineCount = clipboardRows.Length;
                    // Example: "1\t2\r\n3\t4\r\n" becomes ["1\t2", "3\t4"]. Pasted at row 5,
                    // column 2, it writes 1 and 2 into row 5 and 3 and 4 into row 6.
                    for (int r = 0; r < lineCount; r++)
                    {
                        var currentRowIndex = rowIndex + r;
                        // 行が足りなかったらはみ出すので次の行へ
                        if (dataGrid.Items.Count <= currentRowIndex)
                        {
                            // No rows are added, so any clipboard lines past the last grid row are
                            // dropped.
                            break;
                        }
                        // StringSplitOptions.None keeps empty fields, so "1\t\t3" pastes an empty
                        // value into the middle column instead of shifting 3 left.
                        var clipBoardRow = clipboardRows[r].Split(separatorTab, StringSplitOptions.None);

                        for (int c = 0; c < clipBoardRow.Length; c++)
                        {
                            var currentColumnIndex = c + columnIndex;
                            if (dataGrid.Columns.Count <= currentColumnIndex)
                            {
                                // Fields beyond the last column are dropped.
                                break;
                            }
                            // The column writes the text into the item through its own binding.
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
