/*
 * Extends the split container with a UserSplitterMoved event that fires only when a key or
 * mouse-button release changes SplitterDistance. Each of the two overrides reads the distance,
 * lets the base class handle the release, and then compares the two values. Setting
 * SplitterDistance from code goes through neither override, so it never raises the event.
 */
using System;
using System.Windows.Forms;

namespace Valsano.Controls
{
    /// <summary>
    /// サイドバーの幅を変更したとき、イベントが発生するように機能拡張したもの。
    /// （公式ではProtected Overrideで拡張することを推奨しているが、あえてEventにした。）
    /// </summary>
    public class SplitContainerEx : SplitContainer
    {
        #region ■フィールド

        /// <summary>
        /// Backing delegate behind the custom add/remove accessors; it is null until the first
        /// handler is added and again after the last one is removed.
        /// </summary>
        private EventHandler _userSplitterMoved;
        private System.ComponentModel.IContainer components;

        #endregion

        #region □コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SplitContainerEx()
        {
            InitializeComponent();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SplitContainerEx(System.ComponentModel.IContainer container)
        {
            // The container must not be null here, because Add is called on it directly; use the
            // parameterless constructor when there is no container.
            container.Add(this);

            InitializeComponent();
        }

        #endregion

        #region ■プロパティ

        /// <summary>
        /// ユーザのドラック操作によりスプリッタが移動時に発生
        /// </summary>
        public event EventHandler UserSplitterMoved
        {
            add { _userSplitterMoved += value; }
            remove { _userSplitterMoved -= value; }
        }

        #endregion

        #region ■メソッド（オーバーライド）

        /// <summary>
        /// キーを離した時に呼ばれる
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            // The distance is captured before base.OnKeyUp runs, so the comparison afterwards sees
            // only changes made while handling this release; for example 200 before and 240 after
            // raises the event, while 200 and 200 does not.
            int beforeDist = this.SplitterDistance;

            base.OnKeyUp(e);

            if (beforeDist != this.SplitterDistance && (this._userSplitterMoved != null))
            {
                _userSplitterMoved(this, new EventArgs());
            }
        }

        /// <summary>
        /// マウスボタンを離した時に呼ばれる
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Same before/after comparison as OnKeyUp, applied to the end of a mouse drag.
            int beforeDist = this.SplitterDistance;

            base.OnMouseUp(e);

            if (beforeDist != this.SplitterDistance && (this._userSplitterMoved != null))
            {
                _userSplitterMoved(this, new EventArgs());
            }
        }

        /// <summary>
        /// スプリットコンテナの解放時に実行する処理
        /// <remarks>コンポーネントを解放するだけ</remarks>
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The inner container is disposed only on an explicit Dispose, not from the finalizer
            // path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region ■メソッド

        /// <summary>
        /// スプリットコンテナの初期化を行うメソッド
        /// <remarks>現在はコンポーネントのインスタンスを作成するだけ</remarks>
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
