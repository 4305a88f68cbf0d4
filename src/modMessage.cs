namespace H0407MT
{
    static class modMessage
    {
        /// <summary>
        /// Shown as the product name of a row entered with JAN 0.
        /// </summary>
        public const string gstrMsg部門扱い = "部門扱い";
        public const string gstrMsg商品未登録 = "商品マスタに登録されていません。";
        public const string gstrMsg部門未登録 = "部門マスタに登録されていません。";
        public const string gstrMsg税区分不正 = "仕入税区分が不正です。";
        public const string gstrMsg明細行数超過 = "明細行数が上限を超えています。";
        public const string gstrMsgバラ未登録 = "セット商品の構成商品が商品マスタに登録されていません。";
    }
}
