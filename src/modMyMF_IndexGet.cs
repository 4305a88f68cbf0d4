/*
 * Looks up a name by code in a cached table with a linear scan, reading column 0 as the code and
 * column 1 as the name; gdtbBUMON holds the department list that subInit loads.
 */
using System.Data;
using Microsoft.VisualBasic.CompilerServices;

namespace H0407MT
{
    static class modMyMF_IndexGet
    {
        // 部門マスタ（コード、名称）
        public static DataTable gdtbBUMON;

        // コードの名称、なければ ""
        public static string fncGetNM_MyTable(DataTable dtb, int intCD)
        {
            foreach (DataRow row in dtb.Rows)
            {
                if (Conversions.ToInteger(row[0]) == intCD)
                {
                    return Conversions.ToString(row[1]);
                }
            }

            return "";
        }
    }
}
