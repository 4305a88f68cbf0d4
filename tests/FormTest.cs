/*
 * Base for xUnit tests that drive the real main form. The first instance runs the program's
 * startup once, and each test gets a newly shown form with store 1 and a date filled in. Helpers
 * type into grid cells, tick the delete box, answer modal dialogs from a timer and call protected
 * event methods by reflection. Tests run one at a time because they share static startup state and
 * the UI thread.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.Win.MultiRow;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace H0407MT.Tests
{
    // The main window as Main joins it, on the sample data of store 1.
    public abstract class FormTest : IDisposable
    {
        /// <summary>
        /// Static, so the connection and settings from subInit are created once for every derived
        /// test class.
        /// </summary>
        private static bool mblnInit;
        protected readonly frmH0407MT frm;
        protected string mstrDialog;
        private readonly Timer tmrAnswer = new Timer { Interval = 50 };

        protected FormTest()
        {
            if (!mblnInit)
            {
                modH0407MT.subInit();
                mblnInit = true;
            }

            frm = new frmH0407MT();
            frm.Show();
            frm.txtTenpo.Text = "1";
            frm.txtSDate.Text = "20241001";
        }

        protected GcMultiRow Grid => frm.mrsMeisai;

        protected object Cell(int row, string name) => Grid[row, name].Value;

        // Types text into a cell and presses Enter, as the grid's key handling does.
        protected void Enter(int row, string name, string text)
        {
            ((DataGridView)Grid).CurrentCell = Grid.Rows[row].Cells[name];
            Grid.BeginEdit(true);
            Grid.EditingControl.Text = text;
            // Moving through the grid's own MoveCell commits the edit, so the grid's validating
            // and leave handlers run as they would for an Enter key.
            SelectionActions.MoveToNextCell.Execute(Grid);
        }

        protected void MarkDeleted(int row)
        {
            ((DataGridView)Grid).CurrentCell = Grid.Rows[row].Cells["chkDelete"];
            Grid.BeginEdit(true);
            ((IDataGridViewEditingCell)Grid.Rows[row].Cells["chkDelete"]).EditingCellFormattedValue = true;
            Grid.NotifyCurrentCellDirty(true);
            SelectionActions.MoveToNextCell.Execute(Grid);
        }

        // Warnings neither show nor cancel, as after 終了.
        protected void NoMessages()
        {
            // Sets a private field by name; renaming that field in the form breaks this only at
            // run time.
            typeof(frmH0407MT).GetField("mblnChk_Cancel", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(frm, true);
        }

        // Answers the next modal dialog from code; mstrDialog keeps its title.
        protected void Answer(Action<Form> act)
        {
            // Polling is needed because the call that opens a modal dialog blocks the test until
            // the dialog closes, while the timer still ticks in the dialog's message loop every 50
            // ms.
            tmrAnswer.Tick += (s, e) =>
            {
                foreach (Form dlg in Application.OpenForms)
                {
                    if (dlg.Modal)
                    {
                        tmrAnswer.Stop();
                        mstrDialog = dlg.Text;
                        act(dlg);
                        return;
                    }
                }
            };
            tmrAnswer.Start();
        }

        protected static void Raise(Control ctl, string strOn)
        {
            typeof(Control).GetMethod(strOn, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ctl, new object[] { EventArgs.Empty });
        }

        public void Dispose()
        {
            tmrAnswer.Dispose();
            if (!frm.IsDisposed)
            {
                // Closes through the 終了 button's handler, and the form is disposed afterwards
                // either way.
                frm.btn終了.PerformClick();
            }

            frm.Dispose();
        }
    }
}
