/*
 * Two drop-down-list combo boxes whose list positions equal alignment enum values, so
 * SelectedIndex is cast straight to and from the enum. The vertical box fills its items from
 * StringAlignment with a three-label array. The horizontal box uses a five-label array indexed by
 * StringAlignmentEx, or, when 縦書き表示 is true, a three-label array indexed by StringAlignment. Both
 * boxes fill their items in the constructor and clear them again in design mode once the control
 * is created. Because a cast stands in for lookup, item order must stay equal to enum numeric
 * order, and no selection reads as Center.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DevComponents.DotNetBar.Controls;
using Valsano.Drawing;
using System.ComponentModel;

namespace Valsano.Controls
{
    /// <summary>
    ///  配置を値を指定して縦方向配置へ移行するためのコンボボックスコントール。
    /// <remarks>列挙の数値に対しアイテムを追加の追加</remarks>
    /// </summary>
    public class VerticalStringAlignComboBox : ComboBoxEx
    {
        /// <summary>
        /// 不正な呼び出し対策・コントロールの引数なしコンストラクター
        /// <remarks>コンストラクタオーバーロード無しに起因するVisualStudioによるエラーの解消</remarks>
        /// </summary>
        public VerticalStringAlignComboBox()
            : this(null)
        {

        }

        /// <summary>
        /// 垂直方向の配置文言
        /// </summary>
        string[] VerticalStringAlignName = new string[]
            {
                "上",
                "中",
                "下",
            };

        /// <summary>
        /// 垂直方向の配置用のコンボボックス
        /// </summary>
        public VerticalStringAlignComboBox(IContainer container)
            : base()
        {
            //コンテナが渡されたら自身を追加
            if (container != null)
            {
                // Joining the container lets it dispose this control together with the other
                // components.
                container.Add(this);
            }

            //コンボボックスの表示スタイルとしてドロップダウンを指定する
            this.DropDownStyle = ComboBoxStyle.DropDownList;

            //描画オプションを所有者描画（固定サイズ）に指定する
            DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;

            // 垂直方向の独自アイテムを追加する。
            AddItems();
        }

        /// <summary>
        /// コントロールが作成されたときに呼び出される。
        /// <remarks>デザイン時は標準アイテムを削除する</remarks>
        /// </summary>
        protected override void OnCreateControl()
        {
            // Items were already added by the constructor, and the base call runs before they are
            // cleared in design mode; at run time they remain.
            base.OnCreateControl();

            if (this.DesignMode)
            {
                // Windowsフォームデザイナで、コンボボックスに標準アイテムが追加されないようにする。
                this.Items.Clear();
            }
        }

        /// <summary>
        /// 独自アイテムの追加メソッド
        /// <remarks>
        /// クラスのメソッドの外で独自アイテムを登録するとデザイン時にフォームが重たくなる。
        /// </remarks>
        /// </summary>
        protected void AddItems()
        {
            // Clearing first keeps a repeated call from appending a second set of labels.
            this.Items.Clear();
            foreach (StringAlignment item in Enum.GetValues(typeof(StringAlignment)))
            {
                // StringAlignment is Near=0, Center=1, Far=2, so the labels land at indexes 0 to 2
                // in enum order, which is what the SelectedAlign casts rely on.
                this.Items.Add(VerticalStringAlignName[(int)item]);
            }
        }

        /// <summary>
        /// アイテムのコレクション
        /// </summary>
        [Browsable(false)]
        public new ComboBox.ObjectCollection Items
        {
            // Hidden from the property grid so the designer offers no editor for the fixed item
            // list.
            get { return base.Items; }
        }

        /// <summary>
        /// 垂直方向の配置の設定用プロパティ
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public StringAlignment SelectedAlign
        {
            get
            {
                // コンボボックスが未選択のとき、センタリングにする
                if (this.SelectedIndex == -1)
                {
                    // -1 means nothing is selected, for example after the design-time Clear, and
                    // is reported as Center rather than being cast.
                    return StringAlignment.Center;
                }
                // Direct cast: index 2 becomes StringAlignment.Far.
                return (StringAlignment)this.SelectedIndex;
            }
            set
            {
                // Setting Near selects index 0; a value with no matching item makes the
                // SelectedIndex setter throw ArgumentOutOfRangeException.
                this.SelectedIndex = (int)value;
            }
        }
    }



    /// <summary>
    ///  水平方向へ配置を値を指定して横方向配置の値を追加したコンボボックスコントール。
    /// <remarks>列挙の数値に対しアイテムを追加の追加</remarks>
    /// </summary>
    public class HorizonalStringAlignComboBox : ComboBoxEx
    {

        /// <summary>
        /// 不正な呼び出し対策・コントロールの引数なしコンストラクター
        /// <remarks>コンストラクタオーバーロード無しに起因するVisualStudioによるエラーの解消</remarks>
        /// </summary>
        public HorizonalStringAlignComboBox()
            : this(null)
        {

        }

        /// <summary>
        /// 縦書き表示かどうか
        /// </summary>
        private bool _ResultVertical = false;

        /// <summary>
        /// 水平方向の配置文言
        /// </summary>
        string[] HorizonalStringAlignName = new string[]
            {
                "左",
                "中",
                "右",
                "均等割付",
                "均等割付 両端空き",
            };

        /// <summary>
        /// 縦書きの水平方向の配置文言
        /// </summary>
        string[] VerticalStringAlignName = new string[]
            {
                "左",
                "中",
                "右",
            };

        /// <summary>
        /// 水平方向の配置用のコンボボックス
        /// </summary>
        public HorizonalStringAlignComboBox(IContainer container)
            : base()
        {
            // コンテナが渡されたら自身を追加
            if (container != null)
            {
                // Same container registration as in the vertical box.
                container.Add(this);
            }

            // コンボボックスの表示スタイルとしてドロップダウンを指定する

            this.DropDownStyle = ComboBoxStyle.DropDownList;

            // 描画オプションを所有者描画（固定サイズ）に指定する
            DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;

            // 垂直と水平方向の独自アイテムを選択し、登録する。
            InitItems();
        }

        /// <summary>
        /// コントロールが作成されたときに呼び出される。
        /// <remarks>デザイン時は標準アイテムを削除する</remarks>
        /// </summary>
        protected override void OnCreateControl()
        {
            // As in the vertical box, the constructor-filled items are removed only in design
            // mode.
            base.OnCreateControl();

            if (this.DesignMode)
            {
                // Windowsフォームデザイナで、コンボボックスに標準アイテムが追加されないようにする。
                this.Items.Clear();
            }
        }

        /// <summary>
        /// 水平方向への独自アイテムの追加メソッド
        /// <remarks>
        /// クラスのメソッドの外で独自アイテムを登録するとデザイン時にフォームが重たくなる。
        /// </remarks>
        /// </summary>
        protected void AddItems()
        {
            this.Items.Clear();
            // Each StringAlignmentEx value is used as an index into the five-label array, so every
            // value must be below 5 and the list follows enum order.
            foreach (StringAlignmentEx item in Enum.GetValues(typeof(StringAlignmentEx)))
            {
                this.Items.Add(HorizonalStringAlignName[(int)item]);
            }
        }

        /// <summary>
        /// 縦書きへ追加の水平方向独自アイテムの追加メソッド
        /// <remarks>
        /// 縦書きの時のみ提示し、クラスのメソッドの外で独自アイテムを登録するとデザイン時にフォームが重たくなる。
        /// </remarks>
        /// </summary>
        protected void AddItems縦書き表示()
        {
            // Vertical mode rebuilds from StringAlignment, leaving only three items, so the two
            // justify choices cannot be picked.
            this.Items.Clear();
            foreach (StringAlignment item in Enum.GetValues(typeof(StringAlignment)))
            {
                this.Items.Add(VerticalStringAlignName[(int)item]);
            }
        }

        /// <summary>
        /// 縦書きの時に独自アイテムの登録メソッドを切り替える。
        /// </summary>
        protected void InitItems()
        {
            // _ResultVertical decides which list is built; at construction it is false, so the
            // five-label list is used.
            if (_ResultVertical)
            {
                AddItems縦書き表示();
                return;
            }
            AddItems();
        }

        /// <summary>
        /// アイテムのコレクション
        /// </summary>
        [Browsable(false)]
        public new ComboBox.ObjectCollection Items
        {
            // Hidden from the property grid, as in the vertical box.
            get { return base.Items; }
        }

        /// <summary>
        /// 水平方向の独自アイテムの配置の設定用プロパティ
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public StringAlignmentEx SelectedAlignFx
        {
            get
            {
                // コンボボックスが未選択のとき、センタリングにする
                if (this.SelectedIndex == -1)
                {
                    // An empty selection is reported as Center, which the 縦書き表示 setter then
                    // reapplies after rebuilding the list.
                    return StringAlignmentEx.Center;
                }
                // The same cast is used in both modes; in vertical mode only indexes 0 to 2 can
                // occur.
                return (StringAlignmentEx)this.SelectedIndex;
            }
            set
            {
                // A value beyond the current item count throws, which is why the 縦書き表示 setter maps
                // justify values to Center before reapplying them.
                this.SelectedIndex = (int)value;
            }
        }

        /// <summary>
        /// 水平方向の独自アイテムを文脈別へ替えるプロパティ
        /// </summary>
        [Browsable(false)]
        [DefaultValue(false)]
        public bool 縦書き表示
        {
            get { return _ResultVertical; }
            set
            {
                // The order matters: the current selection is read before InitItems clears the
                // list and loses it, then written back once the new list is in place.
                _ResultVertical = value;

                // 保存しておいた値を取得しておく
                StringAlignmentEx selectedAlign = this.SelectedAlignFx;

                // 縦書きでは均等割付が使えないので中央にする
                if (_ResultVertical)
                {
                    // For example, with Justify selected, setting true turns it into Center,
                    // rebuilds a three-item list, and selects Center; turning vertical off keeps
                    // the selection as it is, because every three-item index also exists in the
                    // five-item list.
                    if (selectedAlign == StringAlignmentEx.Justify || selectedAlign == StringAlignmentEx.JustifyAndSpaceEqually)
                    {
                        selectedAlign = StringAlignmentEx.Center;
                    }
                }

                // アイテム入れ替えを実行
                InitItems();

                // 新しいアイテムをコンボボックスに適用する
                this.SelectedAlignFx = selectedAlign;
            }
        }
    }
}
