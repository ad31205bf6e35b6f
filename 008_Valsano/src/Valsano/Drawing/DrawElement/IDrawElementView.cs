namespace Valsano.Drawing.DrawElement
{
	/// <summary>
	/// 描画データを表示するビュー。描画時に要素へ渡されます
	/// </summary>
	public interface IDrawElementView
	{
	}
}
