/*
 * Tests that double-clicking a JAN or BUMON cell opens a search dialog and copies the chosen entry
 * into the grid row and into modH0407MT.gudtMeisai. Each test hands Answer a script for the dialog
 * before the double-click, then checks the cell text, the detail entry and the row count.
 */
using System.Windows.Forms;
using Xunit;

namespace H0407MT.Tests
{
    public class SearchTests : FormTest
    {
        private void DoubleClick(int row, string name)
        {
            ((DataGridView)Grid).CurrentCell = Grid.Rows[row].Cells[name];
            // BeginEdit must come first, because EditingControl is null until the cell is in edit
            // mode.
            Grid.BeginEdit(true);
            Raise(Grid.EditingControl, "OnDoubleClick");
        }

        [Fact]
        public void ProductSearch_PickEntersJan()
        {
            Answer(dlg =>
            {
                dlg.Controls["txtNM"].Text = "お茶";
                ((Button)dlg.Controls["btnSearch"]).PerformClick();
                ((DataGridView)dlg.Controls["dgvList"]).Rows[0].Selected = true;
                ((Button)dlg.Controls["btnOK"]).PerformClick();
            });
            DoubleClick(0, "JAN");
            Assert.Equal("商品検索", mstrDialog);
            // Grid row 0 is held in gudtMeisai[1]. A row count of 2 shows that a new row was added
            // after the filled one.
            Assert.Equal(4900000000061L, modH0407MT.gudtMeisai[1].lngJAN);
            Assert.Equal("お茶", Cell(0, "JAN_NM"));
            Assert.Equal(2, Grid.RowCount);
        }

        [Fact]
        public void DepartmentSearch_PickEntersCode()
        {
            // A JAN of 0 is the entry the slip tests also make before typing a BUMON code by hand.
            Enter(0, "JAN", "0");
            Answer(dlg =>
            {
                ((ListBox)dlg.Controls["lstBUMON"]).SelectedIndex = 1;
                dlg.DialogResult = DialogResult.OK;
            });
            DoubleClick(0, "BUMON");
            Assert.Equal("日用品", Cell(0, "BUMON_NM"));
            Assert.Equal(20, modH0407MT.gudtMeisai[1].intBUMON);
            Assert.Equal(2, Grid.RowCount);
        }

        [Fact]
        public void DepartmentSearch_CancelChangesNothing()
        {
            Enter(0, "JAN", "0");
            Answer(dlg => dlg.DialogResult = DialogResult.Cancel);
            DoubleClick(0, "BUMON");
            Assert.Equal("部門検索", mstrDialog);
            // On cancel, the code stays 0, the current cell stays on BUMON and no row is added.
            Assert.Equal(0, modH0407MT.gudtMeisai[1].intBUMON);
            Assert.Equal("BUMON", Grid.CurrentCell.Name);
            Assert.Equal(1, Grid.RowCount);
        }
    }
}
