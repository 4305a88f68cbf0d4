/*
 * Holds one transfer slip in memory: mudtKey has the header columns shared by every line, and
 * mudtM and mudtMB hold the detail and set-component lines from index 1, with index 0 unused.
 * fnc振替_get loads the bgyo 0 lines of a slip from idot. fnc振替_upd deletes every idot row with the
 * same company, store and slip number, then inserts the kept lines, all in one transaction. Rows
 * are written by matching struct field names, minus their prefix, to idot's columns.
 */
using System.Collections.Generic;
using System.Data;
using clsCommDB;

namespace clsIDOT
{
    // 異動（振替伝票）データ
    public class ClsIDOT
    {
        public struct Data_Key
        {
            public int intKAISYA;
            public int intTENPO;
            public int intS_DATE;
            public int intKUBN;
            public int intATEN;
            public int intDDATE;
            public int intDENP;
        }

        public struct Data_M
        {
            public int intLine;
            public int intBGYO;
            public long lngJAN;
            public int intMKUBN;
            public long lngTANTO;
            public int intSIIRE;
            public int intMAKER;
            public int intBUMON;
            public int intABUMON;
            public int intITAK;
            public int intTAXKUBN;
            public decimal decKOSU;
            public decimal decDKIN;
            public decimal decDKINS;
            public decimal decUKIN;
            public decimal decUKINS;
            public decimal decDKEI;
            public decimal decDKEIS;
            public decimal decUKEI;
            public decimal decUKEIS;
            public int intFRKUBN;
            public int intSKUBN;
            public int intZKOSIN;
            public int intNDATE;
            public int intERR;
            public string strMEMO;
            public int intDENPR;
            // 画面のみ（保存しない）
            public int intchkDelete;
            public long lngJan_Old;
            public decimal decZKOSU_Old;
            public decimal decZDKEI_Old;
            public decimal decZUKEI_Old;
        }

        public Data_Key mudtKey;
        public Data_M[] mudtM = new Data_M[1];
        // セット商品のバラ明細（1 始まり）
        public Data_M[] mudtMB = new Data_M[1];
        private readonly mclsCommDB mobjDB;

        public ClsIDOT(mclsCommDB objDB)
        {
            mobjDB = objDB;
        }

        // mudtKey の会社、店舗、伝票番号の伝票を mudtKey、mudtM[1..n] に読込み、n を返す
        public int fnc振替_get()
        {
            var dtb = mobjDB.fncGetTable("SELECT * FROM idot WHERE kaisya = @p0 AND tenpo = @p1 AND denp = @p2 AND bgyo = 0 ORDER BY line", mudtKey.intKAISYA, mudtKey.intTENPO, mudtKey.intDENP);
            // Sized rows + 1 so that lines sit at 1..n; with no rows only the unused slot 0
            // remains and mudtKey is left as the caller set it.
            mudtM = new Data_M[dtb.Rows.Count + 1];
            for (int i = 1; i <= dtb.Rows.Count; i++)
            {
                mudtM[i] = mclsCommDB.fncRowToData(dtb.Rows[i - 1], new Data_M());
            }

            if (0 < dtb.Rows.Count)
            {
                // The other header fields, such as dates and 区分, are taken from the first line
                // only.
                mudtKey = mclsCommDB.fncRowToData(dtb.Rows[0], mudtKey);
            }

            return dtb.Rows.Count;
        }

        // 同じ会社、店舗、伝票番号の伝票を置き換えて書込み（削除行を除く明細とバラ明細）
        public void fnc振替_upd()
        {
            // LIMIT 0 returns no rows but still gives idot's columns, so subInsert writes only the
            // fields that have a column.
            var dtcCol = mobjDB.fncGetTable("SELECT * FROM idot LIMIT 0").Columns;
            mobjDB.subBeginTrans();
            try
            {
                // This delete has no bgyo condition, so it removes every row of the slip number,
                // not only the lines fnc振替_get reads.
                mobjDB.fncExecute("DELETE FROM idot WHERE kaisya = @p0 AND tenpo = @p1 AND denp = @p2", mudtKey.intKAISYA, mudtKey.intTENPO, mudtKey.intDENP);
                for (int i = 1; i < mudtM.Length; i++)
                {
                    // intLine 0 marks an unused slot; lines ticked for deletion disappear because
                    // they are not inserted again.
                    if (0 < mudtM[i].intLine && mudtM[i].intchkDelete == 0)
                    {
                        subInsert(dtcCol, mudtM[i]);
                    }
                }

                // Component lines are inserted with no line or delete-flag check.
                for (int i = 1; i < mudtMB.Length; i++)
                {
                    subInsert(dtcCol, mudtMB[i]);
                }

                mobjDB.subEndTrans(true);
            }
            catch
            {
                // The rollback also undoes the delete, so the stored slip stays as it was; the
                // exception then goes on to the caller.
                mobjDB.subEndTrans(false);
                throw;
            }
        }

        private void subInsert(DataColumnCollection dtcCol, Data_M udtM)
        {
            var lstCol = new List<string>();
            var lstVal = new List<object>();
            foreach (object udt in new object[] { mudtKey, udtM })
            {
                foreach (var fld in udt.GetType().GetFields())
                {
                    string strCol = mclsCommDB.fncColName(fld);
                    if (dtcCol.Contains(strCol))
                    {
                        // Only strMEMO can be null here, and it is written as an empty string.
                        lstVal.Add(fld.GetValue(udt) ?? "");
                        lstCol.Add(strCol);
                    }
                }
            }

            var lstPrm = new List<string>();
            for (int i = 0; i < lstCol.Count; i++)
            {
                // Placeholders follow the column order, so lstVal[i] binds to @p{i}; for example,
                // three columns give VALUES (@p0, @p1, @p2).
                lstPrm.Add("@p" + i);
            }

            mobjDB.fncExecute("INSERT INTO idot (" + string.Join(", ", lstCol) + ") VALUES (" + string.Join(", ", lstPrm) + ")", lstVal.ToArray());
        }
    }
}
