/*
 * Item search dialog: the caller sets CommDB and the input fields, shows the form, and then reads
 * mblnOutFlag and mudtOutSYOHN. A search lists the store's undeleted items whose name contains the
 * typed text. OK or a double-click copies the code of each selected row and closes with OK; 取消
 * closes with Cancel and leaves the outputs unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace frmSYOHN_SELECT
{
    // 商品検索（商品名で検索し、選んだ商品を返す）
    public class mFrmSYOHN_SELECT : Form
    {
        public struct OutSYOHN
        {
            public long lngCD;
        }

        // 入力
        public clsCommDB.mclsCommDB CommDB;
        public int mintInKaisya;
        public int mintInTENPO;
        public bool mblnMultiSelect;
        public bool mbln初期表示;
        public bool mblnTaxMode;
        public int mintSyohnTenpoLock;

        // 出力
        public bool mblnOutFlag;
        public OutSYOHN[] mudtOutSYOHN = new OutSYOHN[0];

        private readonly TextBox txtNM = new TextBox { Name = "txtNM", Location = new Point(10, 10), Width = 300 };
        private readonly DataGridView dgvList = new DataGridView
        {
            Name = "dgvList", Location = new Point(10, 40), Size = new Size(500, 300), ReadOnly = true,
            AllowUserToAddRows = false, RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect
        };

        public mFrmSYOHN_SELECT()
        {
            Text = "商品検索";
            ClientSize = new Size(520, 390);
            StartPosition = FormStartPosition.CenterParent;
            var btnSearch = new Button { Name = "btnSearch", Text = "検索", Location = new Point(320, 8) };
            var btnOK = new Button { Name = "btnOK", Text = "OK", Location = new Point(340, 350) };
            var btnCancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Location = new Point(430, 350) };
            btnSearch.Click += (s, e) => subSearch();
            btnOK.Click += (s, e) => subOK();
            dgvList.CellDoubleClick += (s, e) => subOK();
            Controls.AddRange(new Control[] { txtNM, btnSearch, dgvList, btnOK, btnCancel });
            CancelButton = btnCancel;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Set at load rather than in the constructor because the caller fills these inputs
            // after construction.
            dgvList.MultiSelect = mblnMultiSelect;
            if (mbln初期表示)
            {
                // The name box is still empty here, and an empty pattern matches every non-null
                // name.
                subSearch();
            }
        }

        // 店舗の商品を名称で検索（売価は税込、在庫は店舗ロック時は在庫テーブルから）
        private void subSearch()
        {
            // @p2 chooses ukins over ukin; @p3 of 0 takes stock from the item row, and any other
            // value takes it from the left-joined zaiko row, which is null when the store has no
            // stock row. The name is bound as a parameter, but % or _ typed in it still act as
            // LIKE wildcards.
            dgvList.DataSource = CommDB.fncGetTable(
                "SELECT s.cd AS コード, s.nm AS 商品名, CASE WHEN @p2 THEN s.ukins ELSE s.ukin END AS 売価, " +
                "CASE WHEN @p3 = 0 THEN s.zkosu ELSE z.zkosu END AS 在庫 FROM syohn s LEFT JOIN zaiko z " +
                "ON z.kaisya = s.kaisya AND z.tenpo = s.tenpo AND z.cd = s.cd " +
                "WHERE s.kaisya = @p0 AND s.tenpo = @p1 AND s.deldate = 0 AND s.nm LIKE '%' || @p4 || '%' ORDER BY s.cd",
                mintInKaisya, mintInTENPO, mblnTaxMode, mintSyohnTenpoLock, txtNM.Text);
        }

        private void subOK()
        {
            // With nothing selected the dialog stays open and the outputs keep their values.
            if (dgvList.SelectedRows.Count == 0)
            {
                return;
            }

            mudtOutSYOHN = new OutSYOHN[dgvList.SelectedRows.Count];
            for (int i = 0; i < mudtOutSYOHN.Length; i++)
            {
                // Column 0 is コード, the first column selected by the search.
                mudtOutSYOHN[i].lngCD = Conversions.ToLong(dgvList.SelectedRows[i].Cells[0].Value);
            }

            mblnOutFlag = true;
            DialogResult = DialogResult.OK;
        }
    }
}
