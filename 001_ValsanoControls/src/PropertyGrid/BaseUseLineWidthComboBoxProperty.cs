/*
 * Base for a property-grid item whose value is a LineWidth. Subclasses supply GetLineWidth and
 * SetLineWidth, and this class builds comparison, display text and a combo-box editor on top of
 * them. The nested editor accepts only items of this type and loads the item's current width into
 * the combo box. On commit it passes the selected width back through SetLineWidth together with
 * the undo/redo block.
 */
using System.Windows.Forms;
using Valsano.Drawing;
using Valsano.Data.UndoRedo;

namespace Valsano.Controls.PropertyGrid
{
	/// <summary>
	/// パスのライン幅(LineWidth)をコンボボックスで編集できるプロパティ項目を表すクラスです。<br/>
	/// パスのライン幅(LineWidth)で取得/設定を行ないたい場合はこちらを使います
	/// </summary>
	public abstract class BaseUseLineWidthComboBoxProperty : BasePropertyDataItem
	{
		/// <summary>項目値取得</summary>
		/// <returns>項目値を表すLineWidth</returns>
		public abstract LineWidth GetLineWidth();
		/// <summary>項目値設定</summary>
		/// <param name="width">項目値を表すLineWidth</param>
		/// <param name="block">Undo/Redo情報</param>
		public abstract void SetLineWidth(LineWidth width,IUndoRedoBlock block);

		/// <summary>
		/// 項目値が同じかどうかを判定します
		/// </summary>
		/// <param name="item">項目値比較対象</param>
		/// <returns>合っていたらTrue</returns>
		protected override bool IsSameDataProtected( Interface.IPropertyDataItem item )
		{
			// The cast requires the other item to be of this type too; an item of any other type
			// throws InvalidCastException.
			return ((BaseUseLineWidthComboBoxProperty)item).GetLineWidth() == this.GetLineWidth();
		}
		/// <summary>値の文字列取得</summary>
		/// <returns>値の表現</returns>
		public override string GetValue()
		{
			// The display text is whatever LineWidth.ToString returns.
			return GetLineWidth().ToString();
		}

		/// <summary>
		/// 編集用コンポーネント作成
		/// </summary>
		/// <returns>編集用コンポーネント</returns>
		public override Interface.IPropertyEditingControl CreateEditingControl()
		{
			return new LineWidthEditingControl();
		}
		private class LineWidthEditingControl : BaseComboBoxEditingControl
		{
			public LineWidthEditingControl():base(){}
			/// <summary>
			/// 編集可能な項目かどうかを調べます
			/// </summary>
			/// <param name="dataItem">チェック対象の項目</param>
			/// <returns>
			/// True:編集可能な項目
			/// False:編集不可能な項目
			/// </returns>
			protected override bool UseableItemProtected( Interface.IPropertyDataItem dataItem )
			{
				return dataItem is BaseUseLineWidthComboBoxProperty;
			}

			/// <summary>
			/// CommitControlProtectedの逆処理を行う。
			/// </summary>
			/// <param name="dataItem">初期化する項目</param>
			protected override void SetUpControlProtected( Interface.IPropertyDataItem dataItem )
			{
				// Selecting the current value makes the combo box start out showing the item's own
				// width.
				m_ComboBox.SelectedItem = ((BaseUseLineWidthComboBoxProperty)dataItem).GetLineWidth();
			}

			/// <summary>
			/// 編集結果を項目に反映させます
			/// </summary>
			/// <param name="dataItem">編集を反映させる項目</param>
			/// <param name="block">Undo/Redo情報</param>
			protected override void CommitControlProtected( Interface.IPropertyDataItem dataItem , IUndoRedoBlock block )
			{
				((BaseUseLineWidthComboBoxProperty)dataItem).SetLineWidth( (LineWidth)m_ComboBox.SelectedItem , block );
			}

			/// <summary>
			/// Commit casts SelectedItem to LineWidth, so the combo box created here is expected to
			/// hold LineWidth values.
			/// </summary>
			protected override DevComponents.DotNetBar.Controls.ComboBoxEx CreateComboBox()
			{
				return new LineWidthComboBox();
			}
		}
	}
}
