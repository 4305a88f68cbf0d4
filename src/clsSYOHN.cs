/*
 * Reads item master rows and stock per store. fnc商品_get is keyed by the company, store and code
 * set in mudtSYOHN[0] and fills the rest of that slot. Fnc在庫取得 uses the separate mintKaisya,
 * mintTenpo and mlngCd fields and leaves the zaiko quantity in mdecZKOSU. Both return false when
 * no row matches.
 */
using clsCommDB;
using Microsoft.VisualBasic.CompilerServices;

namespace clsSYOHN
{
    // 商品マスタ
    public class mclsSYOHN
    {
        public struct Data
        {
            public int mintKAISYA;
            public int mintTENPO;
            public long mlngCD;
            public string mstrNM;
            public int mintBUMON;
            public int mintSIRTAX;
            public int mintSETKUB;
            public decimal mdecDKIN;
            public decimal mdecDKINS;
            public decimal mdecUKIN;
            public decimal mdecUKINS;
            public decimal mdecZKOSU;
            public int mintITAK;
            public int mintSIIRE;
            public int mintMAKER;
            public int mintDELDATE;
        }

        public Data[] mudtSYOHN = new Data[1];

        // 在庫取得のキーと結果
        public int mintKaisya;
        public int mintTenpo;
        public long mlngCd;
        public decimal mdecZKOSU;
        private readonly mclsCommDB mobjDB;

        public mclsSYOHN(mclsCommDB objDB)
        {
            mobjDB = objDB;
        }

        // mudtSYOHN[0] の会社、店舗、コードで読込。未登録は false
        public bool fnc商品_get()
        {
            // Unlike the department read, this does not filter on deldate, so deleted items are
            // found; fncGetBara商品 checks mintDELDATE itself.
            var dtb = mobjDB.fncGetTable("SELECT * FROM syohn WHERE kaisya = @p0 AND tenpo = @p1 AND cd = @p2", mudtSYOHN[0].mintKAISYA, mudtSYOHN[0].mintTENPO, mudtSYOHN[0].mlngCD);
            if (dtb.Rows.Count == 0)
            {
                return false;
            }

            mudtSYOHN[0] = mclsCommDB.fncRowToData(dtb.Rows[0], mudtSYOHN[0]);
            return true;
        }

        // 店舗の在庫数（在庫テーブル）
        public bool Fnc在庫取得()
        {
            var dtb = mobjDB.fncGetTable("SELECT zkosu FROM zaiko WHERE kaisya = @p0 AND tenpo = @p1 AND cd = @p2", mintKaisya, mintTenpo, mlngCd);
            if (dtb.Rows.Count == 0)
            {
                // With no row, mdecZKOSU keeps its previous value.
                return false;
            }

            mdecZKOSU = Conversions.ToDecimal(dtb.Rows[0][0]);
            return true;
        }
    }
}
