/*
 * Runs a stock transfer slip entry form. The header fields and the MultiRow grid mrsMeisai are
 * backed by the shared array modH0407MT.gudtMeisai, where grid row r is element r+1. The grid
 * always ends with one empty row for new input. Cell validation dispatches on the column name and
 * looks up products or departments, then recomputes the row amounts into the array and copies them
 * back to the grid and the totals. gudtIniValue holds the prices from the master or the loaded
 * slip for each row, so that re-entering an unchanged price restores the stored tax-included
 * price. Leaving the slip number field loads a saved slip into the arrays; the register button
 * expands set products into component rows, hands everything to gobjIDOTZ and resets the form for
 * a new slip.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace H0407MT
{
    public partial class frmH0407MT : System.Windows.Forms.Form
    {
        // cboKUBUN.SelectedIndex と区分コードの差
        private const int F検索 = 1;
        /// <summary>
        /// Column to move to after a zero JAN turns the row into a department row; it is set to
        /// "BUMON" only while it is still empty.
        /// </summary>
        private string mstrNextFocus = "";
        // 終了時は検証で警告も取消もしない
        private bool mblnChk_Cancel;
        /// <summary>
        /// While false, changing a row's JAN to a different nonzero code clears that row's EOS
        /// cell.
        /// </summary>
        private bool mblnEOS;

        /// <summary>
        /// Opens a lookup for the cell being edited: the product selector for JAN and the
        /// department list for BUMON. A chosen code is written into the editing control and the
        /// cursor moves on, so normal validation then runs on the picked value.
        /// </summary>
        private void EditingControl_DoubleClick(object sender, EventArgs e)
        {
            switch (mrsMeisai.CurrentCell.Name ?? "")
            {
                case "JAN":
                    {
                        // Single-select product picker limited to the configured company and the
                        // store in txtTenpo; it shows no list until the user searches.
                        var withBlock = new frmSYOHN_SELECT.mFrmSYOHN_SELECT();
                        withBlock.CommDB = modH0407MT.gobjCommDB;
                        withBlock.mintInKaisya = modH0407MT.gintIni会社;
                        withBlock.mintInTENPO = modMyTool.fncCheck_CInt(txtTenpo.Text);
                        withBlock.mblnMultiSelect = false;
                        withBlock.mbln初期表示 = false;
                        withBlock.mblnTaxMode = true;
                        withBlock.mintSyohnTenpoLock = modH0407MT.gintSyohnTenpoLock;
                        withBlock.ShowDialog();
                        // Repaints the form after the modal dialog closes and before the picked
                        // value is applied.
                        this.Refresh();
                        // Only the first selected product is used, because the picker is not in
                        // multi-select mode.
                        if (withBlock.mblnOutFlag)
                        {
                            ((GrapeCity.Win.MultiRow.NumericUpDownEditingControl)sender).Value = withBlock.mudtOutSYOHN[0].lngCD;
                            GrapeCity.Win.MultiRow.SelectionActions.MoveToNextCell.Execute(mrsMeisai);
                        }

                        break;
                    }

                case "BUMON":
                    {
                        const int cintRow = 5;
                        // Master kind 5 is the department list; a return of -1 means the user
                        // cancelled and the cell is left unchanged.
                        int Index = fnc検索ByMasterGet(cintRow, null);
                        if (-1 < Index)
                        {
                            ((GrapeCity.Win.MultiRow.NumericUpDownEditingControl)sender).Value = Index;
                            // The department dialog takes focus away, so the grid is focused again
                            // before moving to the next cell.
                            mrsMeisai.Focus();
                            GrapeCity.Win.MultiRow.SelectionActions.MoveToNextCell.Execute(mrsMeisai);
                        }

                        break;
                    }
            }
        }

        private void mrsMeisai_CellLeave(object sender, GrapeCity.Win.MultiRow.CellEventArgs e)
        {
        }

        /// <summary>
        /// On success the row is redrawn from the array, which can normalise the value the user
        /// typed, and the totals are recomputed. On failure the edit is cancelled so the user stays
        /// in the cell, except while the form is closing.
        /// </summary>
        private void mrsMeisai_CellValidating(object sender, GrapeCity.Win.MultiRow.CellValidatingEventArgs e)
        {
            // Read before validation, because fncCheckSet_MrsValue can add a grid row.
            int intMRow = mrsMeisai.CurrentRow.Index;
            if (fncCheckSet_MrsValue(sender, e))
            {
                subDisp_MeisaiArray(intMRow);
                subTotal_Mrs();
            }
            else
            {
                if (!mblnChk_Cancel)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Applies one edited cell to the row's entry in gudtMeisai and returns false when the
        /// value must be rejected. JAN and BUMON load master data and can grow the grid. KOSU, DKIN
        /// and UKIN recompute the amounts, and chkDelete stores the delete mark. Other columns pass
        /// without change.
        /// </summary>
        private bool fncCheckSet_MrsValue(object sender, GrapeCity.Win.MultiRow.CellValidatingEventArgs e)
        {
            int intMRow = mrsMeisai.CurrentRow.Index;
            string strDesc = "";

            // 明細配列の行数の拡張
            if (modH0407MT.gudtMeisai.Length <= mrsMeisai.RowCount)
            {
                modH0407MT.gudtMeisai = (clsIDOT.ClsIDOT.Data_M[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(modH0407MT.gudtMeisai, new clsIDOT.ClsIDOT.Data_M[mrsMeisai.RowCount + 5 + 1]);
                modH0407MT.gudtIniValue = (modH0407MT.MasterInfo[])Microsoft.VisualBasic.CompilerServices.Utils.CopyArray(modH0407MT.gudtIniValue, new modH0407MT.MasterInfo[mrsMeisai.RowCount + 5 + 1]);
            }
            switch (mrsMeisai.CurrentCell.Name ?? "")
            {
                case "JAN":
                    {
                        // Zero JAN: the row becomes a department row, BUMON becomes editable, and
                        // the department is validated when that cell is left.
                        long lngWK = Conversions.ToLong(e.FormattedValue);
                        if (lngWK == 0L)
                        {
                            // ＪＡＮが０、部門扱い
                            mrsMeisai[intMRow, "BUMON"].Selectable = true;
                            if (Strings.StrComp(mstrNextFocus, "", Constants.vbTextCompare) == 0)
                            {
                                mstrNextFocus = "BUMON";
                            }

                            mrsMeisai[intMRow, "JAN_NM"].Value = modMessage.gstrMsg部門扱い;
                            // The row held a product before, so its product data is replaced with
                            // an empty record and its master prices are zeroed. The quantity
                            // stays, so the amounts recomputed from the now-zero prices come to
                            // zero.
                            if (0L < modH0407MT.gudtMeisai[intMRow + 1].lngJAN)
                            {
                                mrsMeisai[intMRow, "BUMON_NM"].Value = "";
                                modH0407MT.gobjSYOHN.mudtSYOHN = new clsSYOHN.mclsSYOHN.Data[1];
                                subSet_MeisaiArray(intMRow, modH0407MT.gobjSYOHN.mudtSYOHN[0]);
                                modH0407MT.gudtIniValue[intMRow + 1].decDKIN = 0m;
                                modH0407MT.gudtIniValue[intMRow + 1].decUKIN = 0m;
                                modH0407MT.gudtIniValue[intMRow + 1].decDKINS = 0m;
                                modH0407MT.gudtIniValue[intMRow + 1].decUKINS = 0m;
                            }

                            // Accepted without a product lookup; the BUMON cell decides whether
                            // the row is valid.
                            return true;
                        }
                        else
                        {
                            // 部門

                            mrsMeisai[intMRow, "BUMON"].Selectable = false;
                            // A real JAN locks the BUMON cell, because the department then comes
                            // from the product master.
                            if (!mblnEOS & modH0407MT.gudtMeisai[intMRow + 1].lngJAN != lngWK)
                            {
                                mrsMeisai[intMRow, "EOS"].Value = "";
                            }
                        }

                        // The JAN is checked with the close flag passed in, so the check can run
                        // quietly while the form is closing.
                        if (!modMyTool.fncCheckJAN_Tool(lngWK.ToString(), mblnChk_Cancel))
                        {
                            return false;
                        }

                        // The same JAN on a row without an error mark needs no reload; this keeps
                        // any prices the user has already changed on the row.
                        if (modH0407MT.gudtMeisai[intMRow + 1].lngJAN == lngWK & modH0407MT.gudtMeisai[intMRow + 1].intERR == 0)
                        {
                            return true;
                        }

                        // 商品マスタより部門、消費税区分取得
                        strDesc = fncCell_JAN(intMRow, lngWK);
                        // A non-empty message means the product, its set, its department or its
                        // tax class was rejected, or the row limit was reached.
                        if (Strings.StrComp(strDesc, "", Constants.vbTextCompare) != 0)
                        {
                            if (!mblnChk_Cancel)
                            {
                                MessageBox.Show(strDesc, "確認", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }

                            return false;
                        }

                        // エラー行判定
                        if (mrsMeisai.Rows[intMRow].Cells[0].Style.BackColor == Color.Orange)
                        {
                            ChangeRowColor(intMRow, Color.GreenYellow);
                            modH0407MT.gudtMeisai[intMRow + 1].intERR = 0;
                        }

                        // Valid input in the last, empty row adds a new empty row below it, up to
                        // the slip's row limit.
                        if (intMRow + 1 == mrsMeisai.RowCount && mrsMeisai.RowCount <= modH0407MT.gintMAX伝票行)
                        {
                            mrsMeisai.RowCount += 1;
                        }

                        break;
                    }

                case "BUMON":
                    {
                        // A zero in the trailing empty row is accepted, so the user can pass
                        // through it without choosing a department.
                        if (intMRow == mrsMeisai.RowCount - 1 && Conversions.ToInteger(e.FormattedValue) == 0)
                        {
                            return true;
                        }

                        // Re-entering the row's current nonzero department skips the lookup, so
                        // the row's existing prices are not reset.
                        if (modH0407MT.gudtMeisai[intMRow + 1].intBUMON == Conversions.ToInteger(e.FormattedValue) && Conversions.ToDecimal(e.FormattedValue) != 0m)
                        {
                            return true;
                        }

                        if (!fncCell_BUMON(intMRow, Conversions.ToInteger(e.FormattedValue)))
                        {
                            return false;
                        }

                        // エラー行判定
                        if (mrsMeisai.Rows[intMRow].Cells[0].Style.BackColor == Color.Orange)
                        {
                            ChangeRowColor(intMRow, Color.GreenYellow);
                            modH0407MT.gudtMeisai[intMRow + 1].intERR = 0;
                        }

                        if (intMRow + 1 == mrsMeisai.RowCount && mrsMeisai.RowCount <= modH0407MT.gintMAX伝票行)
                        {
                            mrsMeisai.RowCount += 1;
                        }

                        break;
                    }

                // Only recomputes the totals; the quantity is not range-checked here.
                case "KOSU":
                    {
                        subCell_KOSU(intMRow, Conversions.ToDecimal(e.FormattedValue));
                        break;
                    }

                case "DKIN":
                    {
                        decimal decDkin = Conversions.ToDecimal(e.FormattedValue);
                        // The price is recomputed only when it differs from the stored one, so the
                        // stored tax-included price is not recalculated by just passing through
                        // the cell.
                        if (modH0407MT.gudtMeisai[intMRow + 1].decDKIN != decDkin)
                        {
                            subCell_DKIN(intMRow, decDkin);
                        }

                        break;
                    }

                case "chkDelete":
                    {
                        // Stores 1 for a marked row and 0 otherwise; marked rows are left out of
                        // the totals and shown in gray.
                        modH0407MT.gudtMeisai[intMRow + 1].intchkDelete = Conversions.ToBoolean(e.FormattedValue) ? 1 : 0;
                        break;
                    }

                case "UKIN":
                    {
                        decimal decUkin = Conversions.ToDecimal(e.FormattedValue);
                        if (modH0407MT.gudtMeisai[intMRow + 1].decUKIN != decUkin)
                        {
                            subCell_UKIN(intMRow, decUkin);
                        }

                        break;
                    }
            }

            return true;
        }

        /// <summary>
        /// Loads the product for a JAN on a grid row and fills the row's name, department, prices
        /// and stock display. Returns an empty string on success or the message to show. The row
        /// limit is checked first, then the product, its set components, its department and its tax
        /// class, in that order.
        /// </summary>
        private string fncCell_JAN(int intMRow, long lngJan)
        {
            int intTenpo;
            string Desc = "";

            // 上限を超える行は合計にもセットのバラにも入らない
            if (modH0407MT.gintMAX伝票行 <= intMRow)
            {
                return modMessage.gstrMsg明細行数超過;
            }

            // 商品マスタ取得
            intTenpo = modMyTool.fncCheck_CInt(txtTenpo.Text);
            modH0407MT.gobjSYOHN.mudtSYOHN = new clsSYOHN.mclsSYOHN.Data[1];
            modH0407MT.gobjSYOHN.mudtSYOHN[0].mintKAISYA = modH0407MT.gintIni会社;
            modH0407MT.gobjSYOHN.mudtSYOHN[0].mintTENPO = intTenpo;
            modH0407MT.gobjSYOHN.mudtSYOHN[0].mlngCD = lngJan;
            if (!modH0407MT.gobjSYOHN.fnc商品_get())
            {
                return modMessage.gstrMsg商品未登録;
            }

            // 未登録、放棄済み商品JANをチェック
            if (modH0407MT.gobjSYOHN.mudtSYOHN[0].mintDELDATE != 0)
            {
                return modMessage.gstrMsg商品未登録;
            }

            mrsMeisai[intMRow, "JAN_NM"].Value = modH0407MT.gobjSYOHN.mudtSYOHN[0].mstrNM;

            // A set product (SETKUB 1) must have all its components registered before it can be
            // entered; fncCheck_Bara returns the message otherwise.
            if (modH0407MT.gobjSYOHN.mudtSYOHN[0].mintSETKUB == 1)
            {
                Desc = modH0407MT.fncCheck_Bara(intTenpo, lngJan);
                if (Strings.StrComp(Desc, "", Constants.vbTextCompare) != 0)
                {
                    return Desc;
                }
            }

            // 部門マスタ取得
            modH0407MT.gobjBumon.mudtBUMON = new clsBUMON.mclsBUMON.Data[1];
            modH0407MT.gobjBumon.mudtBUMON[0].mintKAISYA = modH0407MT.gintIni会社;
            modH0407MT.gobjBumon.mudtBUMON[0].mintCD = modH0407MT.gobjSYOHN.mudtSYOHN[0].mintBUMON;

            // 未登録、放棄済み部門をチェック
            if (!modH0407MT.gobjBumon.fnc部門_get())
            {
                return modMessage.gstrMsg部門未登録;
            }

            mrsMeisai[intMRow, "BUMON_NM"].Value = modH0407MT.gobjBumon.mudtBUMON[0].mstrNM;

            // 仕入税区分が’９’の場合は部門マスタの値に置き換え
            if (modH0407MT.gobjSYOHN.mudtSYOHN[0].mintSIRTAX == 9)
            {
                modH0407MT.gobjSYOHN.mudtSYOHN[0].mintSIRTAX = modH0407MT.gobjBumon.mudtBUMON[0].mintSIRTAX;
            }

            switch (modH0407MT.gobjSYOHN.mudtSYOHN[0].mintSIRTAX)
            {
                case 0: // 課税非込
                    {
                        break;
                    }

                case 1: // 課税込
                    {
                        break;
                    }

                case 2: // 非課税
                    {
                        break;
                    }

                // An unknown tax class is refused before the row data is written.
                default: // 税区分不正
                    {
                        return modMessage.gstrMsg税区分不正;
                    }
            }

            // The master prices are kept per row so subCell_DKIN and subCell_UKIN can restore the
            // master's tax-included price when the user re-enters the master price.
            modH0407MT.gudtIniValue[intMRow + 1].decDKIN = modH0407MT.gobjSYOHN.mudtSYOHN[0].mdecDKIN;
            modH0407MT.gudtIniValue[intMRow + 1].decUKIN = modH0407MT.gobjSYOHN.mudtSYOHN[0].mdecUKIN;
            modH0407MT.gudtIniValue[intMRow + 1].decDKINS = modH0407MT.gobjSYOHN.mudtSYOHN[0].mdecDKINS;
            modH0407MT.gudtIniValue[intMRow + 1].decUKINS = modH0407MT.gobjSYOHN.mudtSYOHN[0].mdecUKINS;
            // Copies the product into the row array; the row's existing quantity is kept and the
            // amounts are recomputed from it.
            subSet_MeisaiArray(intMRow, modH0407MT.gobjSYOHN.mudtSYOHN[0]);
            // The stock column is filled only when stock display is enabled.
            if (modH0407MT.gblnUseZAIKO)
            {
                if (modH0407MT.gobjSYOHN.mudtSYOHN[0].mintSETKUB == 1)
                {
                    // Set products have no own stock, so a fixed text replaces the count, and the
                    // method returns success right away.
                    mrsMeisai[intMRow, "ZAIKO"].Value = "ｾｯﾄ商品 管理外";
                    return "";
                }

                // With lock 0 the stock on the product record just read is shown; otherwise the
                // stock for this company, store and JAN is fetched separately, and the cell is
                // left empty if that fails.
                if (modH0407MT.gintSyohnTenpoLock == 0)
                {
                    mrsMeisai[intMRow, "ZAIKO"].Value = modH0407MT.gobjSYOHN.mudtSYOHN[0].mdecZKOSU.ToString("###,##0");
                }
                else
                {
                    var withBlock = modH0407MT.gobjSYOHN;
                    withBlock.mintKaisya = modH0407MT.gintIni会社;
                    withBlock.mintTenpo = intTenpo;
                    withBlock.mlngCd = lngJan;
                    if (modH0407MT.gobjSYOHN.Fnc在庫取得())
                    {
                        mrsMeisai[intMRow, "ZAIKO"].Value = modH0407MT.gobjSYOHN.mdecZKOSU.ToString("#,##0");
                    }
                    else
                    {
                        mrsMeisai[intMRow, "ZAIKO"].Value = "";
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Validates a department code typed on a department row and turns the row into a
        /// product-less line of that department. Every failure is gathered into one message; the
        /// row-limit check comes last and replaces any earlier message. The message is shown unless
        /// the form is closing, and the method returns false.
        /// </summary>
        private bool fncCell_BUMON(int intMRow, int intBUMON)
        {
            string Desc = "";
            int intSIRTAX = 0;
            bool blnRet;

            // 部門マスタ取得

            modH0407MT.gobjBumon.mudtBUMON = new clsBUMON.mclsBUMON.Data[1];
            modH0407MT.gobjBumon.mudtBUMON[0].mintKAISYA = modH0407MT.gintIni会社;
            modH0407MT.gobjBumon.mudtBUMON[0].mintCD = intBUMON;

            // 未登録、放棄済み部門をチェック
            blnRet = modH0407MT.gobjBumon.fnc部門_get();
            if (blnRet == true)
            {
                mrsMeisai[intMRow, "BUMON_NM"].Value = modH0407MT.gobjBumon.mudtBUMON[0].mstrNM;
                intSIRTAX = modH0407MT.gobjBumon.mudtBUMON[0].mintSIRTAX;
                // Only tax classes 0, 1 and 2 are accepted; class 9 is not resolved for a
                // department.
                switch (intSIRTAX)
                {
                    case 0:
                        {
                            break;
                        }

                    case 1:
                        {
                            break;
                        }

                    case 2:
                        {
                            break;
                        }

                    default:
                        {
                            Desc = modMessage.gstrMsg税区分不正;
                            break;
                        }
                }
            }
            else
            {
                Desc = modMessage.gstrMsg部門未登録;
            }

            if (modH0407MT.gintMAX伝票行 <= intMRow)
            {
                Desc = modMessage.gstrMsg明細行数超過;
            }

            if (Strings.StrComp(Desc, "", Constants.vbTextCompare) != 0)
            {
                if (!mblnChk_Cancel)
                {
                    MessageBox.Show(Desc, "確認", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                return false;
            }

            // 商品マスタ情報に設定
            modH0407MT.gobjSYOHN.mudtSYOHN = new clsSYOHN.mclsSYOHN.Data[1];
            modH0407MT.gobjSYOHN.mudtSYOHN[0].mintSIRTAX = intSIRTAX;
            modH0407MT.gobjSYOHN.mudtSYOHN[0].mintBUMON = modH0407MT.gobjBumon.mudtBUMON[0].mintCD;
            modH0407MT.gobjSYOHN.mudtSYOHN[0].mintITAK = modH0407MT.gobjBumon.mudtBUMON[0].mintIKUBN;
            subSet_MeisaiArray(intMRow, modH0407MT.gobjSYOHN.mudtSYOHN[0]);
            // Zeroed master prices mean any price typed later on a department row is always
            // converted through fncGet税込額.
            modH0407MT.gudtIniValue[intMRow + 1].decDKIN = 0m;
            modH0407MT.gudtIniValue[intMRow + 1].decUKIN = 0m;
            modH0407MT.gudtIniValue[intMRow + 1].decDKINS = 0m;
            modH0407MT.gudtIniValue[intMRow + 1].decUKINS = 0m;
            return true;
        }

        /// <summary>
        /// Stores the quantity and recomputes the four row totals as price times quantity rounded
        /// to whole units. Cost totals use gintRound原価 and sales totals use gintRound売価, for
        /// example price 33.5 × quantity 3 = 100.5, rounded by the cost setting.
        /// </summary>
        private void subCell_KOSU(int intMRow, decimal decKOSU)
        {
            // 数量セット
            int Index = intMRow + 1;
            var withBlock = modH0407MT.gudtMeisai;
            withBlock[Index].decKOSU = decKOSU;
            withBlock[Index].decDKEI = modMyTool.fncRound(withBlock[Index].decDKIN * withBlock[Index].decKOSU, 0, modH0407MT.gintRound原価);
            withBlock[Index].decDKEIS = modMyTool.fncRound(withBlock[Index].decDKINS * withBlock[Index].decKOSU, 0, modH0407MT.gintRound原価);
            withBlock[Index].decUKEI = modMyTool.fncRound(withBlock[Index].decUKIN * withBlock[Index].decKOSU, 0, modH0407MT.gintRound売価);
            withBlock[Index].decUKEIS = modMyTool.fncRound(withBlock[Index].decUKINS * withBlock[Index].decKOSU, 0, modH0407MT.gintRound売価);
        }

        /// <summary>
        /// Stores a new cost price and derives its tax-included counterpart from the row's tax
        /// class, then recomputes the cost totals with the current quantity.
        /// </summary>
        private void subCell_DKIN(int intMRow, decimal decDKINN)
        {
            int intDate;

            // Ｄ金額セット
            int Index = intMRow + 1;
            // The slip date is passed to the tax calculation, so the tax-included price depends on
            // the date in txtSDate.
            intDate = modMyTool.fncCheck_CInt(txtSDate.Text);
            var withBlock = modH0407MT.gudtMeisai;
            withBlock[Index].decDKIN = decDKINN;
            switch (withBlock[Index].intTAXKUBN)
            {
                case 0: // 課税非込
                case 1:
                    {
                        // If the entered price equals the master or loaded price, the stored
                        // tax-included price is reused instead of recalculated, for example master
                        // 100/110 and input 100 gives 110. Any other price is converted with the
                        // rounding setting and the row's department.
                        if (modH0407MT.gudtIniValue[Index].decDKIN == decDKINN)
                        {
                            withBlock[Index].decDKINS = modH0407MT.gudtIniValue[Index].decDKINS;
                        }
                        else
                        {
                            withBlock[Index].decDKINS = modMyTool.fncGet税込額(withBlock[Index].decDKIN, modH0407MT.gint端数処理, withBlock[Index].intBUMON, intDate);
                        }

                        break;
                    }

                // Tax-exempt rows use the same value for both prices; tax classes outside 0 to 2
                // leave the tax-included price unchanged.
                case 2:
                    {
                        // 非課税
                        withBlock[Index].decDKINS = decDKINN;
                        break;
                    }
            }

            withBlock[Index].decDKEI = modMyTool.fncRound(withBlock[Index].decDKIN * withBlock[Index].decKOSU, 0, modH0407MT.gintRound原価);
            withBlock[Index].decDKEIS = modMyTool.fncRound(withBlock[Index].decDKINS * withBlock[Index].decKOSU, 0, modH0407MT.gintRound原価);
        }

        /// <summary>
        /// Same steps as subCell_DKIN for the sales price and the sales totals, rounded with
        /// gintRound売価.
        /// </summary>
        private void subCell_UKIN(int intMRow, decimal decUKINN)
        {
            int intDate;

            // Ｕ金額セット
            int Index = intMRow + 1;
            intDate = modMyTool.fncCheck_CInt(txtSDate.Text);
            var withBlock = modH0407MT.gudtMeisai;
            withBlock[Index].decUKIN = decUKINN;
            switch (withBlock[Index].intTAXKUBN)
            {
                case 0: // 課税非込
                case 1:
                    {
                        // Re-entering the master or loaded sales price restores its stored
                        // tax-included price; any other value is converted for the row's
                        // department and the slip date.
                        if (modH0407MT.gudtIniValue[Index].decUKIN == decUKINN)
                        {
                            withBlock[Index].decUKINS = modH0407MT.gudtIniValue[Index].decUKINS;
                        }
                        else
                        {
                            withBlock[Index].decUKINS = modMyTool.fncGet税込額(withBlock[Index].decUKIN, modH0407MT.gint端数処理, withBlock[Index].intBUMON, intDate);
                        }

                        break;
                    }

                case 2:
                    {
                        // 非課税
                        withBlock[Index].decUKINS = decUKINN;
                        break;
                    }
            }

            withBlock[Index].decUKEI = modMyTool.fncRound(withBlock[Index].decUKIN * withBlock[Index].decKOSU, 0, modH0407MT.gintRound売価);
            withBlock[Index].decUKEIS = modMyTool.fncRound(withBlock[Index].decUKINS * withBlock[Index].decKOSU, 0, modH0407MT.gintRound売価);
        }

        private void subSet_MeisaiArray(int intMRow, clsSYOHN.mclsSYOHN.Data udtSYOHN)
        {
            // 配列に設定
            int Index = intMRow + 1;
            var withBlock = modH0407MT.gudtMeisai;
            withBlock[Index].intLine = intMRow + 1;
            withBlock[Index].intMKUBN = udtSYOHN.mintSETKUB;
            withBlock[Index].intBGYO = 0;
            withBlock[Index].lngTANTO = modMyTool.fncCheck_CLng(txtTanto.Text);
            withBlock[Index].intSIIRE = udtSYOHN.mintSIIRE;
            withBlock[Index].intMAKER = udtSYOHN.mintMAKER;
            withBlock[Index].intBUMON = udtSYOHN.mintBUMON;
            withBlock[Index].intABUMON = 0;
            withBlock[Index].lngJAN = udtSYOHN.mlngCD;
            withBlock[Index].intITAK = udtSYOHN.mintITAK;
            withBlock[Index].intTAXKUBN = udtSYOHN.mintSIRTAX;
            withBlock[Index].decDKIN = udtSYOHN.mdecDKIN;
            withBlock[Index].decDKINS = udtSYOHN.mdecDKINS;
            withBlock[Index].decUKIN = udtSYOHN.mdecUKIN;
            withBlock[Index].decUKINS = udtSYOHN.mdecUKINS;
            withBlock[Index].decDKEI = modMyTool.fncRound(withBlock[Index].decDKIN * withBlock[Index].decKOSU, 0, modH0407MT.gintRound原価);
            withBlock[Index].decDKEIS = modMyTool.fncRound(withBlock[Index].decDKINS * withBlock[Index].decKOSU, 0, modH0407MT.gintRound原価);
            withBlock[Index].decUKEI = modMyTool.fncRound(withBlock[Index].decUKIN * withBlock[Index].decKOSU, 0, modH0407MT.gintRound売価);
            withBlock[Index].decUKEIS = modMyTool.fncRound(withBlock[Index].decUKINS * withBlock[Index].decKOSU, 0, modH0407MT.gintRound売価);
            withBlock[Index].intFRKUBN = modMyTool.fncCheck_CInt(txt振替種別.Text);
            // SKUBN and ZKOSIN are reset only for a new slip or for rows added beyond those read
            // from a saved slip; rows that were loaded keep their values.
            if (modH0407MT.genmMode == modH0407MT.処理Mode.新規 | intMRow >= modH0407MT.gintReadMax)
            {
                withBlock[Index].intSKUBN = 0;
                withBlock[Index].intZKOSIN = 0;
            }
            withBlock[Index].intNDATE = modMyTool.fncCheck_CInt(txtSDate.Text);
        }


        /// <summary>
        /// Writes the row's array values back to the grid cells, so the cells show the stored and
        /// computed values after validation.
        /// </summary>
        private void subDisp_MeisaiArray(int intMRow)
        {
            // 明細情報を配列からセット
            int Index = intMRow + 1;
            var withBlock = modH0407MT.gudtMeisai;
            mrsMeisai[intMRow, "JAN"].Value = withBlock[Index].lngJAN;
            mrsMeisai[intMRow, "KOSU"].Value = withBlock[Index].decKOSU;
            mrsMeisai[intMRow, "BUMON"].Value = withBlock[Index].intBUMON;
            // Cost columns are written only when cost display is on, matching the columns hidden
            // at load time.
            if (0 < modH0407MT.gintIni下代表示)
            {
                mrsMeisai[intMRow, "DKIN"].Value = withBlock[Index].decDKIN;
                mrsMeisai[intMRow, "DKEI"].Value = withBlock[Index].decDKEI;
            }

            mrsMeisai[intMRow, "UKIN"].Value = withBlock[Index].decUKIN;
            mrsMeisai[intMRow, "UKEI"].Value = withBlock[Index].decUKEI;
            SetForeColor(intMRow);
        }

        /// <summary>
        /// Shows a slip just read into gudtMeisai. It sizes the grid to the record count plus one
        /// empty row, looks up each product's name and stock for the slip's company and store, and
        /// records baseline values for each row.
        /// </summary>
        private void subDisp_MrsGrid(clsIDOT.ClsIDOT.Data_Key udtkey, int intReadMax)
        {
            // データを配列から表示
            modH0407MT.gobjSYOHN.mudtSYOHN = new clsSYOHN.mclsSYOHN.Data[1];
            mrsMeisai.RowCount = intReadMax + 1;
            for (int i = 1, loopTo = intReadMax; i <= loopTo; i++)
            {
                int Index = i - 1;
                // Renumbers the lines by array position, so element i is line i and grid row i-1.
                modH0407MT.gudtMeisai[i].intLine = i;
                mrsMeisai[Index, "JAN"].Value = modH0407MT.gudtMeisai[i].lngJAN;
                mrsMeisai[Index, "BUMON"].Value = modH0407MT.gudtMeisai[i].intBUMON;
                mrsMeisai[Index, "KOSU"].Value = modH0407MT.gudtMeisai[i].decKOSU;
                mrsMeisai[Index, "UKIN"].Value = modH0407MT.gudtMeisai[i].decUKIN;
                mrsMeisai[Index, "UKEI"].Value = modH0407MT.gudtMeisai[i].decUKEI;
                mrsMeisai[Index, "BUMON_NM"].Value = modMyMF_IndexGet.fncGetNM_MyTable(modMyMF_IndexGet.gdtbBUMON, modH0407MT.gudtMeisai[i].intBUMON);
                if (0L < modH0407MT.gudtMeisai[i].lngJAN)
                {
                    // 商品マスタから商品名称取得
                    modH0407MT.gobjSYOHN.mudtSYOHN[0].mintKAISYA = udtkey.intKAISYA;
                    modH0407MT.gobjSYOHN.mudtSYOHN[0].mintTENPO = udtkey.intTENPO;
                    modH0407MT.gobjSYOHN.mudtSYOHN[0].mlngCD = modH0407MT.gudtMeisai[i].lngJAN;
                    bool blnRet = modH0407MT.gobjSYOHN.fnc商品_get();
                    // A product that cannot be read, or that has a nonzero mintDELDATE, keeps its
                    // row but shows the not-registered message as its name.
                    if (blnRet == true && modH0407MT.gobjSYOHN.mudtSYOHN[0].mintDELDATE == 0)
                    {
                        mrsMeisai[Index, "JAN_NM"].Value = modH0407MT.gobjSYOHN.mudtSYOHN[0].mstrNM;
                        if (modH0407MT.gblnUseZAIKO)
                        {
                            if (modH0407MT.gobjSYOHN.mudtSYOHN[0].mintSETKUB == 1)
                            {
                                mrsMeisai[Index, "ZAIKO"].Value = "ｾｯﾄ商品 管理外";
                            }
                            else if (modH0407MT.gintSyohnTenpoLock == 0)
                            {
                                mrsMeisai[Index, "ZAIKO"].Value = modH0407MT.gobjSYOHN.mudtSYOHN[0].mdecZKOSU.ToString("###,##0");
                            }
                            else
                            {
                                var withBlock = modH0407MT.gobjSYOHN;
                                withBlock.mintKaisya = modH0407MT.gintIni会社;
                                withBlock.mintTenpo = udtkey.intTENPO;
                                withBlock.mlngCd = modH0407MT.gudtMeisai[i].lngJAN;
                                if (modH0407MT.gobjSYOHN.Fnc在庫取得())
                                {
                                    mrsMeisai[Index, "ZAIKO"].Value = modH0407MT.gobjSYOHN.mdecZKOSU.ToString("#,##0");
                                }
                                else
                                {
                                    mrsMeisai[Index, "ZAIKO"].Value = "";
                                }
                            }
                        }
                    }
                    else
                    {
                        mrsMeisai[Index, "JAN_NM"].Value = modMessage.gstrMsg商品未登録;
                    }

                    // Product rows keep their department locked; department rows (JAN 0) keep
                    // BUMON editable.
                    mrsMeisai[Index, "BUMON"].Selectable = false;
                }
                else
                {
                    // 部門扱い
                    mrsMeisai[Index, "JAN_NM"].Value = modMessage.gstrMsg部門扱い;
                }

                if (0 < modH0407MT.gintIni下代表示)
                {
                    mrsMeisai[Index, "DKIN"].Value = modH0407MT.gudtMeisai[i].decDKIN;
                    mrsMeisai[Index, "DKEI"].Value = modH0407MT.gudtMeisai[i].decDKEI;
                }

                // Rows saved with error mark 99999999 are shown orange until a valid JAN or
                // department is entered in them.
                if (modH0407MT.gudtMeisai[i].intERR == 99999999)
                {
                    ChangeRowColor(Index, Color.Orange);
                }

                SetForeColor(Index);

                // 配列情報に置き換えた追加行の金額を設定
                modH0407MT.gudtIniValue[i].decDKIN = modH0407MT.gudtMeisai[i].decDKIN;
                modH0407MT.gudtIniValue[i].decDKINS = modH0407MT.gudtMeisai[i].decDKINS;
                modH0407MT.gudtIniValue[i].decUKIN = modH0407MT.gudtMeisai[i].decUKIN;
                modH0407MT.gudtIniValue[i].decUKINS = modH0407MT.gudtMeisai[i].decUKINS;
                // Snapshot of JAN, quantity and totals as loaded, kept on the row before any
                // edits.
                modH0407MT.gudtMeisai[i].lngJan_Old = modH0407MT.gudtMeisai[i].lngJAN;
                modH0407MT.gudtMeisai[i].decZKOSU_Old = modH0407MT.gudtMeisai[i].decKOSU;
                modH0407MT.gudtMeisai[i].decZDKEI_Old = modH0407MT.gudtMeisai[i].decDKEI;
                modH0407MT.gudtMeisai[i].decZUKEI_Old = modH0407MT.gudtMeisai[i].decUKEI;
            }

            GrapeCity.Win.MultiRow.SelectionActions.MoveToFirstCell.Execute(mrsMeisai);
        }

        /// <summary>
        /// Sums quantity and totals over every grid row except the last, empty one, skipping rows
        /// marked for deletion, and shows the quantity, cost and sales totals.
        /// </summary>
        private void subTotal_Mrs()
        {
            decimal decKosu;
            decimal decDkei;
            decimal decDkeiS;
            decimal decUkei;
            decimal decUkeiS;
            decKosu = 0m;
            decDkei = 0m;
            decDkeiS = 0m;
            decUkei = 0m;
            decUkeiS = 0m;
            int intKey = 0;
            int intMRow, Index;
            // RowCount - 2 is the last data row; with only the empty row the loop does not run and
            // every total shows 0.
            var loopTo = mrsMeisai.RowCount - 2;
            for (intMRow = intKey; intMRow <= loopTo; intMRow++)
            {
                Index = intMRow + 1;
                if (modH0407MT.gudtMeisai[Index].intchkDelete == 0)
                {
                    var withBlock = modH0407MT.gudtMeisai;
                    decKosu = decKosu + withBlock[Index].decKOSU;
                    decDkei = decDkei + withBlock[Index].decDKEI;
                    decDkeiS = decDkeiS + withBlock[Index].decDKEIS;
                    decUkei = decUkei + withBlock[Index].decUKEI;
                    decUkeiS = decUkeiS + withBlock[Index].decUKEIS;
                }
            }

            // With decimal quantities enabled the quantity total is shown with two decimals, for
            // example 12.5 shows as 12.50.
            if (modH0407MT.gbln数量小数桁)
            {
                lblTkosu.Text = Strings.Format(decKosu, "##,###,###,##0.00");
            }
            else
            {
                lblTkosu.Text = Strings.Format(decKosu, "##,###,###,##0");
            }

            lblTDkei.Text = Strings.Format(decDkei, "##,###,###,##0");
            lblTUkei.Text = Strings.Format(decUkei, "##,###,###,##0");
        }

        /// <summary>
        /// Prepares the slip for saving. It fills gobjIDOTZ's key from the header, puts the memo on
        /// the first undeleted row and sets the print flag on every row. Each set product with a
        /// nonzero quantity is expanded into component rows. Returns a negative value when a
        /// component is missing; otherwise it returns the component count of the last set expanded,
        /// or 0 when there is none.
        /// </summary>
        private int fncMake振替Data(modH0407MT.処理Mode enmMode)
        {
            // 振替データ補完
            bool Log = false;
            int intRowCnt;
            int intMBRowCnt;
            int intPrint;
            int intRet = 0;
            intRowCnt = 0;
            var udtMB_RowList = new List<clsIDOT.ClsIDOT.Data_M>();
            intPrint = 0;
            if (chkPrint.Checked)
            {
                intPrint = 1;
            }

            var withBlock = modH0407MT.gobjIDOTZ;
            withBlock.mudtKey.intKAISYA = modH0407MT.gintIni会社;
            withBlock.mudtKey.intS_DATE = modMyTool.fncCheck_CInt(txtSDate.Text);
            withBlock.mudtKey.intTENPO = modMyTool.fncCheck_CInt(txtTenpo.Text);
            // The combo index plus F検索 gives the transfer kind: index 0 is 1 and index 1 is 2.
            withBlock.mudtKey.intKUBN = cboKUBUN.SelectedIndex + F検索;
            withBlock.mudtKey.intATEN = 0;
            withBlock.mudtKey.intDDATE = modMyTool.fncCheck_CInt(txtDDate.Text);
            withBlock.mudtKey.intDENP = modMyTool.fncCheck_CInt(txtDenp.Text);
            Log = false;
            // The empty last grid row is excluded.
            var loopTo = mrsMeisai.RowCount - 2;
            for (intRowCnt = 0; intRowCnt <= loopTo; intRowCnt++)
            {
                intMBRowCnt = intRowCnt + 1;
                if (modH0407MT.gudtMeisai[intMBRowCnt].intchkDelete == 0)
                {
                    // Only the first row not marked for deletion carries the memo; it is trimmed
                    // at the end.
                    if (!Log)
                    {
                        // 先頭の明細行に備考をセット
                        modH0407MT.gudtMeisai[intMBRowCnt].strMEMO = txtBiko.Text.TrimEnd();
                        Log = true;
                    }

                    if (modH0407MT.gudtMeisai[intMBRowCnt].intMKUBN == 1 & modH0407MT.gudtMeisai[intMBRowCnt].decKOSU != 0m)
                    {
                        // The component list is shared across all set rows; a missing component
                        // stops the loop and the caller shows a warning.
                        intRet = fncAdd移動バラ(modH0407MT.gudtMeisai[intMBRowCnt],  ref udtMB_RowList);
                        if (intRet < 0)
                        {
                            break;
                        }
                    }
                }

                // Set on every row up to the last data row, including deleted rows and rows after
                // a stop.
                modH0407MT.gudtMeisai[intMBRowCnt].intDENPR = intPrint;
            }

            // Detail rows go over as the whole gudtMeisai array. Component rows are copied
            // starting at element 1, leaving element 0 as a default record.
            modH0407MT.gobjIDOTZ.mudtM = new clsIDOT.ClsIDOT.Data_M[modH0407MT.gudtMeisai.Length + 1];
            modH0407MT.gobjIDOTZ.mudtMB = new clsIDOT.ClsIDOT.Data_M[udtMB_RowList.Count + 1];
            modH0407MT.gobjIDOTZ.mudtM = modH0407MT.gudtMeisai;
            udtMB_RowList.CopyTo(modH0407MT.gobjIDOTZ.mudtMB, 1);
            return intRet;
        }

        /// <summary>
        /// Fills the transfer-kind combo, sets both dates to today in yyyyMMdd form, hides the cost
        /// columns and total when cost display is off, and starts an empty slip.
        /// </summary>
        private void frmH0407MT_Load(object sender, EventArgs e)
        {
            cboKUBUN.Items.AddRange(new object[] { "1:振替出", "2:振替入" });
            cboKUBUN.SelectedIndex = 0;
            txtSDate.Text = Strings.Format(DateAndTime.Today, "yyyyMMdd");
            txtDDate.Text = txtSDate.Text;
            // 下代非表示
            if (modH0407MT.gintIni下代表示 == 0)
            {
                mrsMeisai.Columns["DKIN"].Visible = false;
                mrsMeisai.Columns["DKEI"].Visible = false;
                lblTDkei.Visible = false;
            }

            subInit_Meisai();
        }

        // 新規伝票の準備
        private void subInit_Meisai()
        {
            // Two elements: element 0 and element 1 for the single empty grid row.
            modH0407MT.gudtMeisai = new clsIDOT.ClsIDOT.Data_M[2];
            modH0407MT.gudtIniValue = new modH0407MT.MasterInfo[2];
            modH0407MT.genmMode = modH0407MT.処理Mode.新規;
            // Zero rows read means every row counts as added in subSet_MeisaiArray.
            modH0407MT.gintReadMax = 0;
            mrsMeisai.Rows.Clear();
            mrsMeisai.RowCount = 1;
            subTotal_Mrs();
        }

        /// <summary>
        /// The editing control can be reused between cells, so the handler is removed before it is
        /// added; otherwise one double-click would open the lookup once per earlier attach.
        /// </summary>
        private void mrsMeisai_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            e.Control.DoubleClick -= EditingControl_DoubleClick;
            e.Control.DoubleClick += EditingControl_DoubleClick;
        }

        // マスタ検索（5:部門）。選んだコード、取消は -1
        private int fnc検索ByMasterGet(int intMaster, object objKey)
        {
            if (intMaster != 5)
            {
                return -1;
            }

            // Builds a temporary modal list of departments in the order of gdtbBUMON's rows, so
            // the selected list index is also the row index used for the code.
            using (var frm = new Form { Text = "部門検索", StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(260, 300) })
            {
                var lst = new ListBox { Name = "lstBUMON", Dock = DockStyle.Fill };
                foreach (System.Data.DataRow row in modMyMF_IndexGet.gdtbBUMON.Rows)
                {
                    lst.Items.Add(Conversions.ToString(row["cd"]) + " " + Conversions.ToString(row["nm"]));
                }

                var btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                var btnCancel = new Button { Text = "取消", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
                // Double-clicking an entry closes the dialog with OK, the same as pressing the
                // button.
                lst.DoubleClick += (s, ev) => frm.DialogResult = DialogResult.OK;
                frm.Controls.AddRange(new Control[] { lst, btnOK, btnCancel });
                frm.AcceptButton = btnOK;
                frm.CancelButton = btnCancel;
                // Cancel, closing the dialog, or OK with nothing selected all return -1.
                if (frm.ShowDialog(this) != DialogResult.OK || lst.SelectedIndex < 0)
                {
                    return -1;
                }

                return Conversions.ToInteger(modMyMF_IndexGet.gdtbBUMON.Rows[lst.SelectedIndex]["cd"]);
            }
        }

        // 行全体の背景色
        private void ChangeRowColor(int intMRow, Color color)
        {
            foreach (DataGridViewCell cell in mrsMeisai.Rows[intMRow].Cells)
            {
                cell.Style.BackColor = color;
            }
        }

        // 行の文字色（削除行は灰色）
        private void SetForeColor(int intMRow)
        {
            // The delete flag is read from the array element for the row (row + 1).
            Color color = modH0407MT.gudtMeisai[intMRow + 1].intchkDelete == 0 ? Color.Black : Color.Gray;
            foreach (DataGridViewCell cell in mrsMeisai.Rows[intMRow].Cells)
            {
                cell.Style.ForeColor = color;
            }
        }

        // セット商品のバラ明細を追加し、その件数を返す。バラが商品マスタになければ -1
        private int fncAdd移動バラ(clsIDOT.ClsIDOT.Data_M udtM, ref List<clsIDOT.ClsIDOT.Data_M> udtMB_RowList)
        {
            // A separate product object is used so the shared gobjSYOHN record is not overwritten
            // while components are read.
            var objSYOHN = new clsSYOHN.mclsSYOHN(modH0407MT.gobjCommDB);
            int intCnt = 0;
            // Each component row starts as a copy of the set row (the struct is copied) and then
            // takes the component's product codes and prices, with line numbers 1, 2, 3 and so on
            // in the component order.
            foreach (System.Data.DataRow row in modH0407MT.fncGetBara(udtM.lngJAN).Rows)
            {
                if (!modH0407MT.fncGetBara商品(objSYOHN, modH0407MT.gobjIDOTZ.mudtKey.intTENPO, row))
                {
                    // Components already added stay in the list, but the caller stops and saves
                    // nothing.
                    return -1;
                }

                var udtSYOHN = objSYOHN.mudtSYOHN[0];
                var udtB = udtM;
                intCnt += 1;
                udtB.intBGYO = intCnt;
                udtB.intMKUBN = udtSYOHN.mintSETKUB;
                udtB.lngJAN = udtSYOHN.mlngCD;
                udtB.intBUMON = udtSYOHN.mintBUMON;
                udtB.intTAXKUBN = udtSYOHN.mintSIRTAX;
                udtB.intSIIRE = udtSYOHN.mintSIIRE;
                udtB.intMAKER = udtSYOHN.mintMAKER;
                udtB.intITAK = udtSYOHN.mintITAK;
                udtB.decDKIN = udtSYOHN.mdecDKIN;
                udtB.decDKINS = udtSYOHN.mdecDKINS;
                udtB.decUKIN = udtSYOHN.mdecUKIN;
                udtB.decUKINS = udtSYOHN.mdecUKINS;
                // Component quantity is the set quantity times the component count, for example 2
                // sets of 6 gives 12, and its totals are rounded like the main rows.
                udtB.decKOSU = udtM.decKOSU * Conversions.ToDecimal(row["kosu"]);
                udtB.decDKEI = modMyTool.fncRound(udtB.decDKIN * udtB.decKOSU, 0, modH0407MT.gintRound原価);
                udtB.decDKEIS = modMyTool.fncRound(udtB.decDKINS * udtB.decKOSU, 0, modH0407MT.gintRound原価);
                udtB.decUKEI = modMyTool.fncRound(udtB.decUKIN * udtB.decKOSU, 0, modH0407MT.gintRound売価);
                udtB.decUKEIS = modMyTool.fncRound(udtB.decUKINS * udtB.decKOSU, 0, modH0407MT.gintRound売価);
                udtMB_RowList.Add(udtB);
            }

            return intCnt;
        }

        // 登録
        private void btn登録_Click(object sender, EventArgs e)
        {
            // Commits the cell being edited first so its validation updates the arrays; if
            // validation rejects it, nothing is saved.
            if (!mrsMeisai.EndEdit())
            {
                return;
            }

            // A negative result means a set component is missing from the product master.
            if (fncMake振替Data(modH0407MT.genmMode) < 0)
            {
                if (!mblnChk_Cancel)
                {
                    MessageBox.Show(modMessage.gstrMsgバラ未登録, "確認", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                return;
            }

            // After the save the form always starts a new, empty slip.
            modH0407MT.gobjIDOTZ.fnc振替_upd();
            subInit_Meisai();
        }

        // 終了
        private void btn終了_Click(object sender, EventArgs e)
        {
            // Set before Close so cell validation during closing neither warns nor keeps focus.
            mblnChk_Cancel = true;
            Close();
        }

        // 伝票番号の伝票を読込。なければ新規伝票
        private void txtDenp_Leave(object sender, EventArgs e)
        {
            // Reads the slip by company, store and slip number. fnc振替_get returns its row count,
            // and the rows are read from mudtM from element 1.
            var withBlock = modH0407MT.gobjIDOTZ;
            withBlock.mudtKey.intKAISYA = modH0407MT.gintIni会社;
            withBlock.mudtKey.intTENPO = modMyTool.fncCheck_CInt(txtTenpo.Text);
            withBlock.mudtKey.intDENP = modMyTool.fncCheck_CInt(txtDenp.Text);
            int intCnt = withBlock.fnc振替_get();
            // Entering a number that does not exist while already on a new slip keeps what has
            // been entered so far.
            if (intCnt == 0 && modH0407MT.genmMode == modH0407MT.処理Mode.新規)
            {
                return;
            }

            // Otherwise the current entry is discarded; with zero rows the form stays a new, empty
            // slip.
            subInit_Meisai();
            if (intCnt == 0)
            {
                return;
            }

            // Copies elements 0 to intCnt and leaves one extra element for the empty grid row, for
            // example 3 rows read gives an array of 5.
            modH0407MT.gudtMeisai = new clsIDOT.ClsIDOT.Data_M[intCnt + 2];
            Array.Copy(withBlock.mudtM, modH0407MT.gudtMeisai, intCnt + 1);
            modH0407MT.gudtIniValue = new modH0407MT.MasterInfo[intCnt + 2];
            modH0407MT.gintReadMax = intCnt;
            // Edit mode plus gintReadMax keep SKUBN and ZKOSIN on the loaded rows when they are
            // edited again.
            modH0407MT.genmMode = modH0407MT.処理Mode.修正;
            txtSDate.Text = withBlock.mudtKey.intS_DATE.ToString();
            txtDDate.Text = withBlock.mudtKey.intDDATE.ToString();
            // The inverse of the mapping used when saving: kind 2 selects combo index 1.
            cboKUBUN.SelectedIndex = withBlock.mudtKey.intKUBN - F検索;
            // Header fields are restored from the first detail row, where the memo, print flag,
            // transfer type and staff were stored.
            txtBiko.Text = withBlock.mudtM[1].strMEMO;
            chkPrint.Checked = withBlock.mudtM[1].intDENPR == 1;
            txt振替種別.Text = withBlock.mudtM[1].intFRKUBN.ToString();
            txtTanto.Text = withBlock.mudtM[1].lngTANTO.ToString();
            subDisp_MrsGrid(withBlock.mudtKey, intCnt);
            subTotal_Mrs();
        }
    }
}
