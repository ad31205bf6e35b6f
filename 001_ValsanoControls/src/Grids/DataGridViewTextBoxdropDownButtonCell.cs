/*
 * Text box cell that paints a combo-style drop-down button in its bottom-right corner and tracks
 * the mouse to show the button as normal, hot or pressed. The button appears when ShowAlwaysButton
 * is set, or when the grid is not read-only and the cell is selected and not being edited. Paint,
 * hit testing and mouse handling all make this choice through IsButtonDrawState and place the
 * button with GetButtonBounds. A left mouse-down on the button goes to the overridable
 * OnDropDownButtonClick instead of normal cell handling. SetValue_onDropDownClose lets subclasses
 * store a chosen value.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Valsano.Controls.Grids {
    public class DataGridViewTextBoxDropDownButtonCell : DataGridViewTextBoxCell {

        /// <summary>
        /// ドロップダウンボタンのサイズ。
        /// </summary>
        private Size dropDownButtonSize = new Size(15, 15);

        /// <summary>
        /// ドロップダウンボタンの描画状態。
        /// </summary>
        private ComboBoxState dropDownButtonDrawState = ComboBoxState.Normal;

        /// <summary>
        /// セルの状態にかかわらずボタンを常に表示するかどうか。
        /// </summary>
        private bool m_ShowAlwaysButton;

        /// <summary>
        /// These two widths also serve as the gap between the button and the cell's right and
        /// bottom edges.
        /// </summary>
        private const int CellBorderLeftWidth = 2; // DataGridView セルの左枠線の幅。
        private const int CellBorderTopWidth = 2; // DataGridView セルの上枠線の幅。

        protected ComboBoxState DropDownButtonDrawState {
            get { return this.dropDownButtonDrawState; }
            // Undefined values and unchanged values return early, so repeated mouse moves repaint
            // the cell only when the state really changes. DataGridView must be non-null.
            set {
                // 不正な値ならスルー
                if ((Enum.IsDefined(typeof(ComboBoxState), value) == false)) return;

                //　同じ値なら描画する必要なし
                if (this.dropDownButtonDrawState.Equals(value)) { return; }

                this.dropDownButtonDrawState = value;
                this.DataGridView.InvalidateCell(this);
            }
        }

        /// <summary>
        /// セルの未選択時にもボタンを常に表示するかどうか。
        /// </summary>
        /// <remarks>
        /// このプロパティのデフォルト値は false です。
        /// </remarks>
        public bool ShowAlwaysButton {
            get { return this.m_ShowAlwaysButton; }
            set { this.m_ShowAlwaysButton = value; }
        }

        /// <summary>
        /// ドロップダウン ボタンをクリックしたときに呼び出される。
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnDropDownButtonClick(DataGridViewCellMouseEventArgs e) {
            // ボタンを押す
            this.DropDownButtonDrawState = ComboBoxState.Pressed;
        }

        /// <summary>
        /// ボタン以外のセルがクリックされたときに呼び出される。
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnCellMouseDown(DataGridViewCellMouseEventArgs e) {
        }


        /// <summary>
        /// セルの描画。
        /// </summary>
        /// <param name="graphics">セルを描画する Graphics。</param>
        /// <param name="cellBounds">描画するセルの座標。</param>
        /// <param name="cellStyle">セルのスタイル。</param>
        /// <param name="advancedBorderStyle">セルの枠線のスタイル。</param>
        protected override void Paint(Graphics graphics, Rectangle clipBounds,
            Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value,
            object formattedValue, string errorText, DataGridViewCellStyle cellStyle,
            DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts) {

            // Padding.Right is replaced rather than added to: the button width plus 2, which is 17
            // pixels, so the text stops before the button. The button is drawn after base, so it
            // sits on top of the background.
            if (this.IsButtonDrawState(cellState)) {
                // パディングを元に戻して必要な領域だけ移す
                Padding padding = new Padding( cellStyle.Padding.Left, cellStyle.Padding.Top, cellStyle.Padding.Right, cellStyle.Padding.Bottom);

                // ドロップダウンボタン分の領域を空ける
                padding.Right = this.dropDownButtonSize.Width + CellBorderLeftWidth;
                // This assigns to the style object passed in for this paint.
                cellStyle.Padding = padding;

                // DataGridViewCell クラスの機能で、基本描画。
                base.Paint(graphics, clipBounds, cellBounds,
                    rowIndex, cellState, value, formattedValue, errorText, cellStyle,
                    advancedBorderStyle, paintParts);

                // ドロップダウンボタンの描画
                this.PaintDropDownButton(graphics, cellBounds);
            } else {
                base.Paint(graphics, clipBounds, cellBounds,
                rowIndex, cellState, value, formattedValue, errorText, cellStyle,
                advancedBorderStyle, paintParts);
            }
        }

        #region ボタンの描画に関するメソッド

        /// <summary>
        /// ドロップダウン ボタンの描画。
        /// </summary>
        /// <param name="graphics">セルを描画する Graphics。</param>
        /// <param name="cellBounds">描画するセルの座標。</param>
        private void PaintDropDownButton(Graphics graphics, Rectangle cellBounds) {
            // The bounds come back relative to the cell. An 80x22 cell gives (63,5,15,15), and a
            // cell at (200,40) shifts this to (263,45).
            Rectangle buttonBounds = this.GetButtonBounds(new Size(cellBounds.Width, cellBounds.Height));

            // ドロップダウンボタンの X座標、Y座標を、セルの X座標、Y座標に合わせる
            buttonBounds.X += cellBounds.X;
            buttonBounds.Y += cellBounds.Y;

            // ドロップダウンボタンがセルを超えて描画されないように調整。
            Region oldClip = graphics.Clip;
            // Clipping to the cell keeps a button larger than a small cell from drawing over its
            // neighbors; the previous clip is restored afterwards.
            graphics.SetClip(cellBounds, CombineMode.Intersect);

            if (Application.RenderWithVisualStyles) {
                ComboBoxRenderer.DrawDropDownButton(
                    graphics, buttonBounds, this.DropDownButtonDrawState);
            } else {
                // Without visual styles the classic button is always drawn Normal, so hot and
                // pressed looks show only with visual styles.
                ControlPaint.DrawComboButton(
                    graphics, buttonBounds, ButtonState.Normal);
            }

            // クリッピングを元に戻す。
            graphics.Clip = oldClip;
        }


        #endregion

        #region マウス操作に関するメソッド

        /// <summary>
        /// マウスボタンが押されたときに動作する
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e) {
            // A left press on the button presses it and skips both base.OnMouseDown and
            // OnCellMouseDown. Any other press takes the normal path.
            if (this.IsDropDownButtonHit(e)) {
                this.OnDropDownButtonClick(e);
            } else {
                base.OnMouseDown(e);
                this.OnCellMouseDown(e);
            }
        }

        /// <summary>
        /// マウスのシングルクリック（クリックしてすぐ離す）で動作する
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseClick(DataGridViewCellMouseEventArgs e) {
            // Button presses were already handled in OnMouseDown, so base.OnMouseClick runs only
            // for clicks elsewhere in the cell.
            if (!this.IsDropDownButtonHit(e)) {
                base.OnMouseClick(e);
            }
            // ドロップダウンボタンのクリックは MouseDown イベントで処理。
        }

        /// <summary>
        /// マウスが移動したときに動作する
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseMove(DataGridViewCellMouseEventArgs e) {
            base.OnMouseMove(e);
            // e.X and e.Y are relative to the cell, the same coordinate space as the bounds from
            // GetButtonBounds.
            if (this.IsButtonHit(e.X, e.Y)) {
                if (e.Button == MouseButtons.Left) {
                    // ボタンを押しながら
                    this.DropDownButtonDrawState =
                        ComboBoxState.Pressed;
                } else {
                    // ボタンの上にマウスポインタがある
                    this.DropDownButtonDrawState =
                        ComboBoxState.Hot;
                }
            } else {
                this.DropDownButtonDrawState =
                    ComboBoxState.Normal;
            }
        }

        /// <summary>
        /// マウスによって、カーソルが離れた時に動作する
        /// </summary>
        /// <param name="rowIndex"></param>
        protected override void OnMouseLeave(int rowIndex) {
            base.OnMouseLeave(rowIndex);
            // Resetting here keeps a hot or pressed look from staying after the pointer leaves the
            // cell.
            this.DropDownButtonDrawState = ComboBoxState.Normal;
        }

        #endregion

        #region ドロップダウンボタン関連

        /// <summary>
        /// 指定した座標がドロップダウン ボタン上にあるかどうかを取得。
        /// </summary>
        /// <param name="x">相対 X 座標。</param>
        /// <param name="y">相対 Y 座標。</param>
        /// <returns>
        /// 座標がドロップダウン ボタン上にあるなら true。
        /// それ以外は false。
        /// </returns>
        private bool IsButtonHit(int x, int y) {
            // A point counts as a hit only while the button is drawn, judged from the cell's
            // current State and Size.
            if (this.IsButtonDrawState(this.State)) {
                return this.GetButtonBounds(this.Size).Contains(x, y);
            }

            return false;
        }

        /// <summary>
        /// ボタンの状態の状態がボタンを表示してもいい状態下を判定。
        /// </summary>
        /// <param name="state"></param>
        private bool IsButtonDrawState(DataGridViewElementStates state) {
            if (this.ShowAlwaysButton) {
                return true;
            }

            // Uses the grid-wide ReadOnly flag and the Selected bit of the given state.
            return !this.DataGridView.ReadOnly && !this.IsInEditMode &&
                   ((state & DataGridViewElementStates.Selected) ==
                    DataGridViewElementStates.Selected);
        }

        /// <summary>
        /// 相対座標系でのドロップダウン ボタンの座標を取得。
        /// </summary>
        /// <param name="cellSize">セルのサイズ。</param>
        /// <returns>相対座標系でのドロップダウン ボタンの座標。</returns>
        private Rectangle GetButtonBounds(Size cellSize) {
            // Anchors the button to the bottom-right corner, 2 pixels in from the right and bottom
            // edges.
            int buttonX = cellSize.Width - this.dropDownButtonSize.Width - CellBorderLeftWidth;
            int buttonY = cellSize.Height - this.dropDownButtonSize.Height - CellBorderTopWidth;
            return new Rectangle(buttonX, buttonY, this.dropDownButtonSize.Width, this.dropDownButtonSize.Height);
        }

        /// <summary>
        /// ドロップダウン ボタンがクリックされたかどうかを取得。
        /// </summary>
        /// <param name="e"></param>
        /// <returns>
        /// マウス左ボタンでドロップダウン ボタンがクリックされたなら true。
        /// それ以外は false。
        /// </returns>
        private bool IsDropDownButtonHit(DataGridViewCellMouseEventArgs e) {
            // A press with any other mouse button over the button area counts as an ordinary cell
            // click.
            return this.IsButtonHit(e.X, e.Y) && e.Button == MouseButtons.Left;
        }
        #endregion

        /// <summary>
        /// 表示する値を設定（ドロップダウンさせてる間に、DataGridView 側がロックされ更新されないようにしてる。
        /// </summary>
        /// <param name="value"></param>
        protected void SetValue_onDropDownClose(object value)
        {
            // Value is set between the two dirty notices; the closing false call clears the dirty
            // mark once the value is stored. DataGridView must be non-null.
            this.DataGridView.NotifyCurrentCellDirty(true);

            this.Value = value;

            this.DataGridView.NotifyCurrentCellDirty(false);

        }
    }
}
