namespace Valsano.Drawing
{
    /// <summary>
    /// 描画エレメントを描くときの描画条件
    /// </summary>
    public class DrawInfo
    {
        /// <summary>
        /// XOR 描画（ドラッグ中の仮描画など）かどうか
        /// </summary>
        public bool IsXORDraw { get; set; }
    }
}
