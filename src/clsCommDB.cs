/*
 * Wraps one PostgreSQL connection that is opened in the constructor and kept open. Each value in
 * the params array is bound as p0, p1, ... in order, so SQL text must use @p0, @p1, ... to match.
 * Between subBeginTrans and subEndTrans every command runs in that transaction. The static helpers
 * map struct fields to columns by stripping the lower-case prefix from each field name.
 */
using System.Data;
using System.Text.RegularExpressions;
using Npgsql;

namespace clsCommDB
{
    // データベース接続（PostgreSQL）。パラメータは @p0, @p1, ... の順
    public class mclsCommDB
    {
        private readonly NpgsqlConnection mcnn;
        /// <summary>
        /// Null outside a transaction; fncCommand passes it as it is.
        /// </summary>
        private NpgsqlTransaction mtrn;

        public mclsCommDB(string strConnection)
        {
            mcnn = new NpgsqlConnection(strConnection);
            mcnn.Open();
        }

        private NpgsqlCommand fncCommand(string strSQL, object[] objValues)
        {
            var cmd = new NpgsqlCommand(strSQL, mcnn, mtrn);
            for (int i = 0; i < objValues.Length; i++)
            {
                cmd.Parameters.AddWithValue("p" + i, objValues[i]);
            }

            return cmd;
        }

        public DataTable fncGetTable(string strSQL, params object[] objValues)
        {
            var dtb = new DataTable();
            using (var cmd = fncCommand(strSQL, objValues))
            using (var rdr = cmd.ExecuteReader())
            {
                dtb.Load(rdr);
            }

            return dtb;
        }

        public int fncExecute(string strSQL, params object[] objValues)
        {
            using (var cmd = fncCommand(strSQL, objValues))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        public void subBeginTrans()
        {
            mtrn = mcnn.BeginTransaction();
        }

        public void subEndTrans(bool blnCommit)
        {
            if (blnCommit)
            {
                mtrn.Commit();
            }
            else
            {
                mtrn.Rollback();
            }

            // Cleared so that later commands run outside the ended transaction.
            mtrn = null;
        }

        // フィールドの列名（型接頭辞を除く）
        public static string fncColName(System.Reflection.FieldInfo fld)
        {
            // Only the leading run of lower-case letters is removed: mintKAISYA gives KAISYA,
            // decDKIN gives DKIN, and intchkDelete gives Delete.
            return Regex.Replace(fld.Name, "^[a-z]+", "");
        }

        // 構造体の各フィールドに同じ名前の列の値を設定（列がなければそのまま）
        public static T fncRowToData<T>(DataRow row, T udt)
        {
            // The struct is boxed once so that every SetValue changes the same copy that is
            // unboxed and returned; calling SetValue on udt itself would change a new throwaway
            // box each time.
            object objData = udt;
            foreach (var fld in typeof(T).GetFields())
            {
                string strCol = fncColName(fld);
                if (row.Table.Columns.Contains(strCol))
                {
                    // Convert.ChangeType throws on DBNull for numeric fields, so a NULL column
                    // fails the whole read.
                    fld.SetValue(objData, System.Convert.ChangeType(row[strCol], fld.FieldType));
                }
            }

            return (T)objData;
        }
    }
}
