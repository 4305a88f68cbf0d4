/*
 * Entry point and shared state for the transfer slip program: Main runs subInit and then the main
 * form. subInit reads integer settings from the exe's config file, opens the one connection that
 * the master and slip objects share, and caches the company's department list. The remaining
 * functions check a set item: fncCheck_Bara walks its components from setbara and reports the
 * first one that the item master lacks or marks deleted.
 */
using System;
using System.Configuration;
using System.Data;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace H0407MT
{
    static class modH0407MT
    {
        public enum 処理Mode
        {
            新規,
            修正
        }

        // 明細の初期金額（マスタ値）
        public struct MasterInfo
        {
            public decimal decDKIN;
            public decimal decUKIN;
            public decimal decDKINS;
            public decimal decUKINS;
        }

        public static clsCommDB.mclsCommDB gobjCommDB;
        public static clsSYOHN.mclsSYOHN gobjSYOHN;
        public static clsBUMON.mclsBUMON gobjBumon;
        public static clsIDOT.ClsIDOT gobjIDOTZ;

        // 設定値
        public static int gintIni会社;
        public static int gintIni下代表示;
        public static int gintSyohnTenpoLock;
        public static int gintMAX伝票行;
        public static int gintRound原価;
        public static int gintRound売価;
        public static int gint端数処理;
        public static bool gblnUseZAIKO;
        public static bool gbln数量小数桁;

        // 明細（1 始まり）
        public static clsIDOT.ClsIDOT.Data_M[] gudtMeisai;
        public static MasterInfo[] gudtIniValue;
        public static 処理Mode genmMode;
        public static int gintReadMax;

        [STAThread]
        public static void Main()
        {
            subInit();
            Application.EnableVisualStyles();
            Application.Run(new frmH0407MT());
        }

        // 設定読込、データベース接続、マスタ読込
        public static void subInit()
        {
            var cfg = ConfigurationManager.OpenExeConfiguration(typeof(modH0407MT).Assembly.Location);
            // A missing key gives a null setting and throws on .Value, and non-numeric text throws
            // in ToInteger, so startup stops at the first bad setting.
            Func<string, int> fncIni = key => Conversions.ToInteger(cfg.AppSettings.Settings[key].Value);
            gintIni会社 = fncIni("会社");
            gintIni下代表示 = fncIni("下代表示");
            gintSyohnTenpoLock = fncIni("商品店舗ロック");
            gintMAX伝票行 = fncIni("MAX伝票行");
            gintRound原価 = fncIni("原価端数");
            gintRound売価 = fncIni("売価端数");
            gint端数処理 = fncIni("端数処理");
            // 0 means off; any other integer means on.
            gblnUseZAIKO = fncIni("在庫使用") != 0;
            gbln数量小数桁 = fncIni("数量小数桁") != 0;

            // The connection string is read by the name H0407MT.
            gobjCommDB = new clsCommDB.mclsCommDB(cfg.ConnectionStrings.ConnectionStrings["H0407MT"].ConnectionString);
            gobjSYOHN = new clsSYOHN.mclsSYOHN(gobjCommDB);
            gobjBumon = new clsBUMON.mclsBUMON(gobjCommDB);
            gobjIDOTZ = new clsIDOT.ClsIDOT(gobjCommDB);
            // Columns cd then nm, in the positional order that fncGetNM_MyTable reads.
            modMyMF_IndexGet.gdtbBUMON = gobjCommDB.fncGetTable("SELECT cd, nm FROM bumon WHERE kaisya = @p0 AND deldate = 0 ORDER BY cd", gintIni会社);
        }

        // セット商品の構成（バラ JAN、数量）
        public static DataTable fncGetBara(long lngJan)
        {
            return gobjCommDB.fncGetTable("SELECT baracd, kosu FROM setbara WHERE kaisya = @p0 AND setcd = @p1 ORDER BY baracd", gintIni会社, lngJan);
        }

        // バラ商品を読込。未登録、削除済みは false
        public static bool fncGetBara商品(clsSYOHN.mclsSYOHN objSYOHN, int intTenpo, DataRow rowBara)
        {
            // A fresh one-slot array clears the previous component's fields, because a hit
            // overwrites only the fields that have a column and a miss overwrites none.
            objSYOHN.mudtSYOHN = new clsSYOHN.mclsSYOHN.Data[1];
            objSYOHN.mudtSYOHN[0].mintKAISYA = gintIni会社;
            objSYOHN.mudtSYOHN[0].mintTENPO = intTenpo;
            objSYOHN.mudtSYOHN[0].mlngCD = Conversions.ToLong(rowBara["baracd"]);
            // Short-circuit: mintDELDATE is read only after a hit, and a nonzero value counts as
            // deleted.
            return objSYOHN.fnc商品_get() && objSYOHN.mudtSYOHN[0].mintDELDATE == 0;
        }

        // セット商品のバラが全て商品マスタにあれば ""、なければメッセージ
        public static string fncCheck_Bara(int intTenpo, long lngJan)
        {
            // One reader is reused for every component of the set.
            var objSYOHN = new clsSYOHN.mclsSYOHN(gobjCommDB);
            foreach (DataRow row in fncGetBara(lngJan).Rows)
            {
                if (!fncGetBara商品(objSYOHN, intTenpo, row))
                {
                    // Stops at the first bad component; a set with no setbara rows gives "".
                    return modMessage.gstrMsgバラ未登録;
                }
            }

            return "";
        }
    }
}
