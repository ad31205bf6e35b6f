/*
 * Extends the tree view with drag-and-drop moving or copying of nodes, double buffering chosen by
 * Windows version, right-click selection, and optional suppression of double-clicks on state
 * images. During a drag, OnDragOver highlights the node under the pointer, tracks it in mDropNode
 * and decides the allowed effect. OnDragDrop restores the highlight, raises BeforeTreeNodeMove and
 * then moves or clones the dragged node under the target. The scroll timer runs from DragEnter
 * until DragDrop or DragLeave; the expand timer opens a collapsed node the pointer rests on.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Valsano.Win32;
using System.Diagnostics.Contracts;
using Valsano.Utils;

namespace Valsano.Controls
{
  /// <summary>
  /// 拡張したツリービューです
  /// </summary>
  public class TreeViewEx : TreeView
  {
    /// <summary>
    /// Win32 tree-view message and style values used for native double buffering, background color
    /// and client printing, plus the double-click message filtered in WndProc.
    /// </summary>
    private const uint TVM_SETEXTENDEDSTYLE = 0x112C;
    private const uint TVM_SETBKCOLOR = 0x111D;
    private const int TVS_EX_DOUBLEBUFFER = 0x0004;
    private const int WM_PRINTCLIENT = 0x0318;
    private const int PRF_CLIENT = 0x0004;
    private const int WM_LBUTTONDBLCLK = 0x0203;

    /// <summary>
    /// The node currently highlighted as the drop target; TimerExpand_Tick expands this node.
    /// </summary>
    private TreeNode mDropNode;
    private Timer mTimerScroll;
    private Timer mTimerExpand;

    /// <summary>
    /// Only one saved color pair exists. ChangeBackColor overwrites it and ReturnBackColor applies
    /// it to whatever node is passed, so only one highlighted node can be restored at a time.
    /// </summary>
    private Color mBackColor;
    private Color mForeColor;

    /// <summary>
    /// マウスの右クリック時にノードを選択するかを取得または設定する
    /// </summary>
    private bool _RightClickSelect = true;

    private System.ComponentModel.IContainer components;

    /// <summary>
    /// マウスの右クリック時にノードを選択するかを取得または設定する
    /// </summary>
    [Description("マウスの右クリック時にノードを選択するかを設定します。"), Category("動作")]
    [Browsable(true)]
    public bool RightClickSelect
    {
      get { return _RightClickSelect; }
      set { _RightClickSelect = value; }
    }

    /// <summary>
    /// ドラッグ＆ドロップでNodeが移動する直前のイベント
    /// </summary>
    [Description("ドラッグ＆ドロップでNodeが移動する直前のイベント")]
    [Category("ドラッグ アンド ドロップ")]
    public event TreeNodeMoveEventHandler BeforeTreeNodeMove;

    /// <summary>
    /// TreeViewExクラスの新しいインスタンスを初期化する
    /// </summary>
    public TreeViewEx()
      : this(null)
    {
    }

    /// <summary>
    /// TreeViewExクラスの新しいインスタンスを初期化する
    /// </summary>
    public TreeViewEx(System.ComponentModel.IContainer container)
    {
      this.mDropNode = null;

      this.mTimerScroll = new Timer();
      this.mTimerScroll.Interval = 200;
      this.mTimerScroll.Tick += new EventHandler(TimerScroll_Tick);

      this.mTimerExpand = new Timer();
      this.mTimerExpand.Interval = 1000;
      this.mTimerExpand.Tick += new EventHandler(TimerExpand_Tick);

      if (container != null)
      {
        container.Add(this);
      }

      InitializeComponent();
      // Must run before the handle exists, since InitalizePaint throws once it does.
      InitalizePaint();

      InitalizeCheckCheckChank();
    }

    /// <summary>
    /// 表示高速化のための初期化
    /// </summary>
    private void InitalizePaint()
    {
      if (this.IsHandleCreated)
      {
        throw new Exception("表示する前に設定する必要があります。");
      }

      // Double buffering is turned on only when the utility reports XP, or Vista and later. On XP,
      // UserPaint is added as well, which sends painting through OnPaint.
      if (SystemEnvironmentUtility.IsWinXP() || SystemEnvironmentUtility.IsWinVistaorLater())
      {
        this.DoubleBuffered = true;

        // WinXPではThemesが有効のときに一部の表示がおかしくなるようだ
        if (SystemEnvironmentUtility.IsWinXP())
        {
          this.SetStyle(ControlStyles.UserPaint, true);
        }
      }
    }

    /// <summary>
    /// ハンドルを変更した際に呼ばれます
    /// </summary>
    protected override void OnHandleCreated(EventArgs e)
    {
      base.OnHandleCreated(e);

      // Repeated on every handle creation because the native settings belong to the handle; the
      // color sent is the BackColor at that moment.
      if (this.DoubleBuffered)
      {
        if (SystemEnvironmentUtility.IsWinVistaorLater())
        {
          // Experience Style
          User32DLL.SendMessage(this.Handle, TVM_SETEXTENDEDSTYLE, TVS_EX_DOUBLEBUFFER, TVS_EX_DOUBLEBUFFER);
        }
        User32DLL.SendMessage(this.Handle, TVM_SETBKCOLOR, 0, ColorTranslator.ToWin32(this.BackColor));
      }
    }

    /// <summary>
    /// 描画イベントを発生させる(不必要な再描画を抑制するための処理)
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      // Runs when UserPaint is set, as InitalizePaint does on XP, which stops the native control
      // painting itself. WM_PRINTCLIENT sent to DefWndProc makes it draw its client area into the
      // buffered Graphics through its HDC.
      if (this.DoubleBuffered && this.GetStyle(ControlStyles.UserPaint))
      {
        Message m = new Message();
        m.HWnd = this.Handle;
        m.Msg = WM_PRINTCLIENT;
        m.WParam = e.Graphics.GetHdc();
        m.LParam = (IntPtr)PRF_CLIENT;

        this.DefWndProc(ref m);
        // The HDC is released before base.OnPaint because GDI+ cannot draw on a Graphics while its
        // HDC is held.
        e.Graphics.ReleaseHdc(m.WParam);
      }

      // なぜか、Graphics.ReleaseHdcした結果も書く必要があった
      base.OnPaint(e);
    }

    /// <summary>
    /// ドラッグを開始した場合
    /// </summary>
    protected override void OnItemDrag(ItemDragEventArgs e)
    {
      // The dragged node becomes SelectedNode before ItemDrag subscribers run, and its colors are
      // saved for restoring later.
      SelectedNode = (TreeNode)e.Item;

      // ドラッグしている要素の色を保存する
      ChangeBackColor((TreeNode)e.Item);

      base.OnItemDrag(e);
    }

    /// <summary>
    /// ドラッグ中にマウスが移動した場合
    /// </summary>
    protected override void OnDragOver(DragEventArgs e)
    {
      // Set to whatever the source allows before base.OnDragOver, so DragOver subscribers can
      // narrow it and the checks below apply on top.
      e.Effect = e.AllowedEffect;
      base.OnDragOver(e);

      // ドラッグしているNodeを取得する
      TreeNode targetNode = (TreeNode)e.Data.GetData(typeof(TreeNode));

      // マウスの座標はTreeView基準
      Point targetPoint = this.PointToClient(new Point(e.X, e.Y));

      // targetNode is the dragged node, or null when the data holds no TreeNode; dropTargetNode is
      // the node under the pointer in client coordinates.
      TreeNode dropTargetNode = this.GetNodeAt(targetPoint);

      if (dropTargetNode == null)
      {
        e.Effect = DragDropEffects.None;
        return;
      }

      // Called before mDropNode is updated, so the expand timer stays enabled only while the
      // pointer is over the same node as on the previous DragOver. Arriving on a new node switches
      // it off, which restarts the one-second wait.
      TimerExpandChange(dropTargetNode);

      // ドロップしようとしているNodeが変わった場合
      if (mDropNode != dropTargetNode)
      {
        // 前にドロップしようとしていたNodeの反転を戻す
        if (mDropNode != null)
        {
          ReturnBackColor(this.mDropNode);
        }

        // ドラッグしている要素を新しくドロップしようとしているNodeと比較し
        // 異なる場合にのみ背景色を反転する
        if (targetNode != dropTargetNode)
        {
          // The target's own colors are saved before it is painted with highlight colors. Hovering
          // over the dragged node itself leaves it unhighlighted.
          ChangeBackColor(dropTargetNode);

          // マウスがツリー外にある場合は除く
          if (e.Effect != DragDropEffects.None)
          {
            // 新しくドロップしようとしているNodeの背景色を反転する
            dropTargetNode.BackColor = SystemColors.Highlight;
            dropTargetNode.ForeColor = SystemColors.HighlightText;
          }
        }

        this.mDropNode = dropTargetNode;
      }

      // targetNodeがある場合だけ判定処理をおこなう
      if (targetNode != null && e.Effect != DragDropEffects.None)
      {
        // マウスがドロップ可能か不可能かの判定処理
        // ドロップしようとしているNodeが移動している要素を含む場合は、何もできない
        for (TreeNode node = dropTargetNode; node.Parent != null; node = node.Parent)
        {
          // Walks every ancestor of the drop target. If the dragged node is one of them, dropping
          // would place it inside its own subtree, so the drop is refused; for A with child B,
          // hovering over B finds B.Parent == A.
          if (node.Parent == targetNode)
          {
            // マウス カーソルは無効であることを表す
            e.Effect = DragDropEffects.None;
            break;
          }
        }

        // コピーでないときに処理する
        if (e.Effect != DragDropEffects.Copy)
        {
          // ドロップしようとしているNode情報がもともと親か、自分そのものの場合は
          // ここでDropを無視する
          if (dropTargetNode == targetNode.Parent || dropTargetNode == targetNode)
          {
            // For a move, dropping on the current parent or on the node itself would change
            // nothing, so it is refused; copies still pass.
            e.Effect = DragDropEffects.None;
          }
        }
      }
    }

    private void TimerExpandChange(TreeNode dropTargetNode)
    {
      // 同じNodeの上にある間だけ展開用のTimerを動かす
      mTimerExpand.Enabled =
        dropTargetNode != null &&
        mDropNode != null &&
        mDropNode == dropTargetNode &&
        mDropNode.Nodes.Count > 0 &&
        !mDropNode.IsExpanded;
    }


    /// <summary>
    /// ドロップ時のイベント
    /// </summary>
    protected override void OnDragDrop(DragEventArgs e)
    {
      base.OnDragDrop(e);

      // Turn off the feedback.
      if (this.mDropNode != null)
      {
        // The highlight is cleared and scrolling stopped before the effect check, so a refused
        // drop also leaves the tree in its normal colors.
        ReturnBackColor(this.mDropNode);
      }

      // Timerをストップする
      mTimerScroll.Enabled = false;

      if (e.Effect == DragDropEffects.None)
      {
        return;
      }

      TreeNode dragNode = (TreeNode)e.Data.GetData(typeof(System.Windows.Forms.TreeNode));

      // マウスカーソルがドロップ可能であり、現在マウスがあるNodeを取得する
      TreeNode dropNode = GetNodeAt(this.PointToClient(new Point(e.X, e.Y)));

      // 自分自身へのドロップは無視する
      if (dragNode != null && dragNode != dropNode)
      {
        TreeNodeMoveEventArgs arg = new TreeNodeMoveEventArgs(dragNode, dropNode, e.Effect);
        // Handlers can change arg.Effect; None cancels the drop, and any effect other than Move
        // adds a copy of the node instead.
        OnBeforeTreeNodeMove(this, arg);

        if (arg.Effect == DragDropEffects.None)
        {
          return;
        }

        if (arg.Effect == DragDropEffects.Move)
        {
          // targetNodeがrootで存在する場合
          if (dragNode.Parent == null)
          {
            this.Nodes.Remove(dragNode);
          }
          else
          {
            dragNode.Parent.Nodes.Remove(dragNode);
          }
        }

        if (arg.Effect != DragDropEffects.Move)
        {
          // TreeNode.Clone copies the node with its whole subtree, and the original stays where it
          // was.
          dragNode = (TreeNode)dragNode.Clone();
        }

        // とりあえず、マウスがあるNodeの子供に追加する
        dropNode.Nodes.Add(dragNode);


        // The dropped node ends up as the last child of the target; expanding and selecting it
        // puts the result in view.
        dropNode.Expand();
        SelectedNode = dragNode;
      }
    }

    /// <summary>
    /// マウスがウインドウ内になると、呼ばれる
    /// </summary>
    protected override void OnDragEnter(DragEventArgs e)
    {
      base.OnDragEnter(e);
      // The scroll timer runs for the whole drag inside the control and is stopped in OnDragDrop
      // or OnDragLeave.
      mTimerScroll.Enabled = true;
    }

    /// <summary>
    ///  マウスがウインドウ外になると、呼ばれる
    /// </summary>
    protected override void OnDragLeave(EventArgs e)
    {
      base.OnDragLeave(e);

      if (mDropNode != null)
      {
        ReturnBackColor(mDropNode);
      }

      // ドラッグはキャンセルされたので、ScrollingのTimerを停止する
      mTimerScroll.Enabled = false;
    }

    protected override void OnGiveFeedback(GiveFeedbackEventArgs e)
    {
      base.OnGiveFeedback(e);
    }

    protected override void OnAfterExpand(TreeViewEventArgs aTreeViewEventArgs)
    {
      base.OnAfterExpand(aTreeViewEventArgs);
      // Any expansion, by the timer or by the user, stops the expand timer so it does not fire
      // again.
      mTimerExpand.Enabled = false;
    }

    /// <summary>
    /// ドラッグ中にマウスがツリーの上端または下端にある場合にスクロールする
    /// </summary>
    private void TimerScroll_Tick(object sender, EventArgs e)
    {
      // TreeView中のマウスの座標を取得する
      Point targetPoint = this.PointToClient(Control.MousePosition);

      TreeNode targetNode = this.GetNodeAt(targetPoint);

      // 何もない部分は除く
      if (targetNode == null)
      {
        return;
      }

      // 上に持ってきた場合Scrollを行う
      if (targetPoint.Y < 30)
      {
        // Within 30 pixels of the top, the previous visible node is brought into view. With
        // Size.Height 300, a Y above 270 takes the downward branch instead.
        if (targetNode.PrevVisibleNode != null)
        {
          targetNode = targetNode.PrevVisibleNode;
          targetNode.EnsureVisible();
          this.Refresh();
          return;
        }
      }
      else if (targetPoint.Y > this.Size.Height - 30)
      {
        if (targetNode.NextVisibleNode != null)
        {
          targetNode = targetNode.NextVisibleNode;
          targetNode.EnsureVisible();
          this.Refresh();
          return;
        }
      }
    }


    /// <summary>
    /// 一秒以上次のNodeにマウスがあった場合は、自動的にExpandするための処理
    /// </summary>
    private void TimerExpand_Tick(object sender, EventArgs e)
    {
      if (mDropNode != null && mDropNode.Nodes.Count > 0 && !mDropNode.IsExpanded)
      {
        mDropNode.Expand();
      }
    }

    /// <summary>
    /// 元の背景色を保存する
    /// </summary>
    private void ChangeBackColor(TreeNode aTreeNode)
    {
      mBackColor = aTreeNode.BackColor;
      mForeColor = aTreeNode.ForeColor;
    }

    /// <summary>
    /// 保存した背景色に戻す
    /// </summary>
    private void ReturnBackColor(TreeNode aTreeNode)
    {
      aTreeNode.BackColor = mBackColor;
      aTreeNode.ForeColor = mForeColor;
    }

    /// <summary>
    /// TreeNodeMove直前のイベントを発生させます。
    /// </summary>
    protected virtual void OnBeforeTreeNodeMove(object sender,TreeNodeMoveEventArgs e)
    {
      // Virtual so derived classes can act around raising the event; handlers may change e.Effect,
      // which OnDragDrop reads afterwards.
      if(BeforeTreeNodeMove != null)
      {
        BeforeTreeNodeMove(sender, e);
      }
    }

    /// <summary>
    /// <see cref="System.Windows.Forms.TreeView"/>にメッセージを送ります。
    /// </summary>
    protected override void WndProc(ref Message m)
    {
      bool ignoreMessage = false;
      // Only a left double-click on a state image is swallowed, and only when CheckBoxes and
      // IgnoreDoubleClick are both true; the position comes from the current cursor rather than
      // the message.
      if (CheckBoxes && IgnoreDoubleClick && m.Msg == WM_LBUTTONDBLCLK)
      {
        // ダブルクリックの場合はクリック位置を取得する
        Point p = this.PointToClient(Control.MousePosition);

        TreeViewHitTestInfo info = this.HitTest(p.X, p.Y);
        if (info != null && info.Location == TreeViewHitTestLocations.StateImage)
        {
          // ダブルクリックを無視する
          ignoreMessage = true;
        }
      }

      if (ignoreMessage)
      {
        // The message never reaches base.WndProc, so the native control does not act on that
        // double-click.
        m.Result = IntPtr.Zero;
      }
      else
      {
        base.WndProc(ref m);
      }
    }

    /// <summary>
    /// リソースを後片付けします。
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region コンポーネント デザイナで生成されたコード
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }
    #endregion

    /// <summary>
    /// mouseが右クリックで選択カーソルへの移動を設定
    /// </summary>
    private void InitalizeCheckCheckChank()
    {
      this.MouseDown += new MouseEventHandler(TreeViewEx_MouseDown);
    }

    /// <summary>
    /// MouseDownのイベントハンドラです。
    /// </summary>
    private void TreeViewEx_MouseDown(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Right && _RightClickSelect)
      {
        // クリックされた位置にあるノードを取得する
        TreeViewHitTestInfo info = this.HitTest(e.X, e.Y);
        // Moves the selection to the right-clicked node; the assignment is skipped when no node is
        // hit or that node is already selected.
        if (info.Node != null && info.Node != this.SelectedNode)
        {
          this.SelectedNode = info.Node;
        }
      }
    }


    /// <summary>
    /// CheckBoxesがtrueのとき、チェックボックス上でダブルクリックしたときにイベントを発生させないかを取得、設定します。
    /// </summary>
    [Description("CheckBoxes が true のとき、チェックボックス上でダブルクリックされたときにイベントを無視するかを指定します。"), Browsable(true), Category("動作")]
    public bool IgnoreDoubleClick { get; set; }
  }
}
