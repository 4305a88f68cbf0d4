/*
 * Input and arithmetic helpers: number parsing that gives 0 for non-numeric text, a JAN check
 * digit test, rounding to a given number of decimals by a chosen mode, and a tax-inclusive amount
 * at the department's rate on a date.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace H0407MT
{
    static class modMyTool
    {
        // 数値でなければ 0
        public static int fncCheck_CInt(string strValue)
        {
            return Information.IsNumeric(strValue) ? Conversions.ToInteger(strValue) : 0;
        }

        public static long fncCheck_CLng(string strValue)
        {
            return Information.IsNumeric(strValue) ? Conversions.ToLong(strValue) : 0L;
        }

        // ８桁、１３桁はチェックデジット（モジュラス１０、ウェイト３・１）を検査
        public static bool fncCheckJAN_Tool(string strJan, bool blnNoMsg)
        {
            // Other lengths pass unchecked, so only 8- and 13-character codes can fail.
            if (strJan.Length != 8 && strJan.Length != 13)
            {
                return true;
            }

            int intSum = 0;
            // Weights run 3, 1, 3, ... leftward from the digit before the check digit; for
            // 49123456 the sum is 5·3+4+3·3+2+1·3+9+4·3 = 54, and (10 − 4) % 10 = 6 matches the
            // last digit.
            for (int i = 1; i < strJan.Length; i++)
            {
                intSum += (strJan[strJan.Length - 1 - i] - '0') * (i % 2 == 1 ? 3 : 1);
            }

            // The outer % 10 makes a sum that ends in 0 give check digit 0 instead of 10.
            if ((10 - intSum % 10) % 10 == strJan[strJan.Length - 1] - '0')
            {
                return true;
            }

            if (!blnNoMsg)
            {
                MessageBox.Show("JANコードのチェックデジットが違います。", "確認", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return false;
        }

        // 端数処理 0:切捨て 1:四捨五入 2:切上げ
        public static decimal fncRound(decimal decValue, int intDigits, int intMode)
        {
            // For 123.456 at 2 digits, mode 0 gives 123.45 and modes 1 and 2 give 123.46; mode 2
            // rounds the magnitude up, so −1.21 at 1 digit gives −1.3, and an unknown mode
            // truncates.
            decimal decPow = (decimal)Math.Pow(10, intDigits);
            decimal decWK = decValue * decPow;
            switch (intMode)
            {
                case 1:
                    decWK = Math.Round(decWK, MidpointRounding.AwayFromZero);
                    break;
                case 2:
                    decWK = Math.Sign(decWK) * Math.Ceiling(Math.Abs(decWK));
                    break;
                default:
                    decWK = Math.Truncate(decWK);
                    break;
            }

            return decWK / decPow;
        }

        // 部門の税率（日付時点）で税込額
        public static decimal fncGet税込額(decimal decKIN, int int端数処理, int intBUMON, int intDate)
        {
            var dtb = modH0407MT.gobjCommDB.fncGetTable("SELECT rate FROM taxrate WHERE kaisya = @p0 AND bumon = @p1 AND sdate <= @p2 ORDER BY sdate DESC LIMIT 1", modH0407MT.gintIni会社, intBUMON, intDate);
            // With no rate dated on or before intDate the rate is 0%, and the amount is only
            // rounded to a whole number; 1000 at rate 10 gives 1100.
            decimal decRate = dtb.Rows.Count == 0 ? 0m : Conversions.ToDecimal(dtb.Rows[0][0]);
            return fncRound(decKIN * (100m + decRate) / 100m, 0, int端数処理);
        }
    }
}
