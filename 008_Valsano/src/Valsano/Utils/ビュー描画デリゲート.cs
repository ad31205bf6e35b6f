namespace Valsano.Utils
{
    /// <summary>
    /// ビュー描画 デリゲート 定義
    /// </summary>
    public delegate void ビュー描画デリゲート(string s);
}
