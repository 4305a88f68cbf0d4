using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.MultiRow;

namespace H0407MT
{
    public partial class frmH0407MT
    {
        public frmH0407MT()
        {
            InitializeComponent();
        }

        internal TextBox txtTenpo;
        internal TextBox txtSDate;
        internal TextBox txtDDate;
        internal TextBox txtDenp;
        internal TextBox txtTanto;
        internal TextBox txt振替種別;
        internal TextBox txtBiko;
        internal ComboBox cboKUBUN;
        internal CheckBox chkPrint;
        internal GcMultiRow mrsMeisai;
        internal Label lblTkosu;
        internal Label lblTDkei;
        internal Label lblTUkei;
        internal Button btn登録;
        internal Button btn終了;

        private void InitializeComponent()
        {
            Text = "振替伝票入力";
            ClientSize = new Size(1010, 560);
            Font = new Font("IPAGothic", 9F);

            txtTenpo = fncAdd(new TextBox(), "店舗", 10, 10, 50);
            txtSDate = fncAdd(new TextBox(), "振替日", 140, 10, 80);
            txtDDate = fncAdd(new TextBox(), "計上日", 300, 10, 80);
            txtDenp = fncAdd(new TextBox(), "伝票No", 460, 10, 80);
            cboKUBUN = fncAdd(new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, "区分", 620, 10, 100);
            chkPrint = fncAdd(new CheckBox { Text = "伝票発行" }, "", 780, 10, 100);
            txtTanto = fncAdd(new TextBox(), "担当者", 10, 40, 50);
            txt振替種別 = fncAdd(new TextBox(), "振替種別", 140, 40, 50);
            txtBiko = fncAdd(new TextBox(), "備考", 300, 40, 420);
            txtDenp.Leave += txtDenp_Leave;

            mrsMeisai = new GcMultiRow { Location = new Point(10, 70), Size = new Size(990, 420) };
            subAddCell(new NumericUpDownCell(), "JAN", "JAN", 120, false);
            subAddCell(new DataGridViewTextBoxCell(), "JAN_NM", "商品名", 150, true);
            subAddCell(new NumericUpDownCell(), "BUMON", "部門", 50, false);
            subAddCell(new DataGridViewTextBoxCell(), "BUMON_NM", "部門名", 100, true);
            subAddCell(new NumericUpDownCell(), "KOSU", "数量", 60, false);
            subAddCell(new NumericUpDownCell(), "DKIN", "原価", 80, false);
            subAddCell(new NumericUpDownCell(), "DKEI", "原価金額", 90, true);
            subAddCell(new NumericUpDownCell(), "UKIN", "売価", 80, false);
            subAddCell(new NumericUpDownCell(), "UKEI", "売価金額", 90, true);
            subAddCell(new DataGridViewTextBoxCell(), "ZAIKO", "在庫", 70, true);
            subAddCell(new DataGridViewTextBoxCell(), "EOS", "EOS", 40, true);
            subAddCell(new DataGridViewCheckBoxCell(), "chkDelete", "削除", 40, false);
            mrsMeisai.CellValidating += mrsMeisai_CellValidating;
            mrsMeisai.CellLeave += mrsMeisai_CellLeave;
            mrsMeisai.EditingControlShowing += mrsMeisai_EditingControlShowing;
            Controls.Add(mrsMeisai);

            lblTkosu = fncAdd(new Label { TextAlign = ContentAlignment.MiddleRight }, "合計数量", 60, 500, 100);
            lblTDkei = fncAdd(new Label { TextAlign = ContentAlignment.MiddleRight }, "原価金額", 240, 500, 100);
            lblTUkei = fncAdd(new Label { TextAlign = ContentAlignment.MiddleRight }, "売価金額", 420, 500, 100);
            btn登録 = fncAdd(new Button { Text = "登録" }, "", 800, 500, 90);
            btn終了 = fncAdd(new Button { Text = "終了", CausesValidation = false }, "", 900, 500, 90);
            btn登録.Click += btn登録_Click;
            btn終了.Click += btn終了_Click;
            Load += frmH0407MT_Load;
        }

        // 見出しラベル付きでコントロールを配置
        private T fncAdd<T>(T ctl, string strCaption, int x, int y, int intWidth) where T : Control
        {
            if (strCaption != "")
            {
                Controls.Add(new Label { Text = strCaption, Location = new Point(x, y + 3), AutoSize = true });
                x += 60;
            }

            ctl.Location = new Point(x, y);
            ctl.Width = intWidth;
            Controls.Add(ctl);
            return ctl;
        }

        private void subAddCell(DataGridViewCell cell, string strName, string strHeader, int intWidth, bool blnReadOnly)
        {
            var col = new DataGridViewColumn(cell) { Name = strName, HeaderText = strHeader, Width = intWidth, ReadOnly = blnReadOnly };
            if (cell is NumericUpDownCell)
            {
                col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            }

            mrsMeisai.Columns.Add(col);
        }
    }
}
