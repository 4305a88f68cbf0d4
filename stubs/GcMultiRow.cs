// Stand-in for the GrapeCity MultiRow grid, which no registry serves: a small working replacement
// built on the framework's DataGridView, with only the members that H0407MT calls.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.Win.MultiRow
{
    public class GcMultiRow : DataGridView
    {
        public new event EventHandler<CellValidatingEventArgs> CellValidating;
        public new event EventHandler<CellEventArgs> CellLeave;

        public GcMultiRow()
        {
            RowTemplate = new Section();
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            RowHeadersVisible = false;
            EditMode = DataGridViewEditMode.EditOnEnter;
        }

        public Cell this[int row, string cellName] => new Cell(Rows[row].Cells[cellName]);

        public new Cell CurrentCell => base.CurrentCell == null ? null : new Cell(base.CurrentCell);

        protected override void OnCellValidating(DataGridViewCellValidatingEventArgs e)
        {
            object value = e.FormattedValue;
            if (Rows[e.RowIndex].Cells[e.ColumnIndex] is NumericUpDownCell)
            {
                decimal.TryParse(Convert.ToString(value), out decimal decValue);
                value = decValue;
            }
            var args = new CellValidatingEventArgs(value);
            CellValidating?.Invoke(this, args);
            e.Cancel = args.Cancel;
            base.OnCellValidating(e);
        }

        protected override void OnCellLeave(DataGridViewCellEventArgs e)
        {
            // After the rows are cleared, Mono leaves a current cell of column -1.
            if (e.ColumnIndex < 0) return;
            base.OnCellLeave(e);
            CellLeave?.Invoke(this, new CellEventArgs());
        }

        // Mono ends the edit when the grid loses focus; as on Windows, moving to a control that does
        // not cause validation (a close button) leaves the edit alone.
        protected override void OnLeave(EventArgs e)
        {
            Control next = FindForm()?.ActiveControl;
            if (next == null || next.CausesValidation) base.OnLeave(e);
        }

        // Enter and Tab commit the edit and move to the next selectable cell.
        private bool MoveOnKey(Keys key)
        {
            if (key != Keys.Enter && key != Keys.Tab) return false;
            MoveCell(false);
            return true;
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            return MoveOnKey(keyData & Keys.KeyCode) || base.ProcessDialogKey(keyData);
        }

        protected override bool ProcessDataGridViewKey(KeyEventArgs e)
        {
            return MoveOnKey(e.KeyCode) || base.ProcessDataGridViewKey(e);
        }

        internal void MoveCell(bool first)
        {
            DataGridViewCell current = base.CurrentCell;
            if (IsCurrentCellInEditMode && (!EndEdit() || IsCurrentCellInEditMode)) return;
            int start = first || current == null ? 0 : current.RowIndex * ColumnCount + current.ColumnIndex + 1;
            for (int i = start; i < RowCount * ColumnCount; i++)
            {
                DataGridViewCell cell = Rows[i / ColumnCount].Cells[i % ColumnCount];
                if (!cell.ReadOnly && cell.Visible)
                {
                    base.CurrentCell = cell;
                    BeginEdit(true);
                    return;
                }
            }
        }
    }

    // One row of the grid.
    public class Section : DataGridViewRow
    {
    }

    public class Cell
    {
        private readonly DataGridViewCell mCell;

        public Cell(DataGridViewCell cell)
        {
            mCell = cell;
        }

        public string Name => mCell.OwningColumn.Name;

        public object Value
        {
            get => mCell.Value;
            set => mCell.Value = value;
        }

        public bool Selectable
        {
            // Here Selectable only inverts the cell's ReadOnly flag; in GrapeCity MultiRow,
            // Selectable and ReadOnly are separate cell properties.
            get => !mCell.ReadOnly;
            set => mCell.ReadOnly = !value;
        }

        public DataGridViewCellStyle Style => mCell.Style;
    }

    // A numeric cell: edited in a NumericUpDownEditingControl, validated as a number (0 when empty).
    public class NumericUpDownCell : DataGridViewTextBoxCell
    {
        public override Type EditType => typeof(NumericUpDownEditingControl);

        public override Type ValueType => typeof(decimal);

        // Mono's text box cell replaces the editing control in its own InitializeEditingControl.
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            var control = DataGridView.EditingControl as NumericUpDownEditingControl;
            if (control == null)
            {
                base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
                return;
            }
            control.Multiline = false;
            control.BorderStyle = BorderStyle.None;
            control.Text = Convert.ToString(initialFormattedValue);
            control.ApplyCellStyleToEditingControl(dataGridViewCellStyle);
        }
    }

    public class NumericUpDownEditingControl : DataGridViewTextBoxEditingControl
    {
        public decimal Value
        {
            get
            {
                decimal.TryParse(Text, out decimal value);
                return value;
            }
            set
            {
                Text = value.ToString();
                EditingControlValueChanged = true;
                EditingControlDataGridView?.NotifyCurrentCellDirty(true);
            }
        }
    }

    public class CellEventArgs : EventArgs
    {
    }

    public class CellValidatingEventArgs : CancelEventArgs
    {
        public CellValidatingEventArgs(object formattedValue)
        {
            FormattedValue = formattedValue;
        }

        public object FormattedValue { get; }
    }

    public sealed class SelectionAction
    {
        private readonly bool mFirst;

        internal SelectionAction(bool first)
        {
            mFirst = first;
        }

        public void Execute(GcMultiRow grid)
        {
            grid.MoveCell(mFirst);
        }
    }

    public static class SelectionActions
    {
        public static readonly SelectionAction MoveToNextCell = new SelectionAction(false);
        public static readonly SelectionAction MoveToFirstCell = new SelectionAction(true);
    }
}
