/*
 * Base for a property-grid item whose value is a SelectSizeEx. Subclasses supply GetSelectSizeEx
 * and SetSelectSizeEx, and this class derives equality, display text and a combo-box editor from
 * them. The nested editor accepts only items of this type and preselects the item's current size.
 * On commit it writes the selected entry back through SetSelectSizeEx with the undo/redo block.
 */
using System.Windows.Forms;
using Valsano.Drawing;
using Valsano.Data.UndoRedo;

namespace Valsano.Controls.PropertyGrid
{
	/// <summary>
	/// 用紙サイズ(SelectSizeEx)をコンボボックスで編集できるプロパティ項目を表すクラスです。<br/>
	/// 用紙サイズ(SelectSizeEx)で取得/設定を行ないたい場合はこちらを使います
	/// </summary>
	public abstract class BaseUseSelectSizeExComboBoxProperty : BasePropertyDataItem
	{
		/// <summary>
		/// 項目値取得
		/// </summary>
		/// <returns>項目値を表すSelectSizeEx</returns>
		public abstract SelectSizeEx GetSelectSizeEx();
		/// <summary>
		/// 項目値設定
		/// </summary>
		/// <param name="size">項目値を表すSelectSizeEx</param>
		/// <param name="block">Undo/Redo情報</param>
		public abstract void SetSelectSizeEx(SelectSizeEx size,IUndoRedoBlock block);

		/// <summary>
		/// 項目値が同じかどうかを判定します
		/// </summary>
		/// <param name="item">項目値比較対象</param>
		/// <returns>合っていたらTrue</returns>
		protected override bool IsSameDataProtected( Interface.IPropertyDataItem item )
		{
			// The other item is cast to this type, so comparing with an item of a different type
			// throws InvalidCastException.
			return ((BaseUseSelectSizeExComboBoxProperty)item).GetSelectSizeEx() == this.GetSelectSizeEx();
		}
		/// <summary>値の文字列取得</summary>
		/// <returns>値の表現</returns>
		public override string GetValue()
		{
			// The display text is whatever SelectSizeEx.ToString returns.
			return GetSelectSizeEx().ToString();
		}
		/// <summary>
		/// 編集用コンポーネント作成
		/// </summary>
		/// <returns>編集用コンポーネント</returns>
		public override Interface.IPropertyEditingControl CreateEditingControl()
		{
			return new SelectSizeEditingControl();
		}
		private class SelectSizeEditingControl : BaseComboBoxEditingControl
		{
			public SelectSizeEditingControl() : base() {}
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
				return dataItem is BaseUseSelectSizeExComboBoxProperty;
			}

			/// <summary>
			/// CommitControlProtectedの逆処理を行う。
			/// </summary>
			/// <param name="dataItem">初期化する項目</param>
			protected override void SetUpControlProtected( Interface.IPropertyDataItem dataItem )
			{
				// Preselecting the item's value means the combo box starts out at the current
				// size.
				m_ComboBox.SelectedItem = ((BaseUseSelectSizeExComboBoxProperty)dataItem).GetSelectSizeEx();
			}

			/// <summary>
			/// 編集結果を項目に反映させます
			/// </summary>
			/// <param name="dataItem">編集を反映させる項目</param>
			/// <param name="block">Undo/Redo情報</param>
			protected override void CommitControlProtected( Interface.IPropertyDataItem dataItem , IUndoRedoBlock block )
			{
				((BaseUseSelectSizeExComboBoxProperty)dataItem).SetSelectSizeEx( (SelectSizeEx)m_ComboBox.SelectedItem , block );
			}

			/// <summary>
			/// Commit casts SelectedItem to SelectSizeEx, so the SelectSizeComboBoxEx returned here
			/// is expected to hold SelectSizeEx values.
			/// </summary>
			protected override DevComponents.DotNetBar.Controls.ComboBoxEx CreateComboBox()
			{
				return new SelectSizeComboBoxEx();
			}
		}
	}
}
