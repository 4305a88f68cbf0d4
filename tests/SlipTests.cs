/*
 * Saves and reads slips through the form, then checks the idot table directly through
 * modH0407MT.gobjCommDB. SaveSlip enters a product row, a department row and a set item and
 * presses 登録. Read reloads a slip by moving focus from txtDenp to the grid. The tests cover
 * read-back of names, highlighting and totals, replacement when a read slip is saved again,
 * omission of deleted rows, and refusal to save a set whose part product is marked deleted.
 */
using System.Drawing;
using Xunit;

namespace H0407MT.Tests
{
    public class SlipTests : FormTest
    {
        private static object Scalar(string strSQL, params object[] objValues) =>
            modH0407MT.gobjCommDB.fncGetTable(strSQL, objValues).Rows[0][0];

        /// <summary>
        /// The default filter counts only rows with bgyo = 0. strWhere is appended as raw SQL, and
        /// the cast unboxes, so count(*) must arrive as a long.
        /// </summary>
        private static long RowsOf(int intDenp, string strWhere = "bgyo = 0") =>
            (long)Scalar("SELECT count(*) FROM idot WHERE denp = @p0 AND " + strWhere, intDenp);

        // A product row, a department row and a set item, then 登録.
        private void SaveSlip(int intDenp)
        {
            frm.txtDenp.Text = intDenp.ToString();
            frm.txtBiko.Text = "テスト";
            Enter(0, "JAN", "4900000000016");
            Enter(0, "KOSU", "2");
            Enter(1, "JAN", "0");
            Enter(1, "BUMON", "10");
            Enter(1, "KOSU", "1");
            Enter(1, "UKIN", "1000");
            Enter(2, "JAN", "4900000000054");
            Enter(2, "KOSU", "3");
            frm.btn登録.PerformClick();
        }

        private void Read(int intDenp)
        {
            frm.txtDenp.Text = intDenp.ToString();
            frm.txtDenp.Focus();
            // Read expects the load to happen when focus leaves txtDenp for the grid, so the two
            // Focus calls must stay in this order.
            frm.mrsMeisai.Focus();
        }

        [Fact]
        public void Save_ThenRead_ShowsSameRowsAndTotals()
        {
            SaveSlip(101);
            // After a save the form is back to one empty row and a zero total.
            Assert.Equal(1, Grid.RowCount);
            Assert.Equal("0", frm.lblTkosu.Text);
            Assert.Equal(3L, RowsOf(101));
            // お弁当セット × 3: おにぎり 2 × 3 and お茶 1 × 3
            Assert.Equal(2L, RowsOf(101, "bgyo > 0 AND line = 3"));
            // おにぎり is 2 per set, times 3 sets, giving 6.
            Assert.Equal(6m, Scalar("SELECT kosu FROM idot WHERE denp = 101 AND bgyo > 0 AND jan = 4900000000016"));
            Assert.Equal("テスト", Scalar("SELECT memo FROM idot WHERE denp = 101 AND line = 1"));
            modH0407MT.gobjCommDB.fncExecute("UPDATE idot SET err = 99999999 WHERE denp = 101 AND line = 2");

            Read(101);
            Assert.Equal(modH0407MT.処理Mode.修正, modH0407MT.genmMode);
            // The three saved lines plus one empty row.
            Assert.Equal(4, Grid.RowCount);
            Assert.Equal("おにぎり", Cell(0, "JAN_NM"));
            Assert.Equal(modMessage.gstrMsg部門扱い, Cell(1, "JAN_NM"));
            Assert.Equal("お弁当セット", Cell(2, "JAN_NM"));
            Assert.Equal(Color.Orange, Grid.Rows[1].Cells[0].Style.BackColor);
            Assert.Equal("テスト", frm.txtBiko.Text);
            // The quantity total is 2 + 1 + 3 = 6.
            Assert.Equal("6", frm.lblTkosu.Text);
            Assert.Equal("2,800", frm.lblTUkei.Text);
        }

        [Fact]
        public void SaveAgain_ReplacesReadSlip()
        {
            SaveSlip(102);
            Read(102);
            Enter(0, "KOSU", "5");
            frm.btn登録.PerformClick();
            // A second save replaces the slip rather than adding to it, so the counts stay 3 and
            // 2.
            Assert.Equal(3L, RowsOf(102));
            Assert.Equal(2L, RowsOf(102, "bgyo > 0"));
            Assert.Equal(5m, Scalar("SELECT kosu FROM idot WHERE denp = 102 AND line = 1"));
        }

        [Fact]
        public void Save_LeavesOutDeletedRow()
        {
            frm.txtDenp.Text = "103";
            Enter(0, "JAN", "4900000000016");
            Enter(1, "JAN", "4900000000061");
            MarkDeleted(0);
            frm.btn登録.PerformClick();
            Assert.Equal(1L, RowsOf(103));
            Assert.Equal(4900000000061L, Scalar("SELECT jan FROM idot WHERE denp = 103"));
        }

        [Fact]
        public void Save_RefusesSetWithMissingPart()
        {
            frm.txtDenp.Text = "104";
            Enter(0, "JAN", "4900000000054");
            Enter(0, "KOSU", "1");
            NoMessages();
            // Marking お茶, a part of the set, as deleted should block the save. The finally block
            // restores it so other tests still see the product.
            modH0407MT.gobjCommDB.fncExecute("UPDATE syohn SET deldate = 20240101 WHERE cd = 4900000000061");
            try
            {
                frm.btn登録.PerformClick();
            }
            finally
            {
                modH0407MT.gobjCommDB.fncExecute("UPDATE syohn SET deldate = 0 WHERE cd = 4900000000061");
            }

            // The filter "true" counts every row, parts included, so nothing at all was written.
            Assert.Equal(0L, RowsOf(104, "true"));
            Assert.Equal(2, Grid.RowCount);
        }
    }
}
