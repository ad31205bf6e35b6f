/*
 * Shows the shell namespace as a folder tree rooted at the desktop, filled in lazily as nodes are
 * expanded. Each folder node carries a FOLDERNODEDATA in its Tag, which owns the item's relative
 * ID list, its absolute ID list and its IShellFolder. UpdateShellNodes enumerates a folder's
 * subfolders into such nodes and gives each folder that has subfolders a placeholder child.
 * OnBeforeExpand swaps that placeholder for the real children on the first expansion. Setting Path
 * parses the string through the desktop folder into an absolute ID list, and InitTreeFromPIDL
 * expands the tree down to it. ClearNodes must run before nodes are dropped so that the native
 * lists and COM references are released.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Valsano.Win32;
using Valsano.Utils;
using IShellFolder = Valsano.Win32.Shell32DLL.IShellFolder;
using IEnumIDList = Valsano.Win32.Shell32DLL.IEnumIDList;
using SHCONTF = Valsano.Win32.Shell32DLL.SHCONTF;
using SFGAOF = Valsano.Win32.Shell32DLL.SFGAOF;
using SHGNO = Valsano.Win32.Shell32DLL.SHGNO;
using CSIDL = Valsano.Win32.Shell32DLL.CSIDL;
using SHFILEINFO = Valsano.Win32.Shell32DLL.SHFILEINFO;

namespace Valsano.Controls
{
	/// <summary>
	/// フォルダビューコントロール
	/// </summary>
	public class FolderView : TreeViewEx
	{
		#region private members

		/// <summary>
		/// フォルダビューの子ノード情報
		/// </summary>
		public class FOLDERNODEDATA : IDisposable
		{
			/// <summary>
			/// Item ID list relative to the parent folder; for the root node this is the same
			/// pointer as pCombineIDList.
			/// </summary>
			public IntPtr pIDList = IntPtr.Zero;
			/// <summary>
			/// Absolute ID list from the desktop, built by joining the parent's absolute list with
			/// pIDList; it is used for paths, icons and tree searches.
			/// </summary>
			public IntPtr pCombineIDList = IntPtr.Zero;
			/// <summary>
			/// Folder object for this item, used to enumerate, name and compare its children.
			/// </summary>
			public IShellFolder ShellFolder;

			bool m_Disposed = false;

			// デストラクタで終了時にDisposeを呼ぶ
			~FOLDERNODEDATA()
			{
				// The finalizer passes false, but Dispose(bool) frees the same native and COM
				// resources either way.
				this.Dispose(false);
			}
			public void Dispose()
			{
				this.Dispose(true);
				// The resources are already freed, so the finalizer does not need to run.
				GC.SuppressFinalize(this);
			}
			public void Dispose(bool isDesposing)
			{
				// m_Disposed makes any repeated Dispose call do nothing.
				if (this.m_Disposed == false)
				{
					if (ShellFolder != null)
						Marshal.ReleaseComObject(ShellFolder);

					// When both fields hold the same pointer, as on the root node, the second
					// field is cleared first so the list is freed only once.
					if ((IntPtr)pIDList == pCombineIDList)
						pCombineIDList = IntPtr.Zero;

					if ((!this.pIDList.Equals(IntPtr.Zero)))
						Shell32DLL.DisposePIDL(this.pIDList);

					if ((!this.pCombineIDList.Equals(IntPtr.Zero)))
						Shell32DLL.DisposePIDL(this.pCombineIDList);

					ShellFolder = null;
					this.pIDList = IntPtr.Zero;
					this.pCombineIDList = IntPtr.Zero;
					this.m_Disposed = true;
				}
			}
		}
		/// <summary>
		/// フォルダビュー表示タイプ
		/// </summary>
		public enum FV_VIEW_TYPE
		{
			/// <summary>
			/// Shows only folders that are file system locations.
			/// </summary>
			FVT_NORMAL = 0,    //通常
			/// <summary>
			/// Shows every enumerated folder, including non file system ones, but archive files are
			/// still excluded.
			/// </summary>
			FVT_ALL,    // 全ての情報
		}
		/// <summary>
		/// TreeViewExの子ノードソート用
		/// </summary>
		class NodeComparer : System.Collections.IComparer
		{
			/// <summary>
			/// Orders sibling nodes by asking their shared parent's IShellFolder to compare their
			/// relative ID lists. It returns 0 for non-nodes, for the root node and for nodes whose
			/// Tag is not folder data, such as the expand placeholder.
			/// </summary>
			public int Compare(object x, object y)
			{
				TreeNode tx = x as TreeNode;
				if (tx == null)
					return 0;
				FOLDERNODEDATA fx = tx.Tag as FOLDERNODEDATA;
				TreeNode ty = y as TreeNode;
				if (ty == null)
					return 0;
				FOLDERNODEDATA fy = ty.Tag as FOLDERNODEDATA;
				if (tx.Parent == null)
					return 0;
				FOLDERNODEDATA fp = tx.Parent.Tag as FOLDERNODEDATA;
				if (fp == null || fx == null || fy == null)
					return 0;
				// tx,ty の親フォルダでIDリストを比較する
				int ret = fp.ShellFolder.CompareIDs(0, fx.pIDList, fy.pIDList);
				// CompareIDs returns an HRESULT whose low 16 bits hold the signed result, so
				// masking and casting to short turns 0xFFFF into -1. A failed call sorts x first.
				if (ComHelper.Succeeded(ret))
					return (short)(0xffff & ret);
				else
					return -1;
			}
		}

		/// <summary>
		/// Tree view message used to attach the system image list to this control.
		/// </summary>
		private const uint TVM_SETIMAGELIST = 0x1109;

		/// <summary>
		/// Read by UpdateShellNodes, so a change only affects folders enumerated afterwards.
		/// </summary>
		private FV_VIEW_TYPE m_ViewType = FV_VIEW_TYPE.FVT_NORMAL;
		private bool m_bRefresh = true;
		/// <summary>
		/// Desktop IShellFolder, whose CompareIDs and ParseDisplayName work on absolute ID lists;
		/// the root node's data holds this same object.
		/// </summary>
		private IShellFolder m_mdsktopDir = null;
		/// <summary>
		/// Handle of the system small-icon image list; it stays zero until the first GetImageIndex
		/// call.
		/// </summary>
		private IntPtr m_hImageList = IntPtr.Zero;
		private System.ComponentModel.IContainer components;

		#endregion

		#region constructors and destructors

		public FolderView()
			: this(null)
		{
		}

		public FolderView(IContainer container)
		{
			ShowNodeToolTips = true;

			//
			// Required for Designer support
			//
			if (container != null)
				container.Add(this);

			InitializeComponent();

			// ノードのソートの設定
			this.Sorted = true;
			// Sorting goes through NodeComparer, so children follow the order the shell defines.
			this.TreeViewNodeSorter = new NodeComparer();

			// The tree is built only when the control is sited outside design mode; otherwise no
			// nodes are created here.
			if (this.Site != null && this.Site.DesignMode == false)
				Init();
		}

		#endregion

		#region protected

		/// <summary>
		/// A folder with subfolders starts with one placeholder child tagged "DUMMYNODE". On the
		/// first expansion that placeholder is replaced by the real children. If enumeration fails,
		/// the expansion is cancelled so the node stays collapsed.
		/// </summary>
		protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
		{
			// 待ち状態にする
			Cursor oldCur = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			// ビューの更新中断
			this.BeginUpdate();
			try
			{
				// ダミーノードが設定されいてたら子ノードを作成
				if (e.Node.Nodes.Count == 1)
				{
					TreeNode htnItem = e.Node.Nodes[0];
					if (htnItem != null)
					{
						if (htnItem.Tag != null && htnItem.Tag.ToString() == "DUMMYNODE")
						{
							if (! UpdateShellNodes(e.Node))
								e.Cancel = true;
						}
					}
				}
			}
			finally
			{
				// 中断の解除
				this.EndUpdate();
			}

			base.OnBeforeExpand(e);

			// The cursor is restored only after the base handler, so it stays busy while
			// BeforeExpand subscribers run.
			Cursor.Current = oldCur;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// F5 is handled here only when F5Refresh is on, and in that case the key is not passed
			// to the base class.
			if (m_bRefresh && (e.KeyCode == Keys.F5))
			{
				//ツリー表示を最新の情報に更新させる
				Refresh();
				//ノードの再選択
				if (this.SelectedNode == null)
				{
					// If the previous selection was not found again after the rebuild, the root
					// node is selected.
					this.SelectedNode = this.Nodes[0];
				}
			}
			else
				base.OnKeyDown(e);
		}


		#endregion

		#region public

		[Browsable(false)]
		public new TreeNodeCollection Nodes { get { return base.Nodes; } }
		[Browsable(false)]
		public string Path { get { return GetPath(); } set { SetPath(value); } }
		[Browsable(false)]
		public bool IsSpecialFolder { get { return IsSpecialFolderNode(this.SelectedNode); } }

		/// <summary>
		/// F5キーが押されたとき自分で再描画処理をするかを設定します
		/// </summary>
		[Category("FolderView")]
		[Browsable(true)]
		[Description("F5キーを押したときに、最新の状態に更新するかの設定を行います。")]
		[DefaultValue(true)]
		public bool F5Refresh
		{
			get
			{
				return m_bRefresh;
			}
			set
			{
				m_bRefresh = value;
			}
		}
		/// <summary>
		/// ビューの表示タイプを取りだしたりセットしたりします。
		/// </summary>
		[Category("FolderView")]
		[Browsable(true)]
		[DefaultValue(FV_VIEW_TYPE.FVT_NORMAL)]
		[Description("表示タイプを設定します。 NORMALは、ゴミ箱などが表示されません。")]
		public FV_VIEW_TYPE ViewType
		{
			get { return m_ViewType; }
			set { m_ViewType = value; }
		}

		#endregion

		#region private

		/// <summary>
		/// 初期化
		/// </summary>
		void Init()
		{
			// コントロール全体をクリアしておく
			CreateRootFolder();
			// Rebuilds the whole tree from the desktop and expands the root so its children are
			// visible.
			if (this.Nodes.Count > 0)
				this.Nodes[0].Expand();
		}
		/// <summary>
		/// 更新
		/// </summary>
		void Refresh()
		{
			// Without a selection there is nothing to reselect, and the tree is left as it is.
			if (this.SelectedNode == null)
				return;
			// 待ち状態にする
			Cursor oldCur = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			// ビューの更新中断
			this.BeginUpdate();
			try
			{
				FOLDERNODEDATA fnd = this.SelectedNode.Tag as FOLDERNODEDATA;
				IntPtr pidl = IntPtr.Zero;

				// 再選択のためにコピーしたポインタを取得しておく
				if (fnd != null)
				{
					// Init disposes every node's data, which frees this list, so a copy is taken
					// first and freed after reselecting.
					pidl = Shell32DLL.CopyPIDL(fnd.pCombineIDList);
				}

				// 一番最初から再構築
				Init();

				if (pidl!=IntPtr.Zero)
				{
					InitTreeFromPIDL(pidl);
					Shell32DLL.DisposePIDL(pidl);
				}
			}
			finally
			{
				// 中断の解除
				this.EndUpdate();
				Cursor.Current = oldCur;
			}
		}
		/// <summary>
		/// フルパスを返す
		/// </summary>
		/// <returns></returns>
		string GetPath()
		{
			// Returns an empty string when nothing is selected.
			if (this.SelectedNode != null)
				return GetFilePath(this.SelectedNode);
			else
				return "";
		}
		/// <summary>
		/// フルパスを選択します
		/// </summary>
		/// <param name="Value"></param>
		void SetPath(string Value)
		{
			// Null or empty input leaves the selection unchanged.
			if (string.IsNullOrEmpty(Value))
				return;

			// 同じパスだったら更新しない
			if (StringUtility.CompareNoCase(Value, GetPath()) == 0)
				return;

			PathString path = new PathString(Value);
			path.FolderString();
			bool bFind = false;
			IntPtr pNewItemIDList = IntPtr.Zero;
			UInt32 dwSFlags = 0;
			try
			{
				// Parsing through the desktop folder yields an ID list that is absolute from the
				// desktop, which is what InitTreeFromPIDL and FindPIDL compare against.
				UInt32 pchEaten = 0;	// 処理した文字数
				// ビューの解析名を処理するインターフェイス
				if (ComHelper.Succeeded(this.m_mdsktopDir.ParseDisplayName(IntPtr.Zero,
					IntPtr.Zero, path.Path, ref pchEaten, ref pNewItemIDList, ref dwSFlags)))
				{
					InitTreeFromPIDL(pNewItemIDList);
					bFind = true;
				}
			}
			catch
			{
				bFind = false;
			}

			// Any failure to parse, including an exception from the shell, falls back to selecting
			// the root node.
			if (!bFind)
			{
				SelectedNode = Nodes[0];
			}
		}
		/// <summary>
		/// PIDLを元にノードを表示する
		/// </summary>
		/// <param name="pidl">PIDL</param>
		void InitTreeFromPIDL(IntPtr pidl)
		{
			// 選択が一緒だったら更新しない
			if (SelectedNode != null)
			{
				// This returns early only when the selected node holds this exact pointer; an
				// equal list at another address still goes through the search.
				FOLDERNODEDATA fnd = SelectedNode.Tag as FOLDERNODEDATA;
				if (fnd != null)
					if (fnd.pIDList == pidl)
						return;
			}

			List<IntPtr> listPIDL = null;
			try
			{
				// pidlのリスト作成
				listPIDL = Shell32DLL.CreatePIDList(pidl);
				// The last entry is freed and dropped, so the loop below walks the remaining
				// entries and the full list is matched separately afterwards.
				if (listPIDL.Count > 0)
				{
					// 最後は単項目形式だから削除する
					IntPtr plast = listPIDL[listPIDL.Count - 1];
					Shell32DLL.DisposePIDL(plast);
					listPIDL.RemoveAt(listPIDL.Count - 1);
				}

				// ルートノードの子ノードから探す
				TreeNode tn = Nodes[0];
				// Expanding each matched node fires OnBeforeExpand, which fills in its children so
				// the next entry can be found one level lower. The walk stops at the first entry
				// with no match.
				foreach (IntPtr pidlCurrent in listPIDL)
				{
					TreeNode tnw = FindPIDL(pidlCurrent, tn);
					if (tnw == null)
						break;
					tn = tnw;

					// 選択状態にする
					SelectedNode = tn;
					// ノードを展開
					tn.Expand();
				}

				// 直子の見つからなかったpidlを探して選択する
				tn = FindPIDL(pidl, tn);
				// If the full list is not found under the deepest node reached, the selection
				// stays on that node.
				if (tn != null)
				{
					// 選択状態にする
					SelectedNode = tn;
					// ノード位置が見えるためにスクロール
					tn.EnsureVisible();
				}
			}
			finally
			{
				// The list and its remaining entries are released even when a search throws.
				if (listPIDL != null)
					Shell32DLL.DestroyPIDLList(listPIDL);
			}
		}

		// tn(distNode)の配下の子ノードに、指定したpidlがあるか深さ優先で探す
		TreeNode FindPIDL(IntPtr pidlDist, TreeNode distNode)
		{
			// Matches each node's absolute list using the desktop folder's CompareIDs, so pidlDist
			// must be absolute too. Only nodes already created are searched, and placeholder
			// children are skipped because their Tag is a string. Returns null when nothing
			// matches.
			TreeNode srcRet = null;

			// ノードを再帰的に探索する
			foreach (TreeNode tn in distNode.Nodes)
			{
				FOLDERNODEDATA fnd = tn.Tag as FOLDERNODEDATA;
				if (fnd != null)
				{
					if (m_mdsktopDir.CompareIDs(0, pidlDist, fnd.pCombineIDList) == 0)
					{
						srcRet = tn;
						break;
					}
					else
					{
						srcRet = FindPIDL(pidlDist, tn);
						if (srcRet != null)
							break;
					}
				}
			}
			return srcRet;
		}

		#region フォルダビューのノードの生成

		/// <summary>
		/// ルートノード(一番上)を作成
		/// </summary>
		void CreateRootFolder()
		{
			// すべてのノードをクリアする
			ClearNodes(this.Nodes);

			// The root data holds the desktop folder object and the desktop's own ID list, stored
			// as both its relative and its absolute list.
			FOLDERNODEDATA fnd = new FOLDERNODEDATA();

			// デスクトップのシェルフォルダを取得してそこからスタートする
			m_mdsktopDir = null;
			// Failing to get the desktop folder or its ID list throws, since no node can be built
			// without them.
			if (ComHelper.Failed(Shell32DLL.SHGetDesktopFolder(ref m_mdsktopDir)))
				throw new Exception("FolderView Desktopの取得に失敗しました");

			// 各ItemのIShellFolderを取得する時に、必要なので ShellFolderとしてnull以外情報
			fnd.ShellFolder = m_mdsktopDir;

			// ルートノードのアイテムのIDリストを取得
			if (ComHelper.Failed(Shell32DLL.SHGetSpecialFolderLocation(
				IntPtr.Zero, CSIDL.DESKTOP, ref fnd.pIDList)))
				throw new Exception("FolderView CreateRootFolder Desktopの取得に失敗しました");
			fnd.pCombineIDList = fnd.pIDList;
			// アイテムに表示するテキスト
			string strText = ShlwApiDLL.GetDisplayName(fnd.ShellFolder, fnd.pIDList, SHGNO.NORMAL);

			// Unlike other folders, the root's children are enumerated immediately rather than
			// through a placeholder.
			TreeNode tn = new TreeNode(strText,
				GetImageIndex(fnd.pCombineIDList, false, true),
				GetImageIndex(fnd.pCombineIDList, true, true));
			// ノードのユーザ領域を作成する
			tn.Tag = fnd;

			// ルートノードの追加
			this.Nodes.Add(tn);

			// 子ノードの作成
			UpdateShellNodes(tn);
		}
		/// <summary>
		/// treenodeの子要素を探索する
		/// </summary>
		/// <param name="tn">親ノード</param>
		/// <returns></returns>
		bool UpdateShellNodes(TreeNode tn)
		{
			// A string Tag throws on this cast, while a null Tag ends in the catch below and
			// returns false.
			FOLDERNODEDATA fnd = (FOLDERNODEDATA)tn.Tag;

			// フォルダを列挙するためのインターフェイスを取得
			IEnumIDList privEnumTmp = null;
			// Only folders are requested, hidden ones included. A nonzero result or an exception
			// returns false before the existing children are touched, so the placeholder stays in
			// place.
			try
			{
				// 中に含まれるファイルが見えないようにする
				if (fnd.ShellFolder.EnumObjects(this.Handle,
					SHCONTF.FOLDERS | SHCONTF.INCLUDEHIDDEN, ref privEnumTmp) != 0)
					return false;
			}
			catch
			{
				// アクセスできないフォルダへのアクセス保護
				if (privEnumTmp != null)
					Marshal.ReleaseComObject(privEnumTmp);
				return false;
			}

			// 既存の子ノードをクリアする
			ClearNodes(tn.Nodes);

			IntPtr pIDPrivTmp = IntPtr.Zero;
			int nSize = 0;
			UInt32 uMergeTmp;
			try
			{
				// Fetches one item at a time and stops at the first call that does not return 0
				// with exactly one non-null item.
				while ((uMergeTmp = privEnumTmp.Next(
					1, ref pIDPrivTmp, ref nSize)) == 0 && (!pIDPrivTmp.Equals(IntPtr.Zero)) && nSize == 1)
				{
					// 親のフルパスPIDLと合成して browsableなPIDLを作る
					IntPtr pCombineIDList = Shell32DLL.ConcatPIDLs(fnd.pCombineIDList, pIDPrivTmp);

					// ビューの表示タイプでフィルターをかける
					if (this.m_ViewType == FV_VIEW_TYPE.FVT_ALL ||
						// ファイルシステムの場所かどうか
						Shell32DLL.IsFileSystemFolder(pCombineIDList))
					{
						// 圧縮(zip) ファイルを除外
						if (! Shell32DLL.IsArchiveFile(fnd.ShellFolder, pIDPrivTmp))
						{
							// The new node's data takes ownership of both the relative and the
							// absolute list, and freeing them becomes the job of ClearNodes.
							FOLDERNODEDATA childDef = new FOLDERNODEDATA();
							childDef.pCombineIDList = pCombineIDList;
							childDef.pIDList = pIDPrivTmp;

							// BindToObject gives the child its own folder object, used later to
							// enumerate its children.
							fnd.ShellFolder.BindToObject(pIDPrivTmp, IntPtr.Zero,
								ref Valsano.Win32.Shell32DLL.IID_IShellFolder, ref childDef.ShellFolder);

							// アイテムに表示するテキスト
							string strText = ShlwApiDLL.GetDisplayName(fnd.ShellFolder, pIDPrivTmp, SHGNO.INFOLDER);
							
							// 新規にノードを作成
							SFGAOF flgOfItem = SFGAOF.HASSUBFOLDER;
							// HASSUBFOLDER is passed in as the attribute to query, and the same
							// variable receives the result.
							fnd.ShellFolder.GetAttributesOf(1, ref pIDPrivTmp, ref flgOfItem);
							bool bHasSubFolder = (flgOfItem & SFGAOF.HASSUBFOLDER) != 0;

							TreeNode newTn = new TreeNode(strText,
								GetImageIndex(childDef.pCombineIDList, false, bHasSubFolder),
								GetImageIndex(childDef.pCombineIDList, true, bHasSubFolder));
							// ノードにアイテム情報を記憶させておく
							newTn.Tag = childDef;
							// 新規ノードへ子ノードとして追加
							tn.Nodes.Add(newTn);

							// 子フォルダがあるとき
							if (bHasSubFolder)
							{
								// +マークを付加するために子としてダミーを作成
								TreeNode tnTemp = new TreeNode();
								// Placeholder child that makes the tree draw an expand mark;
								// OnBeforeExpand recognises it by this Tag.
								tnTemp.Tag = "DUMMYNODE";
								newTn.Nodes.Add(tnTemp);
							}

							pIDPrivTmp = IntPtr.Zero;	// pidlの管理を新規ノードに任せるのでゼロを代入する
							nSize = 0;
							continue;
						}
					}

					// ノード登録されなかったらUnmanageで登録されたポインタを開放しておく
					Shell32DLL.DisposePIDL(pCombineIDList);
					Shell32DLL.DisposePIDL(pIDPrivTmp);
				}
			}
			finally
			{
				// The enumerator is released even if building a node throws.
				if (privEnumTmp != null)
					Marshal.ReleaseComObject(privEnumTmp);
			}

			return true;
		}

		#endregion

		#region ノード便利関数群の作成

		/// <summary>
		/// 絶対パスを返す
		/// </summary>
		/// <param name="tn"></param>
		/// <returns></returns>
		public string GetFilePath(TreeNode tn)
		{
			// TreeNodeのTagフィールドに入っている、ShellのIDリストからPATHを返す
			FOLDERNODEDATA fnd = tn.Tag as FOLDERNODEDATA;
			// The 260-character buffer matches the Windows MAX_PATH limit.
			try
			{
				// 文字列を格納するメモリ領域を確保
				StringBuilder szBuff = new StringBuilder(260);

				// SHGetPathFromIDListを実行し、文字列を受け取る
				Shell32DLL.SHGetPathFromIDList(fnd.pCombineIDList, szBuff);

				// 取得したパスを返す
				PathString path = new PathString(szBuff.ToString());
				// An empty result means the item has no file system path. For a special folder at
				// level 0 or 1 the node text plus a backslash is returned, otherwise an empty
				// string. IsSpecialFolder tests the selected node, not tn.
				if (path.Path == "")
				{
					if (IsSpecialFolder && tn.Level < 2)
						return tn.Text + "\\";
					else
						return "";
				}
				path.FolderString();
				return path.Path;
			}
			catch
			{
				// Any exception, including one from a node whose Tag is not folder data, yields an
				// empty string.
				return "";
			}
		}

		/// <summary>
		/// ノードをクリアする
		/// </summary>
		/// <param name="nodes">クリアするノード</param>
		public void ClearNodes(TreeNodeCollection nodes)
		{
			FOLDERNODEDATA fnd;
			// Each node's data is disposed, which frees its ID lists and releases its folder
			// object, before its children are handled recursively and the collection is cleared.
			// Placeholder nodes have a string Tag and are only removed.
			foreach (TreeNode tn in nodes)
			{
				// アイテムの解放
				fnd = tn.Tag as FOLDERNODEDATA;
                if (fnd != null)
                {
                    fnd.Dispose();
                    tn.Tag = null;
                }

				// 再帰的に子ノードの解放
				ClearNodes(tn.Nodes);
			}
			nodes.Clear();
		}

		// 指定ノードが特殊フォルダかどうか
		bool IsSpecialFolderNode(TreeNode specNode)
		{
			// Returns false for a null node or for a node without folder data.
			bool bRet = false;
			if (specNode != null)
			{
				if (specNode.Level >= 0)
				{
					FOLDERNODEDATA fnd = specNode.Tag as FOLDERNODEDATA;
					if (fnd == null)
						return false;
					bRet = Shell32DLL.IsSpecialFolder(fnd.pCombineIDList);
				}
			}
			return bRet;
		}

		/// <summary>
		/// システムイメージリストからIndex取得
		/// </summary>
		/// <param name="pidl">アイテムのファイル順列のポインタ</param>
		/// <param name="bSelected">TVIS_SELECTED アイテムが選択されているなら1、そうでないなら0。</param>
		/// <param name="bIcon">アイコン,TVIS_STATEIMAGE  アイテムがステートイメージを持っているなら1、そうでないなら0。</param>
		/// <returns></returns>
		int GetImageIndex(IntPtr pidl, bool bSelected, bool bIcon)
		{
			// On the first call, the system small-icon image list handle is fetched through
			// SHGetFileInfo with SYSICONINDEX and attached to the tree. USEFILEATTRIBUTES lets the
			// ".txt" name be used without touching a real file.
			if (this.m_hImageList == IntPtr.Zero)
			{
				//Image配列の設定
				try
				{
					// SendMessageの引数
					SHFILEINFO shfi = new Valsano.Win32.Shell32DLL.SHFILEINFO();
					// 初回呼び出しでイメージリストのハンドル取得する
					// TVSIL_NORMAL 標準のアイコンを保持するイメージ リスト ハンドルを含めます。
					this.m_hImageList = Valsano.Win32.Shell32DLL.SHGetFileInfo(".txt", 0, ref shfi, (uint)Marshal.SizeOf(shfi),
						Valsano.Win32.Shell32DLL.SHGFI.SMALLICON | Valsano.Win32.Shell32DLL.SHGFI.USEFILEATTRIBUTES | Valsano.Win32.Shell32DLL.SHGFI.SYSICONINDEX);
					// SendMessage(TVM_SETIMAGELIST,0,imagelist handle)
					Valsano.Win32.User32DLL.SendMessage(this.Handle, TVM_SETIMAGELIST, 0, m_hImageList);
				}
				catch (Exception e)
				{
					throw new Exception("FolderView ImageListの設定に失敗しました" + "\n" + e.Message);
				}
			}

			// Returns the shell's index into that same system list for the given absolute ID list.
			return Valsano.Win32.Shell32DLL.GetShellImage(pidl, false, bSelected);
		}

		#endregion

		#endregion

		#region private function

		#region Windows フォーム デザイナで生成されたコード

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion

		#endregion

		#region dispose
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					// Clearing the nodes frees each node's native ID lists and COM folder
					// references.
					ClearNodes(this.Nodes);
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion
	}
}
