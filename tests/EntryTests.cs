using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace H0407MT.Tests
{
    public class EntryTests : FormTest
    {
        [Fact]
        public void Start_OpensEmptySlipConnected()
        {
            // These counts depend on the test database: four departments, two kinds, one blank
            // row.
            Assert.Equal(4, modMyMF_IndexGet.gdtbBUMON.Rows.Count);
            Assert.Equal(2, frm.cboKUBUN.Items.Count);
            Assert.Equal(1, Grid.RowCount);
            Assert.Equal(modH0407MT.処理Mode.新規, modH0407MT.genmMode);
        }

        [Fact]
        public void ProductRow_FillsRowAndAddsBlankRow()
        {
            Enter(0, "JAN", "4900000000016");
            Assert.Equal("おにぎり", Cell(0, "JAN_NM"));
            Assert.Equal("食品", Cell(0, "BUMON_NM"));
            Assert.Equal("12", Cell(0, "ZAIKO"));
            Assert.Equal(150m, modH0407MT.gudtMeisai[1].decUKIN);
            // 150 with 10 % tax gives 165.
            Assert.Equal(165m, modH0407MT.gudtMeisai[1].decUKINS);
            Assert.Equal(2, Grid.RowCount);
            // Focus goes to quantity once a product is accepted.
            Assert.Equal("KOSU", Grid.CurrentCell.Name);
        }

        [Fact]
        public void DepartmentRow_OpensBumonAndTakesItsTaxClass()
        {
            Enter(0, "JAN", "0");
            Assert.Equal(modMessage.gstrMsg部門扱い, Cell(0, "JAN_NM"));
            Assert.Equal("BUMON", Grid.CurrentCell.Name);
            Enter(0, "BUMON", "30");
            Assert.Equal("非課税品", Cell(0, "BUMON_NM"));
            // Department 30 carries tax class 2, which is copied into the row.
            Assert.Equal(2, modH0407MT.gudtMeisai[1].intTAXKUBN);
            Assert.Equal(2, Grid.RowCount);
        }

        [Fact]
        public void QuantityAndPrices_RecomputeRowAndTotals()
        {
            Enter(0, "JAN", "4900000000016");
            Enter(0, "KOSU", "3");
            Enter(0, "UKIN", "150.5");
            // cost 98.5 × 3 truncated, retail 150.5 × 3 rounded half up, 150.5 with 10 % truncated
            Assert.Equal(295m, Cell(0, "DKEI"));
            Assert.Equal(452m, Cell(0, "UKEI"));
            // 150.5 × 1.1 = 165.55, truncated to 165.
            Assert.Equal(165m, modH0407MT.gudtMeisai[1].decUKINS);
            Assert.Equal("3", frm.lblTkosu.Text);
            Assert.Equal("295", frm.lblTDkei.Text);
            Assert.Equal("452", frm.lblTUkei.Text);
        }

        [Fact]
        public void TaxIncludedPrice_FollowsRateOnSlipDate()
        {
            Enter(0, "JAN", "4900000000016");
            frm.txtSDate.Text = "20190930";
            Enter(0, "UKIN", "200");
            // The rate follows the slip date: 200 × 1.08 = 216 before 20191001, and 300 × 1.1 =
            // 330 from that day.
            Assert.Equal(216m, modH0407MT.gudtMeisai[1].decUKINS);
            frm.txtSDate.Text = "20191001";
            Enter(0, "UKIN", "300");
            Assert.Equal(330m, modH0407MT.gudtMeisai[1].decUKINS);
        }

        [Fact]
        public void TaxExemptAndClass9Products()
        {
            Enter(0, "JAN", "4900000000030");
            Enter(0, "UKIN", "100");
            // For a tax-exempt item the tax-included price equals the price.
            Assert.Equal(100m, modH0407MT.gudtMeisai[1].decUKINS);
            // class 9 takes the department's class 1 (taxable)
            Enter(1, "JAN", "4900000000023");
            Assert.Equal(1, modH0407MT.gudtMeisai[2].intTAXKUBN);
            Enter(1, "UKIN", "300");
            Assert.Equal(330m, modH0407MT.gudtMeisai[2].decUKINS);
        }

        [Fact]
        public void DeleteMark_GreysRowAndLeavesItOutOfTotals()
        {
            Enter(0, "JAN", "4900000000016");
            Enter(0, "KOSU", "2");
            MarkDeleted(0);
            Enter(1, "JAN", "4900000000061");
            Assert.Equal(Color.Gray, Grid.Rows[0].Cells["JAN"].Style.ForeColor);
            Assert.Equal(Color.Black, Grid.Rows[1].Cells["JAN"].Style.ForeColor);
            // Only rows not marked deleted count toward the total.
            Assert.Equal("0", frm.lblTkosu.Text);
        }

        [Fact]
        public void Close_WithBadCellDoesNotWarn()
        {
            ((DataGridView)Grid).CurrentCell = Grid.Rows[0].Cells["JAN"];
            Grid.BeginEdit(true);
            Grid.EditingControl.Text = "4900000000017";
            Answer(dlg => dlg.Close());
            // The close button does not cause validation, so the bad check digit in the edit must
            // not stop the form from closing.
            frm.btn終了.PerformClick();
            Application.DoEvents();
            Assert.True(frm.IsDisposed);
            Assert.Null(mstrDialog);
        }

        [Theory]
        [InlineData("4900000000017")] // check digit
        [InlineData("4900000000108")] // not in the master
        [InlineData("4900000000047")] // deleted
        [InlineData("4900000000078")] // department unknown
        [InlineData("4900000000085")] // tax class 5
        [InlineData("4900000000092")] // set item with an unknown part
        public void ProductRow_Refused(string strJan)
        {
            NoMessages();
            Enter(0, "JAN", strJan);
            // A refused product leaves the detail empty and adds no row.
            Assert.Equal(0L, modH0407MT.gudtMeisai[1].lngJAN);
            Assert.Equal(1, Grid.RowCount);
        }

        [Theory]
        [InlineData("4900000000016", null)]
        [InlineData("0", "10")]
        public void RowPastSlipLimit_Refused(string strJan, string strBumon)
        {
            // Fills every allowed line; the next one, whether a product or a department row, must
            // be refused.
            int intLast = modH0407MT.gintMAX伝票行;
            for (int i = 0; i < intLast; i++)
            {
                Enter(i, "JAN", "4900000000016");
            }

            NoMessages();
            Enter(intLast, "JAN", strJan);
            if (strBumon != null)
            {
                Enter(intLast, "BUMON", strBumon);
            }

            // Detail intLast + 1 is the 1-based entry for grid row intLast.
            Assert.Equal(0L, modH0407MT.gudtMeisai[intLast + 1].lngJAN);
            Assert.Equal(0, modH0407MT.gudtMeisai[intLast + 1].intBUMON);
            Assert.Equal(intLast + 1, Grid.RowCount);
        }

        [Theory]
        [InlineData("99")] // not in the master
        [InlineData("40")] // tax class 7
        public void DepartmentRow_Refused(string strBumon)
        {
            NoMessages();
            Enter(0, "JAN", "0");
            Enter(0, "BUMON", strBumon);
            Assert.Equal(0, modH0407MT.gudtMeisai[1].intBUMON);
            Assert.Equal(1, Grid.RowCount);
        }

        [Fact]
        public void JanCheckDigit()
        {
            Assert.True(modMyTool.fncCheckJAN_Tool("4900000000016", true));
            // A sum of 34 needs check digit 6, so 9 fails.
            Assert.False(modMyTool.fncCheckJAN_Tool("4900000000019", true));
            // 8 digits: 1×3 + 9×1 + 4×3 = 24, check digit 6.
            Assert.True(modMyTool.fncCheckJAN_Tool("49000016", true));
            Assert.False(modMyTool.fncCheckJAN_Tool("49000015", true));
            // Lengths other than 8 or 13 pass unchecked.
            Assert.True(modMyTool.fncCheckJAN_Tool("12345", true));
        }

        [Fact]
        public void RoundingModes()
        {
            Assert.Equal(295m, modMyTool.fncRound(295.9m, 0, 0));
            Assert.Equal(296m, modMyTool.fncRound(295.5m, 0, 1));
            Assert.Equal(295m, modMyTool.fncRound(295.4m, 0, 1));
            Assert.Equal(296m, modMyTool.fncRound(295.1m, 0, 2));
            Assert.Equal(-296m, modMyTool.fncRound(-295.1m, 0, 2));
            // Mode 1 scales first: 12.5 rounds away from zero to 13.
            Assert.Equal(1.3m, modMyTool.fncRound(1.25m, 1, 1));
        }
    }
}
