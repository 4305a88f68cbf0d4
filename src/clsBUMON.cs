/*
 * Reads one department master record: the caller sets company and code in mudtBUMON[0] and calls
 * fnc部門_get, and on true the other fields of that slot are filled from the bumon row through
 * mclsCommDB.fncRowToData.
 */
using clsCommDB;

namespace clsBUMON
{
    // 部門マスタ
    public class mclsBUMON
    {
        public struct Data
        {
            public int mintKAISYA;
            public int mintCD;
            public string mstrNM;
            public int mintSIRTAX;
            public int mintIKUBN;
        }

        public Data[] mudtBUMON = new Data[1];
        private readonly mclsCommDB mobjDB;

        public mclsBUMON(mclsCommDB objDB)
        {
            mobjDB = objDB;
        }

        // mudtBUMON[0] の会社、コードで読込。未登録、削除済みは false
        public bool fnc部門_get()
        {
            var dtb = mobjDB.fncGetTable("SELECT * FROM bumon WHERE kaisya = @p0 AND cd = @p1 AND deldate = 0", mudtBUMON[0].mintKAISYA, mudtBUMON[0].mintCD);
            if (dtb.Rows.Count == 0)
            {
                return false;
            }

            // Each field is matched to a column by its name without the prefix (mintKAISYA matches
            // kaisya); a NULL in a column mapped to a numeric field makes the conversion throw.
            mudtBUMON[0] = mclsCommDB.fncRowToData(dtb.Rows[0], mudtBUMON[0]);
            return true;
        }
    }
}
