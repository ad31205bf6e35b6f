namespace Valsano.Drawing
{
    /// <summary>
    /// 描画エレメントを描くときの描画条件
    /// </summary>
    public class DrawInfo
    {
        /// <summary>
        /// 描き方・一時色・描画範囲を指定して作成する
        /// </summary>
        public DrawInfo(DrawCondition condition, System.Drawing.Color tempColor, RectangleD clip)
        {
            Condition = condition;
            TempColor = tempColor;
            Clip = clip;
        }

        /// <summary>
        /// 描き方
        /// </summary>
        public DrawCondition Condition { get; private set; }

        /// <summary>
        /// 描き方が「依存」のときに使う色
        /// </summary>
        public System.Drawing.Color TempColor { get; private set; }

        /// <summary>
        /// 描画範囲 (図面座標)
        /// </summary>
        public RectangleD Clip { get; private set; }

        /// <summary>
        /// XOR 描画（ドラッグ中の仮描画など）かどうか
        /// </summary>
        public bool IsXORDraw { get; set; }
    }
}
