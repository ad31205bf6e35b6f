/*
 * Extends a DotNetBar grid with spreadsheet-like editing: pasting clipboard text, clearing cells
 * with Delete, moving with Enter like Tab, switching the IME per cell, and keeping all rows the
 * same height. Key messages are caught in WndProc and routed to PasteFromClipboard or
 * ProcessDeleteKey. Each of these raises its events first and falls back to built-in handling when
 * no handler sets Handled. BeginUpdate and EndUpdate must bracket bulk changes: they save and
 * restore the current cell, the scroll offset and the IME mode, and column removal throws outside
 * that bracket. Some behaviour reaches non-public DataGridView members through reflection.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using DevComponents.DotNetBar.Controls;
using Valsano.Utils;

namespace Valsano.Controls.Grids
{
	/// <summary>
	/// 機能拡張させたDataGridViewです。
	/// 右クリックすると該当行に移動したり、Deleteキーで一括削除等の機能が拡張されています。
	/// </summary>
	public class DataGridViewEx : DataGridViewX
	{
		#region フィールド

		/// <summary>
		/// When true, ProcessEnterKey turns Enter into a Tab move. Ctrl+Enter is always left to the
		/// base grid.
		/// </summary>
		bool enterKeyMoveRight = true;

		/// <summary>
		/// While true, OnMouseDown and OnMouseMove skip the base handling. Mouse moves then go only
		/// to MouseMoveHandler.
		/// </summary>
		bool rowMoving;

		bool allowUserToRowMove = true;

		/// <summary>
		/// When true, OnColumnWidthChanged copies one column's new width to every column.
		/// </summary>
		bool allowUserToChangeAllColumnWidth;

		bool allowUserToDeleteCells = true;

		/// <summary>
		/// A value above zero caps every column width. Zero or a negative value leaves widths
		/// uncapped.
		/// </summary>
		int columnWidthMax = 300;

		bool clipboardCanPaste = true;

		/// <summary>
		/// Lets a single value with no tab or line break be pasted into every selected cell.
		/// </summary>
		bool allowUserToPasteToMultipleCells;

		/// <summary>
		/// Invoked from OnMouseMove, but only while rowMoving is true.
		/// </summary>
		internal MouseEventHandler MouseMoveHandler;

		/// <summary>
		/// Invoked from OnMouseDown on every press, before the right-click handling.
		/// </summary>
		internal MouseEventHandler MouseDownHandler;

		/// <summary>
		/// A plain flag, not a counter, so BeginUpdate and EndUpdate must not be nested. While it
		/// is set, OnCurrentCellChanged skips its IME and scroll work, and columns may be removed.
		/// </summary>
		bool _isUpdate;

		/// <summary>
		/// Holds the grid's ImeMode from BeginUpdate so that EndUpdate can put it back.
		/// </summary>
		ImeMode _oldImeMode;

		/// <summary>
		/// The value -100 is a marker for "nothing saved". A real mode is stored when the first
		/// IME-aware or text cell becomes current, and it is put back when focus moves to another
		/// kind of cell.
		/// </summary>
		ImeMode _oldImeModeFromCell = (ImeMode)(-100);

		// Update中に保存されるCurrentCellのRowIndex
		int _cullenRowIndex = -1;

		// Update中に保存されるCurrentCellのColumnIndex
		int _cullenColumnIndex = -1;

		// Update中に保存されるScrollOffset
		int _scrollOffset;

		/// <summary>
		/// Set while AdjustRowHeight resizes rows. The nested OnRowHeightChanged calls then neither
		/// re-adjust the rows nor raise UserRowsHeightChanged.
		/// </summary>
		bool _lockHeight;

		#endregion

		#region コンストラクタ

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		public DataGridViewEx()
		{
			// Every row created from the template gets this header cell type.
			RowTemplate.HeaderCell = new DataGridViewExRowHeaderCell();
			InitializeComponent();
			// Copied text carries no header text, so GetClipboardContent gets only cell values.
			ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
		}

		#endregion

		#region IDataGridViewExCellインターフェース

		/// <summary>
		/// セルにContol+VやAlt+Deleteなどのキー処理でセルの値の貼り付け、削除などを行いたい場合は
		/// IDataGridViewExCellを実装します。
		/// </summary>
		public interface IDataGridViewExCell
		{
			/// <summary>
			/// 貼り付け処理を行います。
			/// </summary>
			/// <param name="value">貼り付けクリップボードから取得したデータ。</param>
			/// <param name="addRow">貼り付け処理にセルの追加処理を入れたい場合はtrue。</param>
			/// <returns>貼り付け処理に成功したらtrue。</returns>
			bool OnPasteFromClipboard(string value, bool addRow);

			/// <summary>
			/// セルの値を削除します。
			/// </summary>
			/// <returns></returns>
			bool OnDeleteValue();

			/// <summary>
			/// セルに移動した場合のIME状態を取得します。
			/// </summary>
			ImeMode ImeMode { get; }
		}

		#endregion

		#region イベント

		/// <summary>
		/// 貼り付け前処理
		/// </summary>
		public event DataGridViewExBeforePasteFromClipboardEventHandler BeforePasteFromClipboard;

		/// <summary>
		/// 貼り付け後処理
		/// </summary>
		public event DataGridViewExAfterPasteFromClipboardEventHandler AfterPasteFromClipboard;

		/// <summary>
		/// ユーザーがクリップボードのペーストの処理を上書きするイベントです。
		/// Handledにtrueをセットして終了するとペースト処理は行われません。
		/// </summary>
		public event DataGridViewExPasteFromClipboardEventHandler UserPasteFromClipboard;

		/// <summary>
		/// セルのクリップボードからペーストされた後イベントです。
		/// </summary>
		public event DataGridViewExAfterPasteCellEventHandler AfterPasteCell;

		/// <summary>
		/// 指定した行を移動した時のイベントです。
		/// </summary>
		public event DataGridViewExRowsChangedEventHandler UserRowMoveded;

		/// <summary>
		/// 指定した行を移動する時のイベントです。
		/// </summary>
		public event DataGridViewExRowsChangedCancelEventHandler UserRowMoving;

		/// <summary>
		/// 選択中のセルを削除する処理を書き換えるイベントです。
		/// </summary>
		public event DataGridViewExCellsChangedEventHandler UserDeleteCells;

		/// <summary>
		/// 選択中の行を削除する処理を書き換えるイベントです。
		/// </summary>
		public event DataGridViewExRowsHandledEventHandler UserDeleteRows;

		/// <summary>
		/// 全行の高さが同時に変化した際に呼び出されるイベントです。
		/// </summary>
		public event DataGridViewExRowsHeightChangedEventHandler UserRowsHeightChanged;


		/// <summary>
		/// Internal raiser, so that other types in the assembly can report a finished row move.
		/// </summary>
		internal void OnUserRowMoved(DataGridViewExRowsChangedEventArgs e)
		{
			if (UserRowMoveded != null)
			{
				UserRowMoveded(this, e);
			}
		}
		internal void OnUserRowMoving(DataGridViewExRowsChangedCancelEventArgs e)
		{
			if (UserRowMoving != null)
			{
				UserRowMoving(this, e);
			}
		}
		#endregion

		#region プロパティ

		/// <summary>
		/// Enterキーを押した時、右のセルに移動するかどうかです。
		/// </summary>
		[Category("動作")]
		public bool EnterKeyMoveRight
		{
			get { return enterKeyMoveRight; }
			set { enterKeyMoveRight = value; }
		}
		/// <summary>
		/// マウスによる行移動が行われているかどうか。
		/// </summary>
		internal bool RowMoving
		{
			get { return rowMoving; }
			set { rowMoving = value; }
		}
		/// <summary>
		/// マウスによる行移動を操作者に許可するかどうかです。
		/// </summary>
		[Category("動作")]
		public bool AllowUserToRowMove
		{
			get { return allowUserToRowMove; }
			set { allowUserToRowMove = value; }
		}
		/// <summary>
		/// ユーザーの操作により列幅変更時にグリッド全ての列幅を変更するかどうかです。
		/// </summary>
		[Category("動作")]
		public bool AllowUserToChangeAllColumnWidth
		{
			get { return allowUserToChangeAllColumnWidth; }
			set { allowUserToChangeAllColumnWidth = value; }
		}
		/// <summary>
		/// Deleteキーによるセルの値の削除機能を操作者に許可するか
		/// </summary>
		[Category("動作")]
		public bool AllowUserToDeleteCells
		{
			get { return allowUserToDeleteCells; }
			set { allowUserToDeleteCells = value; }
		}

		/// <summary>
		/// Contoro+V押下時の処理で、コピーされた場所のセルが複数選択されている場合に
		/// 一つセルを拡張するかどうかを設定します。
		/// </summary>
		[DefaultValue(false)]
		[Category("動作")]
		public bool AllowUserTo１セルを複数セルに貼り付け
		{
			// Read only by PasteFromClipboard, and only when the clipboard text has no line break
			// and no tab.
			get { return allowUserToPasteToMultipleCells; }
			set { allowUserToPasteToMultipleCells = value; }
		}

		/// <summary>
		/// 列幅の最大値を指定します。 +ならば設定要。-ならば可変です。
		/// </summary>
		[Category("動作")]
		public int ColumnWidthMax
		{
			get { return columnWidthMax; }
			set { columnWidthMax = value; }
		}
		/// <summary>
		/// クリップボードに簡易的なペースト機能を追加するかどうかです。
		/// </summary>
		[Category("動作")]
		[DefaultValue(true)]
		public bool ClipboardCanPaste
		{
			get { return clipboardCanPaste; }
			set { clipboardCanPaste = value; }
		}

		/// <summary>
		/// グリッドの垂直スクロールバーを取得します。
		/// </summary>
		[Browsable(false)]
		public ScrollBar VertScrollBar
		{
			// Makes the protected VerticalScrollBar public. HorizScrollBar does the same for the
			// horizontal bar.
			get { return VerticalScrollBar; }
		}

		/// <summary>
		/// グリッドの水平スクロールバーを取得します。
		/// </summary>
		[Browsable(false)]
		public ScrollBar HorizScrollBar
		{
			get { return HorizontalScrollBar; }
		}

		#endregion

		#region 更新

		/// <summary>
		/// 更新を開始します。カレントセルとスクロール位置を保存します。
		/// </summary>
		public void BeginUpdate()
		{
			// The IME is disabled for the whole update. EndUpdate restores the mode saved here.
			_isUpdate = true;
			_oldImeMode = ImeMode;
			ImeMode = System.Windows.Forms.ImeMode.Disable;

			// The indexes are reset to -1 first, so a grid with no current cell stores nothing for
			// EndUpdate to restore.
			_cullenRowIndex = -1;
			_cullenColumnIndex = -1;
			if (CurrentCell != null)
			{
				_cullenRowIndex = CurrentCell.RowIndex;
				_cullenColumnIndex = CurrentCell.ColumnIndex;
			}
			_scrollOffset = HorizontalScrollingOffset;

			// After this, only the current cell stays selected.
			ClearSelection();
			if (CurrentCell != null)
			{
				CurrentCell.Selected = true;
			}
		}

		/// <summary>
		/// 更新を終了します。
		/// </summary>
		/// <param name="restorCurrentCell">保存したカレントセルを復元する場合はtrue。</param>
		public void EndUpdate(bool restorCurrentCell)
		{
			// The scroll offset is restored before the current cell, because setting CurrentCell
			// can scroll the grid again.
			HorizontalScrollingOffset = _scrollOffset;

			if (restorCurrentCell && (_cullenRowIndex >= 0) && (_cullenColumnIndex >= 0) && (ColumnCount > 0) && (RowCount > 0))
			{
				// The saved indexes are clamped to the present grid size. For example, a saved row
				// 10 in a grid that now has 4 rows becomes row 3. A hidden target cell is left
				// unset.
				DataGridViewCell cell = this[Math.Min(_cullenColumnIndex, ColumnCount - 1), Math.Min(_cullenRowIndex, RowCount - 1)];
				if (cell.Visible)
				{
					CurrentCell = cell;
				}
			}

			ImeMode = _oldImeMode;
			_isUpdate = false;
		}

		#endregion

		#region 継承メソッド

		/// <summary>
		/// テーブルのカレントセルが変更した際に発生するイベントです。
		/// IDataGridViewExCellを実装したセルの場合はIME状態が自動変更されます。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnCurrentCellChanged(EventArgs e)
		{
			// During an update, cell changes are not acted on here, so IME and scroll state stay
			// as BeginUpdate set them.
			if (!_isUpdate)
			{
				DataGridViewColumn lastColumn = Columns.GetLastColumn(DataGridViewElementStates.Visible, DataGridViewElementStates.None);
				// When the new cell is in the last visible column, the grid scrolls fully right so
				// that the column is not partly cut off.
				if (HorizScrollBar.Visible && (CurrentCell != null) && (lastColumn != null) && (CurrentCell.ColumnIndex == lastColumn.Index))
				{
					HorizontalScrollingOffset = HorizScrollBar.Maximum;
				}

				IDataGridViewExCell exCell = CurrentCell as IDataGridViewExCell;
				if (exCell != null)
				{
					// The grid's own mode is saved only on the first switch. Later IME-aware or
					// text cells then cannot overwrite it.
					if (_oldImeModeFromCell == (ImeMode)(-100))
					{
						_oldImeModeFromCell = ImeMode;
					}
					ImeMode = exCell.ImeMode;
				}
				else if (CurrentCell is DataGridViewTextBoxCell)
				{
					if (_oldImeModeFromCell == (ImeMode)(-100))
					{
						_oldImeModeFromCell = ImeMode;
					}
					ImeMode = System.Windows.Forms.ImeMode.Inherit;
				}
				else if (_oldImeModeFromCell != (ImeMode)(-100))
				{
					// Any other cell type gets back the saved grid mode, and the marker is reset.
					ImeMode = _oldImeModeFromCell;
					_oldImeModeFromCell = (ImeMode)(-100);
				}

				// 変更してみて、値が変わらない場合は直ってしまうのでダミーで値を変えてセット
				if (ImeMode == System.Windows.Forms.ImeMode.NoControl)
				{
					var imeOld = ImeMode;
					ImeMode = System.Windows.Forms.ImeMode.On;
					ImeMode = imeOld;
				}

				// Resets the base grid's UI state through reflection and re-syncs the vertical
				// scrollbar, after every current-cell change outside an update.
				ResetUIState();
			}

			base.OnCurrentCellChanged(e);
		}

		/// <summary>
		/// マウスが押された際に発生するイベントです。
		/// 右クリック押下時もイベントが発生します。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (MouseDownHandler != null)
			{
				MouseDownHandler(this, e);
			}

			if (e.Button == MouseButtons.Right)
			{
				// On a right-click, a cell or row header that is not yet selected becomes current,
				// so that a context menu acts on the clicked row.
				var hti = HitTest(e.X, e.Y);
				if ((hti.Type == DataGridViewHitTestType.Cell) || (hti.Type == DataGridViewHitTestType.RowHeader))
				{
					if ((hti.ColumnIndex >= 0) && (hti.RowIndex >= 0))
					{
						if (!this[hti.ColumnIndex, hti.RowIndex].Selected)
						{
							CurrentCell = this[hti.ColumnIndex, hti.RowIndex];
						}
					}
					else if ((hti.RowIndex >= 0) && !Rows[hti.RowIndex].Selected)
					{
						if (CurrentCell != null)
						{
							CurrentCell = this[CurrentCell.ColumnIndex, hti.RowIndex]; // ColumnIndexはHitTestするとき常に-1となる。
						}
					}
				}
			}

			// While a row is being moved, the base is skipped so that a press does not change the
			// selection.
			if (!rowMoving)
			{
				base.OnMouseDown(e);
			}
		}

		/// <summary>
		/// オブジェクト上をマウスが移動した際に発生するイベントです。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			// During a row move, the base grid never sees mouse moves. Only the internal handler
			// gets them.
			if (rowMoving)
			{
				if (MouseMoveHandler != null)
				{
					MouseMoveHandler(this, e);
				}
			}
			else
			{
				try
				{
					base.OnMouseMove(e);
				}
				catch (ArgumentOutOfRangeException)
				{
					// なんでかExceptionでるので、そのままにしておく
				}
			}
		}

		/// <summary>
		/// セル上でマウスのボタンが押された際に発生するイベントです。
		/// 右クリック押下時もイベントが発生します。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnCellMouseDown(DataGridViewCellMouseEventArgs e)
		{
			base.OnCellMouseDown(e);
		}

		/// <summary>
		/// ダイアログ状態でのキーイベントです。
		/// </summary>
		/// <param name="keyData"></param>
		/// <returns></returns>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Enter is offered to ProcessEnterKey both here and in ProcessDataGridViewKey. The
			// grid can get it through either path, depending on whether a cell is being edited.
			if (((keyData & Keys.KeyCode) == Keys.Return) && ProcessEnterKey(keyData))
			{
				return true;
			}

			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// データグリッド内でのキーイベントです。
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		protected override bool ProcessDataGridViewKey(KeyEventArgs e)
		{
			if ((e.KeyCode == Keys.Return) && ProcessEnterKey(e.KeyData))
			{
				return true;
			}

			return base.ProcessDataGridViewKey(e);

		}

		/// <summary>
		/// Returns true only if the Enter key was consumed. When it returns false, the base grid's
		/// own Enter handling runs.
		/// </summary>
		bool ProcessEnterKey(Keys keys)
		{
			if (enterKeyMoveRight)
			{
				if ((keys & Keys.Control) != Keys.Control)
				{
					// Shift is removed, so Enter and Shift+Enter both move forward like a plain
					// Tab.
					var keyData = (keys & ~Keys.Shift);
					return ProcessTabKey(keyData);
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// クリップボードにある現在の DataGridView に関連づけられたデータを返します。
		/// </summary>
		public override DataObject GetClipboardContent()
		{
			// A null result, as when nothing is selected, is passed through unchanged.
			DataObject dataObj = base.GetClipboardContent();
			if (dataObj == null)
			{
				return dataObj;
			}

			// A new object holding only the plain-text and Unicode-text forms replaces the base
			// object. Any other formats the base object carried do not reach the clipboard.
			var data = new DataObject();
			data.SetData(DataFormats.Text,
				false,
				dataObj.GetText());
			data.SetData(DataFormats.UnicodeText,
				false,
				dataObj.GetText(TextDataFormat.UnicodeText));

			return data;
		}

		/// <summary>
		/// 行が追加された時のイベント
		/// </summary>
		/// <param name="e"></param>
		protected override void OnRowsAdded(DataGridViewRowsAddedEventArgs e)
		{
			base.OnRowsAdded(e);
			// The row at e.RowIndex is raised to at least the font height. With a font height of
			// 15, a 12-pixel row becomes 15.
			Rows[e.RowIndex].Height = Math.Max(Rows[e.RowIndex].Height, Font.Height);
		}

		/// <summary>
		/// ユーザーがデータグリッドビューから行を削除する直前に発生するイベントを発生させます。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnUserDeletingRow(DataGridViewRowCancelEventArgs e)
		{
			// The uncommitted new row is never deleted. Cancelling keeps the editing row at the
			// bottom.
			if (e.Row.IsNewRow)
			{
				e.Cancel = true;
			}
			else
			{
				base.OnUserDeletingRow(e);
			}
		}

		/// <summary>
		/// 行のサイズ変更が完了した後に発生するイベントを発生させます。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnRowHeightChanged(DataGridViewRowEventArgs e)
		{
			// Each row height change updates the template, so rows added later match the last
			// resized row.
			RowTemplate.Height = e.Row.Height;

			base.OnRowHeightChanged(e);

			if (AllowUserToResizeRows && e.Row.Index >= 0)
			{
				// For a real row, the template height is at least the font height. AdjustRowHeight
				// then gives every row this height.
				RowTemplate.Height = Math.Max(e.Row.Height, Font.Height);

				AdjustRowHeight();
			}

			// The nested calls from AdjustRowHeight run while _lockHeight is set, so a user resize
			// raises this event once, from the outer call.
			if (!_lockHeight && UserRowsHeightChanged != null)
			{
				UserRowsHeightChanged(this);
			}
		}

		/// <summary>
		/// 列が削除された際に発生するイベントです。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnColumnRemoved(DataGridViewColumnEventArgs e)
		{
			// Removing a column outside BeginUpdate/EndUpdate throws. Removal during Dispose is
			// exempt through _disposing.
			if (!this._isUpdate && !this._disposing)
			{
				throw new Exception("BeginUpdateしてからColumnを削除するようにしてください。");
			}
			base.OnColumnRemoved(e);

			// Runs after removal, because the first displayed column index may now lie past the
			// end of the column list.
			RefreshHorizontalScroll();
		}

		/// <summary>
		/// すべての行の高さを設定した行テンプレート設定にあわせて変更します。
		/// </summary>
		public void AdjustRowHeight()
		{
			// Re-entry guard: each row.Height assignment can call OnRowHeightChanged, which calls
			// back into this method.
			if (_lockHeight)
			{
				return;
			}
			_lockHeight = true;

			int height = RowTemplate.Height;
			foreach (DataGridViewRow row in Rows)
			{
				row.Height = height;
			}
			_lockHeight = false;
		}


		#region WndProc保留

		/// <summary>
		/// Windows メッセージの処理を行います。
		/// </summary>
		/// <param name="m"></param>
		protected override void WndProc(ref Message m)
		{
			// When this is true, the message is treated as handled and is not passed to the base.
			// When false, the base gets the message as usual, so a failed paste or delete falls
			// through to the default behaviour.
			bool cancelReceiveMessage = false;

			switch (m.Msg)
			{
				case 0x104: // WM_SYSKEYDOWN
					// Alt plus the key code tested here goes to ProcessDeleteKey, in the same way
					// as the plain key in the WM_KEYDOWN branch.
					bool isAltPress = (ModifierKeys & Keys.Alt) == Keys.Alt;
					if (isAltPress && ((int)m.WParam == 46))
					{
						cancelReceiveMessage = ProcessDeleteKey();
					}
					break;

				case 0x0100: // WM_KEYDOWN
					var cMd = ModifierKeys;
					// Both the ControlKey and the Control bits are checked, so either form of the
					// modifier counts as Ctrl.
					bool isCtrlPress = (cMd & Keys.ControlKey) == Keys.ControlKey || (cMd & Keys.Control) == Keys.Control;
					// Ctrl plus this key code pastes, but only when ClipboardCanPaste is true. A
					// WM_PASTE message pastes even when that property is false.
					if (isCtrlPress && ((int)m.WParam == 86) && clipboardCanPaste)
					{
						cancelReceiveMessage = PasteFromClipboard();
					}
					if (!isCtrlPress && ((int)m.WParam == 46))
					{
						cancelReceiveMessage = ProcessDeleteKey();
					}
					break;

				case 0x0302: // WM_PASTE
					cancelReceiveMessage = PasteFromClipboard();
					break;

				case 0x0301: // WM_COPY
					var keyData = Keys.Control;
					// The copy is handled as a Ctrl+Insert would be, through the base grid's
					// insert-key handling.
					cancelReceiveMessage = ProcessInsertKey(keyData);
					break;

				case 0x0101: // WM_KEYUP
				case 0x0102: // WM_CHAR
				case 0x0103: // WM_SYSKEYUP
				default:
					// 処理無し
					break;
			}

			if (cancelReceiveMessage)
			{
				m.Result = System.IntPtr.Zero;
			}
			else
			{
				base.WndProc(ref m);
			}
		}


		/// <summary>
		/// クリップボードの内容を貼り付けます。
		/// </summary>
		public virtual bool PasteFromClipboard()
		{
			// Order of events: BeforePasteFromClipboard, then UserPasteFromClipboard, then the
			// built-in paste, then AfterPasteFromClipboard. The After event is raised on both the
			// handled and the built-in paths.
			if (BeforePasteFromClipboard != null)
			{
				BeforePasteFromClipboard(this);
			}
			if (UserPasteFromClipboard != null)
			{
				var eArgs = new DataGridViewExPasteFromClipboardEventArgs();
				UserPasteFromClipboard(this, eArgs);
				if (eArgs.Handled)
				{
					if (AfterPasteFromClipboard != null)
					{
						AfterPasteFromClipboard(this);
					}
					return true;
				}
			}

			bool resultValue = false;
			// Nothing is pasted into a read-only grid or when the clipboard holds no text. In both
			// cases the result is false, but the After event still fires.
			if (!ReadOnly && Clipboard.ContainsText())
			{
				string oneString = Clipboard.GetText();

				if (allowUserToPasteToMultipleCells && !oneString.Contains("\r\n") && !oneString.Contains("\t"))
				{
					// Cell positions are captured into an array before any value is written, and
					// each cell is looked up again by position.
					Point[] cells = SelectedCells.Cast<DataGridViewCell>().Select(x => new Point(x.ColumnIndex, x.RowIndex)).ToArray();
					foreach (var cell in cells)
					{
						var cellVal = this[cell.X, cell.Y];
						resultValue |= PasteCellValue(cellVal, oneString);
					}
				}
				else if (CurrentCell != null)
				{
					// The anchor is the topmost selected cell and, within that row, the leftmost
					// one. It starts from CurrentCell and takes any selected cell above it, or to
					// its left in the same row.
					var cell = CurrentCell;
					foreach (DataGridViewCell item in SelectedCells)
					{
						if ((cell.RowIndex > item.RowIndex) ||
							((cell.RowIndex == item.RowIndex) && (cell.ColumnIndex > item.ColumnIndex)))
						{
							cell = item;
						}
					}

					int rIndex = cell.RowIndex;
					// Columns are counted by visible position, so hidden columns are skipped when
					// tab-separated values are spread to the right.
					int cIndex = DataGridViewExtentions.GetVisibleColumnIndex(cell);

					string[] lines = StringUtility.VBSplit(oneString, "\r\n");
					for (int j = 0; j < lines.Length; j++)
					{
						// A trailing empty line, as left by text that ends in a line break, is
						// skipped. For example, "x\ty\r\nz\r\n" pasted at row 4 and visible column
						// 1 writes x and y into row 4 and z into row 5.
						if ((j == lines.Length - 1) && (lines[j] == ""))
						{
							break;
						}
						// Lines that would go past the last row are dropped. Values past the last
						// visible column are dropped as well.
						if ((rIndex + j) < Rows.Count)
						{
							string[] clms = lines[j].Split('\t');
							for (int i = 0; i < clms.Length; i++)
							{
								string val = clms[i];
								if ((cIndex + i) < DataGridViewExtentions.GetVisibleColumns(this).Count())
								{
									DataGridViewRow row = Rows[rIndex + j];
									var col = DataGridViewExtentions.GetVisibleColumns(this).ToArray()[cIndex + i];
									var cellVal = row.Cells[col.Index];
									resultValue |= PasteCellValue(cellVal, val);
								}
							}
						}
					}
				}
			}

			if (AfterPasteFromClipboard != null)
			{
				AfterPasteFromClipboard(this);
			}
			return resultValue;
		}

		/// <summary>
		/// 指定したセルに値を貼り付けます。
		/// </summary>
		private bool PasteCellValue(DataGridViewCell cell, string value)
		{
			// Returns true only if a value was written. AfterPasteCell is raised for every
			// writable cell, even when parsing fails.
			bool resultValue = false;
			if (!cell.ReadOnly)
			{
				// 最終行の場合は行追加する
				bool addFlag = cell.OwningRow.IsNewRow;
				if (addFlag)
				{
					// For the new row, a row cloned from the template is inserted at its index and
					// OnUserAddedRow is raised. The cell is then fetched again at the saved index,
					// so the value goes into the inserted row.
					int rowIndex = cell.RowIndex;
					var dr = (RowTemplate.Clone() as DataGridViewRow);
					dr.CreateCells(this);
					Rows.Insert(cell.RowIndex, dr);
					var arrEvent = new DataGridViewRowEventArgs(cell.OwningRow);
					this.OnUserAddedRow(arrEvent);
					cell = this[cell.ColumnIndex, rowIndex];
				}

				// カスタマイズしている場合は
				IDataGridViewExCell exCell = cell as IDataGridViewExCell;
				// An IDataGridViewExCell gets the first attempt. If it returns false, the
				// type-based conversion below still runs.
				if (exCell != null && exCell.OnPasteFromClipboard(value, addFlag))
				{
					resultValue = true;
				}
				else if (cell.ValueType == typeof(string))
				{
					cell.Value = value;
					resultValue = true;
				}
				else if (cell.ValueType == typeof(int))
				{
					int intValue;
					// If the text does not parse, the cell keeps its old value and the method
					// returns false.
					if (StringUtility.StringToInt(value, out intValue))
					{
						cell.Value = intValue;
						resultValue = true;
					}
				}
				else if (cell.ValueType == typeof(double))
				{
					double doubleValue;
					if (StringUtility.StringToDouble(value, out doubleValue))
					{
						cell.Value = doubleValue;
						resultValue = true;
					}
				}
				else if (cell.ValueType == typeof(decimal))
				{
					decimal decimalValue;
					// decimal, DateTime and bool are parsed with the framework TryParse overloads,
					// so decimal and DateTime follow the current culture.
					if (decimal.TryParse(value, out decimalValue))
					{
						cell.Value = decimalValue;
						resultValue = true;
					}
				}
				else if (cell.ValueType == typeof(DateTime))
				{
					DateTime dateTimeValue;
					if (DateTime.TryParse(value, out dateTimeValue))
					{
						cell.Value = dateTimeValue;
						resultValue = true;
					}
				}
				else if (cell.ValueType == typeof(bool))
				{
					bool boolValue;
					if (bool.TryParse(value, out boolValue))
					{
						cell.Value = boolValue;
						resultValue = true;
					}
				}
				else
				{
					// とりあえずString型に変換してみる・・・
					cell.Value = value.ToString();
					resultValue = true;
				}

				if (AfterPasteCell != null)
				{
					AfterPasteCell(this, new DataGridViewCellEventArgs(cell.ColumnIndex, cell.RowIndex));
				}
			}

			return resultValue;
		}

		/// <summary>
		/// Deleteキーによるセルの値の削除処理
		/// </summary>
		protected virtual bool ProcessDeleteKey()
		{
			// Returns true when the Delete key was consumed here. When it returns false, the key
			// goes on to the base grid.
			bool resultValue = false;
			if (!ReadOnly && !IsCurrentCellInEditMode)
			{
				// Cells are cleared only when no whole rows are selected. With rows selected, the
				// UserDeleteRows branch is used instead.
				if (allowUserToDeleteCells && (SelectedRows.Count == 0))
				{
					var selectedCells = SelectedCells;
					DataGridViewExCellsChangedEventArgs arg;
					// The UserDeleteCells handler gets the first say. If it sets Handled, no cell
					// is cleared here.
					if (UserDeleteCells != null)
					{
						arg = new DataGridViewExCellsChangedEventArgs(selectedCells);
						UserDeleteCells(this, arg);
						resultValue = arg.Handled;
					}

					if (!resultValue)
					{
						foreach (DataGridViewCell cell in selectedCells)
						{
							// Read-only and hidden cells are skipped. If an IDataGridViewExCell
							// returns false from OnDeleteValue, its Value is still set to null.
							if (!cell.ReadOnly && cell.Visible)
							{
								var exCell = cell as IDataGridViewExCell;
								if (exCell != null && exCell.OnDeleteValue())
								{
									resultValue = true;
								}
								else
								{
									cell.Value = null;
									resultValue = true;
								}
							}
						}
					}
				}
				else if (AllowUserToDeleteRows && (UserDeleteRows != null))
				{
					// Rows are handled only through UserDeleteRows. Without a handler, or when
					// Handled stays false, the base grid's own delete runs.
					DataGridViewExRowsHandledEventArgs arg;
					arg = new DataGridViewExRowsHandledEventArgs(SelectedRows);
					UserDeleteRows(this, arg);
					resultValue = arg.Handled;
				}
			}

			return resultValue;
		}

		#endregion

		/// <summary>
		/// 列の幅が変化した際に発生するイベントです。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnColumnWidthChanged(DataGridViewColumnEventArgs e)
		{
			base.OnColumnWidthChanged(e);

			// With the default cap of 300, a column dragged to 350 is set back to 300. Setting the
			// width calls this method again, but that nested call makes no further change.
			if (columnWidthMax > 0)
			{
				int wordth = Math.Min(e.Column.Width, columnWidthMax);
				if (e.Column.Width != wordth)
				{
					e.Column.Width = wordth;
				}
			}

			if (allowUserToChangeAllColumnWidth)
			{
				int width = e.Column.Width;
				foreach (DataGridViewColumn col in Columns)
				{
					// The inequality check stops the recursion: each assignment calls this method
					// again, and it finds every width already equal.
					if (col.Width != width)
					{
						col.Width = width;
					}
				}
			}
		}


		#endregion

		#region メソッド

		/// <summary>
		/// ユーザーコントロールを表示するために必要な座標を計算します。
		/// contrlの高さ、横幅の操作が有ります。
		/// </summary>
		/// <param name="ctrl"></param>
		/// <param name="cellBounds"></param>
		/// <param name="isResize"></param>
		public void SetDropDownControlBounds(Control ctrl, Rectangle cellBounds, bool isResize)
		{
			// Calculated in screen coordinates. The control's right edge is lined up with the
			// cell's right edge, and the control sits just below the cell.
			Rectangle cellBounds2 = this.RectangleToScreen(cellBounds);

			Rectangle workingArea = Screen.FromRectangle(cellBounds2).WorkingArea;

			int left = cellBounds2.Right - ctrl.Width + 1;
			int top = cellBounds2.Bottom;

			if (left < workingArea.Left)
			{
				left = workingArea.Left;
			}

			// Despite its name, right holds a width, and it shrinks when the control cannot fit on
			// screen. For example, with the work area spanning 0 to 400 and left at 201 for a
			// 300-wide control, checkRight is 502, so left moves 102 to the left, to 99.
			int right = ctrl.Width;
			int checkRight = left + ctrl.Width + 1;
			if (checkRight > workingArea.Right)
			{
				if (left == workingArea.Left)
				{
					right -= (checkRight - workingArea.Right);
				}
				else
				{
					left -= (checkRight - workingArea.Right);
					if (left < workingArea.Left)
					{
						right -= (workingArea.Left - left);
						left = workingArea.Left;
					}
				}
			}

			// The control is moved above the cell only when it would run past the bottom of the
			// work area and the position above starts after zero.
			if ((workingArea.Bottom < (top + ctrl.Height))
				&& ((top - cellBounds2.Height - ctrl.Height - 1) > 0))
			{
				top = top - cellBounds2.Height - ctrl.Height - 1;
			}

			// Only in resize mode is the shrunk width applied. Otherwise the control keeps its own
			// width.
			if (isResize)
			{
				ctrl.Bounds = new Rectangle(left, top, right, ctrl.Height);
				return;
			}

			ctrl.Bounds = new Rectangle(left, top, ctrl.Width, ctrl.Height);
		}

		/// <summary>
		/// Alignment指定からStringFormatを作ります。
		/// </summary>
		/// <param name="alignment"></param>
		/// <returns></returns>
		public static StringFormat GetStringFormat(DataGridViewContentAlignment alignment)
		{
			// The caller owns the returned StringFormat, which is disposable.
			StringFormat result = new StringFormat();

			switch (alignment)
			{
				case DataGridViewContentAlignment.TopLeft:
					result.Alignment = StringAlignment.Near;
					result.LineAlignment = StringAlignment.Near;
					break;

				case DataGridViewContentAlignment.MiddleLeft:
					result.Alignment = StringAlignment.Near;
					result.LineAlignment = StringAlignment.Center;
					break;

				case DataGridViewContentAlignment.BottomLeft:
					result.Alignment = StringAlignment.Near;
					result.LineAlignment = StringAlignment.Far;
					break;

				case DataGridViewContentAlignment.TopCenter:
					result.Alignment = StringAlignment.Center;
					result.LineAlignment = StringAlignment.Near;
					break;

				case DataGridViewContentAlignment.MiddleCenter:
					result.Alignment = StringAlignment.Center;
					result.LineAlignment = StringAlignment.Center;
					break;

				case DataGridViewContentAlignment.BottomCenter:
					result.Alignment = StringAlignment.Center;
					result.LineAlignment = StringAlignment.Far;
					break;

				case DataGridViewContentAlignment.TopRight:
					result.Alignment = StringAlignment.Far;
					result.LineAlignment = StringAlignment.Near;
					break;

				case DataGridViewContentAlignment.MiddleRight:
					result.Alignment = StringAlignment.Far;
					result.LineAlignment = StringAlignment.Center;
					break;

				// BottomRight and any other value give bottom-right alignment.
				default:
					result.Alignment = StringAlignment.Far;
					result.LineAlignment = StringAlignment.Far;
					break;
			}

			return result;

		}

		/// <summary>
		/// TextFormatFlagsを作成します。
		/// </summary>
		public static TextFormatFlags ComputeTextFormatFlagsForCellStyleAlignment(DataGridViewContentAlignment alignment, DataGridViewTriState wrapMode)
		{
			// This stays false, so none of the right-to-left branches below ever run. Left and
			// right alignment are fixed.
			bool cellRightToLeft = false;

			TextFormatFlags flags;
			switch (alignment)
			{
				case DataGridViewContentAlignment.TopLeft:
					flags = TextFormatFlags.Default;
					if (cellRightToLeft)
					{
						flags |= TextFormatFlags.Right;
					}
					break;

				case DataGridViewContentAlignment.TopCenter:
					flags = TextFormatFlags.HorizontalCenter;
					break;

				case DataGridViewContentAlignment.TopRight:
					flags = TextFormatFlags.Default;
					if (!cellRightToLeft)
					{
						flags |= TextFormatFlags.Right;
					}
					break;

				case DataGridViewContentAlignment.MiddleLeft:
					flags = TextFormatFlags.VerticalCenter;
					if (cellRightToLeft)
					{
						flags |= TextFormatFlags.Right;
					}
					break;

				case DataGridViewContentAlignment.MiddleCenter:
					flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
					break;

				case DataGridViewContentAlignment.BottomCenter:
					flags = TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter;
					break;

				case DataGridViewContentAlignment.BottomRight:
					flags = TextFormatFlags.Bottom;
					if (!cellRightToLeft)
					{
						flags |= TextFormatFlags.Right;
					}
					break;

				case DataGridViewContentAlignment.MiddleRight:
					flags = TextFormatFlags.VerticalCenter;
					if (!cellRightToLeft)
					{
						flags |= TextFormatFlags.Right;
					}
					break;

				case DataGridViewContentAlignment.BottomLeft:
					flags = TextFormatFlags.Bottom;
					if (cellRightToLeft)
					{
						flags |= TextFormatFlags.Right;
					}
					break;

				// Any value not listed, such as NotSet, is centred both ways.
				default:
					flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
					break;
			}

			// Only an explicit False gives a single line. True and NotSet both allow word
			// wrapping.
			if (wrapMode == DataGridViewTriState.False)
			{
				flags |= TextFormatFlags.SingleLine;
			}
			else
			{
				flags |= TextFormatFlags.WordBreak;
			}

			// NoPrefix makes "&" show as itself instead of underlining the next character.
			flags |= TextFormatFlags.NoPrefix;
			flags |= TextFormatFlags.PreserveGraphicsClipping;

			if (cellRightToLeft)
			{
				flags |= TextFormatFlags.RightToLeft;
			}

			return flags;
		}

		/// <summary>
		/// マウスのホイールの動作を可能にします。
		/// </summary>
		/// <param name="e"></param>
		public virtual void DoMouseWheel(MouseEventArgs e)
		{
			// Makes the protected OnMouseWheel callable, so other code can forward wheel input to
			// the grid.
			OnMouseWheel(e);
		}

		/// <summary>
		/// 指定した行を可視行にする
		/// </summary>
		/// <param name="rowIndex"></param>
		public void MakeVisibleRow(int rowIndex)
		{
			// Scrolls up when the row is above the view. The loop then scrolls down one row at a
			// time until the row is at or above the last displayed row.
			if (FirstDisplayedScrollingRowIndex > rowIndex)
			{
				FirstDisplayedScrollingRowIndex = rowIndex;
			}
			while (Rows.GetLastRow(DataGridViewElementStates.Displayed) < rowIndex)
			{
				FirstDisplayedScrollingRowIndex++;
			}
		}

		/// <summary>
		/// 選択行の変更時に入力中のセルから入力用テキストボックスが無くなるので、
		/// 強制的に入力用テキストボックスを入力文字で埋める。
		/// </summary>
		/// <param name="rowIndex"></param>
		/// <param name="selected"></param>
		protected override void SetSelectedRowCore(int rowIndex, bool selected)
		{
			// The pending edit is committed before the row selection changes.
			EndEdit();
			base.SetSelectedRowCore(rowIndex, selected);
		}

		/// <summary>
		/// セルがダブルクリックされた際のイベントです。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnCellMouseDoubleClick(DataGridViewCellMouseEventArgs e)
		{
			base.OnCellMouseDoubleClick(e);

			// Header double-clicks have a negative index and are ignored. BeginEdit(true) selects
			// the cell's whole text.
			if (e.ColumnIndex >= 0 && e.RowIndex >= 0)
			{
				DataGridViewCell cell = this[e.ColumnIndex, e.RowIndex];
				if (!ReadOnly && !cell.ReadOnly && !cell.IsInEditMode)
				{
					BeginEdit(true);
				}
			}
		}

		private void ResetUIState()
		{
			// Calls non-public DataGridView members by name. If those members do not exist with
			// these signatures, InvokeMember throws.
			typeof(DataGridView).InvokeMember("ResetUIState", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, this, new object[] { true, true });
			if (VertScrollBar.Visible)
			{
				VertScrollBar.Value = (int)typeof(DataGridView).InvokeMember("ComputeHeightOfScrolledOffRows", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.InvokeMethod, null, this, null);
			}
		}

		private void RefreshHorizontalScroll()
		{
			// Runs when the first displayed column index is at or past the column count, as can
			// happen after a removal. Stepping the scrollbar value down by one and back makes the
			// grid re-apply its scroll position.
			if (base.HorizontalScrollBar.Visible && base.Columns.Count > 0 && base.FirstDisplayedScrollingColumnIndex >= base.Columns.Count)
			{
				if (HorizScrollBar.Value > 0)
				{
					int fdscci = HorizScrollBar.Value;
					HorizScrollBar.Value -= 1;
					HorizScrollBar.Value = fdscci;
				}
			}
		}


		/// <summary>
		/// ダブルバッファの設定
		/// </summary>
		/// <param name="value"></param>
		public void SetDoubleBuffered(bool value)
		{
			this.DoubleBuffered = value;
		}


		#endregion

		#region 破棄

		/// <summary>
		/// Set for the duration of Dispose, so OnColumnRemoved allows column removal during
		/// disposal.
		/// </summary>
		bool _disposing;

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
			_disposing = true;

			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}

			// Hides any tooltip that is showing, by calling the non-public ActivateToolTip with
			// named arguments.
			if (disposing)
			{
				// ツールチップを非表示にする
				GetType().InvokeMember("ActivateToolTip", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, this, new object[] { false, "", 0, 0 }, null, null, new string[] { "activate", "toolTipText", "columnIndex", "rowIndex" });
			}

			base.Dispose(disposing);

			// Cleared after base disposal, so removing a column later is again checked against
			// BeginUpdate.
			_disposing = false;
		}

		#endregion

		#region コンポーネント デザイナで生成されたコード

		/// <summary>
		/// Created in InitializeComponent and disposed in Dispose.
		/// </summary>
		System.ComponentModel.IContainer components;

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion

	}
}
