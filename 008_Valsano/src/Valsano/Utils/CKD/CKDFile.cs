/*
 * Turns an encrypted CKD estimate into a KSDX task tree. A load decrypts the file to a temp path,
 * parses its XML with XPath into a CKDRootTaskItem whose children are CKDTaskItems linked by
 * ParentID, then walks that tree depth first. The walk copies names, attributes and resource rows
 * into fresh KSDX items and rescales quantities through each level's unit quantity. The
 * constructor reads a regex from a KCM settings file once, and the conversion uses that pattern to
 * reclassify machine rows as materials. TaskAttribute and ResourceItems each point back at the
 * item that owns them, which is how the conversion climbs from an attribute or row to its task and
 * that task's parents.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.XPath;

namespace Valsano.Utils.CKD
{
	/// <summary>
	/// Loads an encrypted CKD estimate, builds a CKD task tree from its XML and copies that tree
	/// into a KSDX task tree. The KSDX root comes from a fresh KSDXFile, taken anew by each
	/// load.
	/// </summary>
	public class CKDFile
	{
		/// <summary>
		/// Set to the decrypted temp path while parsing; CKDFileInitialize clears it.
		/// </summary>
		private string cf_strFilePath;
		/// <summary>
		/// CKD tree built by the last parse. It is replaced with a new empty root before each
		/// parse, so trees from earlier files are never merged into it.
		/// </summary>
		private CKDRootTaskItem cf_CKDRootTask;
		/// <summary>
		/// KSDX tree handed out by ConvertToKSDXTask. ConvertToKSDXTaskTree swaps in a fresh root
		/// on each conversion, so a caller holding an older reference keeps the older tree.
		/// </summary>
		private Valsano.Utils.KSDX.KSDXTaskItem cf_KSDXRootTask;
		/// <summary>
		/// Packed version with two decimal digits per part, for example 10000 for 1.0.0; null until
		/// a file has been parsed.
		/// </summary>
		private int? cf_nFileVersion = null;
		/// <summary>
		/// Regex read from the KCM file; while it is empty, GetKSDXMaterialType reclassifies
		/// nothing.
		/// </summary>
		private string cf_正規表現 = "";

		public CKDFile()
		{
			cf_strFilePath = "";
			// Starts with an empty root named "" with ID 0, so the tree is never null before a
			// load.
			cf_CKDRootTask = new CKDRootTaskItem("", 0);
			var ksdxFile = new Valsano.Utils.KSDX.KSDXFile();
			cf_KSDXRootTask = ksdxFile.ルート工種;

			var userFilePath = new PathString(LormedorEnvironmentWrapper.GetCommonFilesPath());
			// The settings file is read only here. If it is missing, the pattern stays empty and
			// machine rows keep their group.
			loadConvertKCM(userFilePath.Path + "KSDX\\KsConvertCKDFile.KCM");
		}

		/// <summary>
		/// Resets the path and the CKD tree only; the KSDX tree, the version and the KCM pattern
		/// are left as they are.
		/// </summary>
		public void CKDFileInitialize()
		{
			cf_strFilePath = "";
			cf_CKDRootTask.Initialize();
		}

		public Valsano.Utils.KSDX.KSDXTaskItem ConvertToKSDXTask
		{
			get { return cf_KSDXRootTask; }
		}

		/// <summary>
		/// Unpacks cf_nFileVersion two digits at a time from the right and joins the parts with
		/// dots. For 10203 the steps give 3, then 2, then 1, read back as "1.2.3", and 10000 gives
		/// "1.0.0". A null or zero value gives an empty string, and a part such as 03 prints as 3,
		/// so 10003 reads "1.0.3".
		/// </summary>
		public string Version
		{
			get
			{
				string version = string.Empty;
				if (cf_nFileVersion != null)
				{
					int ver = cf_nFileVersion.Value;
					while (ver > 0)
					{
						version = (ver % 100).ToString() + version;
						ver /= 100;
						if (ver > 0)
						{
							version = '.' + version;
						}
					}
				}
				return version;
			}
		}

		/// <summary>
		/// Decrypts to a temp file, parses it, converts it to KSDX and then deletes the temp file, also
		/// when a step throws.
		/// The conversion runs even when parsing returned false, so the KSDX root is overwritten
		/// from whatever was parsed. A decryption failure throws instead of returning false.
		/// </summary>
		public bool LoadFromEncodeCKDFile(string filename)
		{
			// Any file already at the temp name is removed, so decryption writes to an empty path.
			var decodedFilePath = LormedorEnvironmentWrapper.GetTempFileName();
			FileUtility.DeleteFile(decodedFilePath);
			try
			{
				bool ret = LoadFromCKDFile(filename, decodedFilePath);
				if (ret)
				{
					// The previous CKD tree is dropped before parsing, so even a parse that
					// returns false leaves only what this file produced.
					cf_CKDRootTask = new CKDRootTaskItem("", 0);
					ret = LoadFromClearCKDFile(decodedFilePath);
					// Passing no destination makes ConvertToKSDXTaskTree build a new KSDX root
					// from the CKD root.
					ConvertToKSDXTaskTree((CustomCKDTaskItem)cf_CKDRootTask, null);
				}

				return ret;
			}
			finally
			{
				FileUtility.DeleteFile(decodedFilePath);
			}
		}

		/// <summary>
		/// Works on a temporary copy that keeps the source's extension, so the source file itself
		/// is never handed to the decryptor. Returns false only when the source file does not
		/// exist.
		/// </summary>
		private bool LoadFromCKDFile(string encodeCkdFilePath, string decodedFilePath)
		{
			if (!File.Exists(encodeCkdFilePath))
			{
				return false;
			}
			var extension = System.IO.Path.GetExtension(encodeCkdFilePath);
			var tempFilePath = LormedorEnvironmentWrapper.GetTempFileName();
			tempFilePath = System.IO.Path.ChangeExtension(tempFilePath, extension);

			FileUtility.CopyFileWait(encodeCkdFilePath, tempFilePath, true);

			//暗号解除
			var nRet = KsdxClient.KsdxUtilsFactory.KSDXUtils.DecryptCKDFile(tempFilePath, decodedFilePath);
			// The copy is removed before the result is checked, so it is also removed when
			// decryption reports a failure.
			FileUtility.DeleteFile(tempFilePath);
			if (nRet != 0)
			{
				throw new System.Exception(string.Format("CKDファイルの取込に失敗しました ({0})", nRet));
			}
			return true;
		}

		/// <summary>
		/// Reads the decrypted XML. The result is the task-linking result when a 工種データList element
		/// exists; otherwise it is the root-node result, or false when neither part is found.
		/// </summary>
		private bool LoadFromClearCKDFile(string clearCkdFilePath)
		{
			cf_strFilePath = clearCkdFilePath;
			XmlTextReader reader = null;
			if (!File.Exists(clearCkdFilePath))
			{
				return false;
			}
			try
			{
				reader = new XmlTextReader(clearCkdFilePath);
				// Clearing the resolver stops the reader from fetching external DTDs or entities
				// named in the file.
				reader.XmlResolver = null;
				XPathDocument doc = new XPathDocument(reader);
				XPathNavigator pathDoc = doc.CreateNavigator();
				bool bRet = false;

				pathDoc.MoveToRoot();
				XPathNavigator pathDataNode = pathDoc.SelectSingleNode("データ");
				// A file with no データ wrapper is read as version 1.0.0, and the document root
				// stands in for the data node.
				if (pathDataNode == null) // if Ver 1.0		
				{
					cf_nFileVersion = 10000; // 1.0.0
					pathDataNode = pathDoc;
				}
				else
				{
					// A missing Version attribute gives an empty string, which Convert.ToInt32
					// rejects with a FormatException.
					cf_nFileVersion = Convert.ToInt32(pathDataNode.GetAttribute("Version", ""));
				}

				var pathTaskListNode = pathDataNode.SelectSingleNode("工事工種データList");
				if (pathTaskListNode != null)
				{
					var pathRootTaskNode = pathTaskListNode.SelectSingleNode("ルート工種データ");
					if (pathRootTaskNode != null)
					{
						bRet = LoadFromRootTaskNode(cf_CKDRootTask, pathRootTaskNode);
					}
					var pathTasksNode = pathTaskListNode.SelectSingleNode("工種データList");
					if (pathTasksNode != null)
					{
						// Tasks are collected as a flat list first and linked afterwards, so a
						// child may appear in the file before its parent.
						var tasks = new System.Collections.Generic.List<CKDTaskItem>();
						if (pathTasksNode.MoveToChild(XPathNodeType.Element))
						{
							do
							{
								// Elements with any other name inside the list are skipped.
								if (pathTasksNode.Name == "工種データ")
								{
									var task = new CKDTaskItem();
									if (LoadFromTaskNode(task, pathTasksNode))
									{
										tasks.Add(task);
									}
								}
							} while (pathTasksNode.MoveToNext(XPathNodeType.Element));
						}
						bRet = LoadFromTaskNodes(cf_CKDRootTask, tasks);
					}
				}

				return bRet;
			}
			finally
			{
				// The reader is closed on every path out of the try, including exceptions thrown
				// by XPathDocument or Convert.ToInt32.
				if (reader != null)
				{
					reader.Close();
				}
			}
		}

		/// <summary>
		/// Fills the root item from its element. It returns false only when the navigator is not on
		/// a ルート工種データ element. A missing 工種ID attribute reaches Convert.ToInt32 as an empty string
		/// and throws.
		/// </summary>
		private bool LoadFromRootTaskNode(CKDRootTaskItem rootTaskItem, XPathNavigator pathRootTaskNode)
		{
			if (pathRootTaskNode.NodeType != XPathNodeType.Element)
				return false;
			if (pathRootTaskNode.Name != "ルート工種データ")
				return false;

			rootTaskItem.TaskID = Convert.ToInt32(pathRootTaskNode.GetAttribute("工種ID", ""));
			rootTaskItem.TaskName = pathRootTaskNode.GetAttribute("名称", "");
			var pathNode = pathRootTaskNode.SelectSingleNode("摘要");
			if (pathNode != null)
				rootTaskItem.Summary = pathNode.Value;
			var pathAttribute = pathRootTaskNode.SelectSingleNode("工種属性データ");
			if (pathAttribute != null)
				LoadFromTaskAttributeNode(rootTaskItem.TaskAttribute, pathAttribute);
			var pathResourceList = pathRootTaskNode.SelectSingleNode("歩掛りList");
			if (pathResourceList != null)
				LoadFromResourceListNode(rootTaskItem.ResourceItems, pathResourceList, rootTaskItem.TaskID);
			return true;
		}

		/// <summary>
		/// Same shape as LoadFromRootTaskNode, but also reads ParentID, which LoadFromTaskNodes
		/// later uses to link the flat list, and Type.
		/// </summary>
		private bool LoadFromTaskNode(CKDTaskItem taskItem, XPathNavigator pathTaskNode)
		{
			if (pathTaskNode.NodeType != XPathNodeType.Element)
				return false;
			if (pathTaskNode.Name != "工種データ")
				return false;
			taskItem.TaskID = Convert.ToInt32(pathTaskNode.GetAttribute("工種ID", ""));
			taskItem.ParentID = Convert.ToInt32(pathTaskNode.GetAttribute("ParentID", ""));
			var type = pathTaskNode.GetAttribute("Type", "");
			if (!string.IsNullOrEmpty(type))
			{
				int nType = Convert.ToInt32(type);
				// Any nonzero Type collapses to 1 before the cast, so only 0 and 1 reach the enum.
				// When Type is missing, the item keeps its default type.
				nType = (nType == 0) ? 0 : 1;
				taskItem.工種タイプ = (CKDTaskItemType)nType;
			}
			taskItem.TaskName = pathTaskNode.GetAttribute("名称", "");
			var pathSummary = pathTaskNode.SelectSingleNode("摘要");
			if (pathSummary != null)
				taskItem.Summary = pathSummary.Value;
			var pathAttribute = pathTaskNode.SelectSingleNode("工種属性データ");
			if (pathAttribute != null)
				LoadFromTaskAttributeNode(taskItem.TaskAttribute, pathAttribute);
			var pathResourceList = pathTaskNode.SelectSingleNode("歩掛りList");
			if (pathResourceList != null)
				LoadFromResourceListNode(taskItem.ResourceItems, pathResourceList, taskItem.TaskID);
			return true;
		}

		/// <summary>
		/// Links each task under the root when its ParentID equals the root's TaskID; otherwise it
		/// goes under the first task in the list with that TaskID. Linking stops with false at the
		/// first task whose parent is not found or would form a cycle, and tasks linked before that
		/// stay linked. Example: with root 0, A (ID 1, parent 0) and B (ID 2, parent 1), A goes
		/// under the root and B under A.
		/// </summary>
		private bool LoadFromTaskNodes(CKDRootTaskItem rootNode, System.Collections.Generic.List<CKDTaskItem> tasks)
		{
			foreach (var task in tasks)
			{
				CustomCKDTaskItem parent = null;
				var parentID = task.ParentID;
				if (rootNode.TaskID == parentID)
				{
					parent = rootNode;
				}
				if (parent == null)
				{
					foreach (var parentTask in tasks)
					{
						if (parentTask.TaskID == parentID)
						{
							parent = parentTask;
							break;
						}
					}
				}
				if (parent == null)
				{
					return false;
				}
				//設定しようとしているノードのルートの工種IDが子の工種IDと一致したら設定できない。
				//（循環してしまうため）
				CustomCKDTaskItem top = parent;
				// Walks up from the chosen parent through the links made so far. A task whose own
				// ID appears on that chain, including a task that names itself as parent, is
				// rejected.
				while (top != null)
				{
					if (top.TaskID == task.TaskID)
					{
						return false;
					}
					top = (CustomCKDTaskItem)top.Parent;
				}
				// 代価
				if (!(parent is CKDRootTaskItem))
				{
					// A 工種 task under a 代価 parent is not attached. It, and anything later linked
					// under it, stays out of the root's tree.
					if ((parent as CKDTaskItem).工種タイプ == CKDTaskItemType.代価
						&& task.工種タイプ == CKDTaskItemType.工種)
					{
						continue;
					}
				}
				// AddLast keeps the file order among siblings.
				parent.AddLast(task);
			}
			return true;
		}

		/// <summary>
		/// Copies known child elements into the attribute and ignores unknown names. Numeric fields
		/// that are empty, or that StringUtility.StringToDouble rejects, keep their previous value,
		/// which after Initialize is null. The navigator is left on the last child, and the callers
		/// do not use it again.
		/// </summary>
		private bool LoadFromTaskAttributeNode(TaskAttribute taskAttribute, XPathNavigator pathTaskAttributeNode)
		{
			if (pathTaskAttributeNode.NodeType != XPathNodeType.Element)
				return false;
			if (pathTaskAttributeNode.Name != "工種属性データ")
				return false;

			if (pathTaskAttributeNode.MoveToChild(XPathNodeType.Element))
			{
				do
				{
					// パスの名称により取り分け関数をしないのは
					// バージョンによっては属性もあり
					// その度に関数化したとしても実質無駄で余計煩雑になる為、
					switch (pathTaskAttributeNode.Name)
					{
						case "規格":
							taskAttribute.Standard = pathTaskAttributeNode.Value;
							break;
						case "単位":
							taskAttribute.Unit = pathTaskAttributeNode.Value;
							break;
						case "数量":
							if (String.IsNullOrEmpty(pathTaskAttributeNode.Value))
							{
								// A continue inside a do-while jumps to the MoveToNext condition,
								// so an empty value just moves on to the next sibling element.
								continue;
							}
							double quantity = 0;
							if(StringUtility.StringToDouble(pathTaskAttributeNode.Value, out quantity))
							{
								taskAttribute.Quantity = quantity;
							}
							break;
						case "単価":
							if (String.IsNullOrEmpty(pathTaskAttributeNode.Value))
							{
								continue;
							}
							double unit_price = 0;
							if(StringUtility.StringToDouble(pathTaskAttributeNode.Value, out unit_price))
							{
								taskAttribute.UnitPrice = unit_price;
							}
							break;
						case "金額":
							if (String.IsNullOrEmpty(pathTaskAttributeNode.Value))
							{
								continue;
							}
							double price = 0;
							if(StringUtility.StringToDouble(pathTaskAttributeNode.Value, out price))
							{
								taskAttribute.Price = price;
							}
							break;
						// 日進量
						case "日当たり施工量":
							if (String.IsNullOrEmpty(pathTaskAttributeNode.Value))
							{
								continue;
							}
							double daily_workload = 0;
							if(StringUtility.StringToDouble(pathTaskAttributeNode.Value, out daily_workload))
							{
								taskAttribute.DayQuantity = daily_workload;
							}
							break;
						// 単位数量
						case "単位当たり数量":
							if (!String.IsNullOrEmpty(pathTaskAttributeNode.Value))
							{
								// ver.1.0.20000だとここに格納しているが、
								// ver.1.0.30000では「単位当たり数量」子要素が追加されて、
								// 親工種の単位数量を格納するのではなく子工種自身の単位数量を格納するように変更
								double unit_quantity = 0;
								if(StringUtility.StringToDouble(pathTaskAttributeNode.Value, out unit_quantity))
								{
									taskAttribute.単位数量 = unit_quantity;
								}
							}
							break;
					}
				} while (pathTaskAttributeNode.MoveToNext(XPathNodeType.Element));
			}
			return true;
		}

		/// <summary>
		/// Adds one ResourceItem per 歩掛りデータ child, owned by the list's parent task, and skips
		/// elements with other names. A row whose ParentID differs from taskID throws and stops the
		/// whole load; a missing ParentID or 分類コード attribute throws through Convert.ToInt32.
		/// </summary>
		private bool LoadFromResourceListNode(ResourceItems resourceItems, XPathNavigator pathResourceListNode, int taskID)
		{
			if (pathResourceListNode.NodeType != XPathNodeType.Element)
				return false;
			if (pathResourceListNode.Name != "歩掛りList")
				return false;

			if (pathResourceListNode.MoveToChild(XPathNodeType.Element))
			{
				do
				{
					if (pathResourceListNode.Name != "歩掛りデータ")
						continue;
					var parentID = Convert.ToInt32(pathResourceListNode.GetAttribute("ParentID", ""));
					if (parentID != taskID)
					{
						throw new System.Exception("歩掛りデータのParentIDと親工種の工種IDが一致しません。");
					}
					var name = pathResourceListNode.GetAttribute("名称", "");
					var nGroupID = Convert.ToInt32(pathResourceListNode.GetAttribute("分類コード", ""));
					resourceItems.Add(new ResourceItem(name, nGroupID, resourceItems.ParentTask));
					// The row just added is read back by index, so its fields can be filled while
					// its child elements are read.
					var resourceItem = resourceItems[resourceItems.Count - 1];
					if (pathResourceListNode.MoveToChild(XPathNodeType.Element))
					{
						do
						{
							switch (pathResourceListNode.Name)
							{
								case "規格":
									resourceItem.Standard = pathResourceListNode.Value;
									break;
								case "単位":
									resourceItem.Unit = pathResourceListNode.Value;
									break;
								case "数量":
									if (string.IsNullOrEmpty(pathResourceListNode.Value))
										continue;
									// ValueAsDouble converts with XML Schema rules and throws on
									// text that is not a valid double, unlike the StringToDouble
									// calls used for task attributes.
									resourceItem.Quantity = pathResourceListNode.ValueAsDouble;
									break;
								case "摘要":
									resourceItem.Summary = pathResourceListNode.Value;
									break;
							}
						} while (pathResourceListNode.MoveToNext(XPathNodeType.Element));
						// Moves the navigator from the last child back to the 歩掛りデータ element, so
						// the outer MoveToNext steps to the next row instead of staying among the
						// children.
						pathResourceListNode.MoveToParent();
					}
				} while (pathResourceListNode.MoveToNext(XPathNodeType.Element));
			}
			return true;
		}

		#region CKD変換

		/// <summary>
		/// CKD情報をKSDX情報データへ変更するためのメソッド
		/// </summary>
		private void ConvertToKSDXTaskTree(CustomCKDTaskItem srcTaskItem, Valsano.Utils.KSDX.KSDXTaskItem dstTaskItem)
		{
			//コピー元のCKDアイテムと同じ階層の要素を全て変換
			while (srcTaskItem != null)
			{
				// Walks the sibling chain that starts at srcTaskItem. Each item is copied, and the
				// method recurses into its children with the new KSDX item as their parent, so the
				// KSDX tree mirrors the CKD tree and its order. With no destination, each item on
				// that level replaces cf_KSDXRootTask with a fresh KSDXFile root; the load passes
				// only the CKD root this way.
				Valsano.Utils.KSDX.KSDXTaskItem taskItem = null;
				// KSDXアイテムが追加された場合
				if (dstTaskItem != null)
				{
					taskItem = new Valsano.Utils.KSDX.KSDXTaskItem();
					CopyToKSDXTask(srcTaskItem, taskItem);
					dstTaskItem.AddLast(taskItem);
				}
				// KSDXアイテムが追加されない場合
				else
				{
					// 第1階層のCKDアイテム(ルートアイテム）の場合
					cf_KSDXRootTask = new Valsano.Utils.KSDX.KSDXFile().ルート工種;
					// The root's own name, summary, attributes and resources go onto the new KSDX
					// root itself, not into a child of it.
					CopyToKSDXTask(srcTaskItem, cf_KSDXRootTask);
					taskItem = cf_KSDXRootTask;
				}
				// 子階層へCKD->KSDX変換
				ConvertToKSDXTaskTree((CustomCKDTaskItem)srcTaskItem.Child, taskItem);

				//次要素へ
				srcTaskItem = (CustomCKDTaskItem)srcTaskItem.Next;
			}
		}

		/// <summary>
		/// KSDXのTaskItemにCKDの工種情報をコピーする。
		/// </summary>
		/// <param name="srcTaskItem">コピー元のCKD情報</param>
		/// <param name="dstTaskItem">コピー先</param>
		private void CopyToKSDXTask(CustomCKDTaskItem srcTaskItem, Valsano.Utils.KSDX.KSDXTaskItem dstTaskItem)
		{
			// 工種
			dstTaskItem.工種名 = srcTaskItem.TaskName;
			// 摘要
			dstTaskItem.工種属性.摘要 = srcTaskItem.Summary;
			// 工種タイプ
			dstTaskItem.工種タイプ = ConvertKSDXType(GetTaskItemType(srcTaskItem));

			// 工種属性
			ConvertToKSDXTaskAttribute(srcTaskItem.TaskAttribute, dstTaskItem.工種属性);

			// 歩掛
			ConvertToKSDXResourceItems(srcTaskItem.ResourceItems, dstTaskItem.歩掛り);
		}

		/// <summary>
		/// Only 工種 maps to KSDX 工種; every other CKD type, such as 代価, becomes その他.
		/// </summary>
		private Valsano.Utils.KSDX.KSDXTaskItemType ConvertKSDXType(CKDTaskItemType type)
		{
			// タイプ:工種
			if (type == CKDTaskItemType.工種)
			{
				return Valsano.Utils.KSDX.KSDXTaskItemType.工種;
			}
			return Valsano.Utils.KSDX.KSDXTaskItemType.その他;
		}
		/// <summary>
		/// The root item is not a CKDTaskItem and counts as 工種. This is what ends the upward
		/// recursion in ConvQuantity at the root at the latest.
		/// </summary>
		private CKDTaskItemType GetTaskItemType(CustomCKDTaskItem item)
		{
			if (item is CKDTaskItem)
			{
				return (item as CKDTaskItem).工種タイプ;
			}
			return CKDTaskItemType.工種;
		}

		/// <summary>
		/// KSDXの工種属性にCKDの工種属性の情報をコピーする。
		/// </summary>
		/// <param name="srcTaskAttribute">コピー元のCKDの工種属性</param>
		/// <param name="dstTaskAttribute">コピー先</param>
		private void ConvertToKSDXTaskAttribute(TaskAttribute srcTaskAttribute, Valsano.Utils.KSDX.KSDXTaskAttribute dstTaskAttribute)
		{
			// 規格
			dstTaskAttribute.規格 = srcTaskAttribute.Standard;
			// 単位
			dstTaskAttribute.単位 = srcTaskAttribute.Unit;

			// 単価
			if (srcTaskAttribute.UnitPriceは有効値)
			{
				dstTaskAttribute.単価 = srcTaskAttribute.UnitPrice;
			}

			// Items that convert to KSDX 工種 keep their own quantity and price. Other items get a
			// quantity scaled from their parent and a price recomputed from it. Example: a parent
			// quantity of 10 with parent unit quantity 5, an own quantity of 2 and a unit price of
			// 300 give quantity (10 / 5) * 2 = 4 and price 300 * 4 = 1200.
			if (ConvertKSDXType(GetTaskItemType(srcTaskAttribute.ParentTask)) == Valsano.Utils.KSDX.KSDXTaskItemType.工種)
			{
				// 数量
				if (srcTaskAttribute.Quantityは有効値)
				{
					dstTaskAttribute.数量 = srcTaskAttribute.Quantity;
				}

				// 金額
				if (srcTaskAttribute.Priceは有効値)
				{
					dstTaskAttribute.金額 = srcTaskAttribute.Price;
				}
			}
			else
			{
				// KSDX数量
				dstTaskAttribute.数量 = ConvQuantity(srcTaskAttribute.ParentTask); // ▼数量から

				// KSDX金額
				if (dstTaskAttribute.単価 != null && dstTaskAttribute.数量 != null)
				{
					// The CKD Price is not used for these items; 金額 stays unset when either factor
					// is null.
					dstTaskAttribute.金額 = dstTaskAttribute.単価 * dstTaskAttribute.数量;
				}
				// ▲数量から
			}

			// 日進量
			if (srcTaskAttribute.DayQuantityは有効値)
			{
				dstTaskAttribute.日進量 = srcTaskAttribute.DayQuantity;
			}

		}

		/// <summary>
		/// CKD要素の数量を換算してKSDX要素の数量へ返す
		/// </summary>
		private double? ConvQuantity(CustomCKDTaskItem a)
		{
			// Scales this item's quantity by its parent's quantity per parent unit quantity:
			// (parent quantity / parent 単位数量) * own quantity. A parent that is not KSDX 工種
			// contributes its own converted quantity, found recursively up to the first 工種
			// ancestor. Returns null when there is no parent, when any needed value is unset, or
			// when MathEx.CompareDbl finds the parent's unit quantity equal to zero; that last
			// check keeps the division from running on zero.
			if (a != null)
			{
				var p = (CustomCKDTaskItem)a.Parent;
				if (p != null)
				{
					double? dPrevQuantity;
					if (ConvertKSDXType(GetTaskItemType(p)) == Valsano.Utils.KSDX.KSDXTaskItemType.工種)
					{
						dPrevQuantity = p.TaskAttribute.Quantityは有効値 ? p.TaskAttribute.Quantity : (double?)null;
					}
					else
					{
						dPrevQuantity = ConvQuantity(p);
					}

					TaskAttribute ta = p.TaskAttribute;
					if (a.TaskAttribute.Quantityは有効値 && ta.単位数量は有効値
							&& dPrevQuantity != null && MathEx.CompareDbl(ta.単位数量, 0.0, 13) != 0)
					{
						return (dPrevQuantity / ta.単位数量) * a.TaskAttribute.Quantity;
					}
				}
			}
			return null;

		}

		/// <summary>
		/// CKD歩掛りの数量を単位数量を介して歩掛り数量へ変換する。
		/// </summary>
		private double? ConvQuantity(ResourceItem a)
		{
			// Applies the same scaling to a resource row: (owner's quantity / owner's 単位数量) * row
			// quantity, where an owner that is not 工種 has its own quantity converted first.
			// Example: owner quantity 20, unit quantity 10 and row quantity 0.5 give 1.0. The
			// row's quantity is a plain double, so it is never the missing part.
			if (a != null)
			{
				var p = (CustomCKDTaskItem)a.ParentTask;
				if (p != null)
				{
					double? dPrevQuantity;
					if (ConvertKSDXType(GetTaskItemType(p)) == Valsano.Utils.KSDX.KSDXTaskItemType.工種)
					{
						dPrevQuantity = p.TaskAttribute.Quantityは有効値 ? p.TaskAttribute.Quantity : (double?)null;
					}
					else
					{
						dPrevQuantity = ConvQuantity(p);
					}

					TaskAttribute ta = p.TaskAttribute;
					if (ta.単位数量は有効値
							&& dPrevQuantity != null && MathEx.CompareDbl(ta.単位数量, 0.0, 13) != 0)
					{
						return (dPrevQuantity / ta.単位数量) * a.Quantity;
					}
				}
			}
			return null;
		}


		/// <summary>
		/// CKDのResourceItemsをKSDXのResourceItemsにコピーを行う。
		/// </summary>
		/// <param name="srcResourceItems">コピー元(CKD)</param>
		/// <param name="dstResourceItems">コピー先(KSDX)</param>
		private void ConvertToKSDXResourceItems(ResourceItems srcResourceItems, Valsano.Utils.KSDX.KSDXResourceItems dstResourceItems)
		{
			// The destination is cleared first, so converting into an existing KSDX item replaces
			// its rows instead of appending to them.
			dstResourceItems.Clear();
			foreach (var item in srcResourceItems)
			{
				Valsano.Utils.KSDX.KSDXResourceItem ksdxResourceItem = new Valsano.Utils.KSDX.KSDXResourceItem();
				ConvertToKSDXResourceItem(item, ksdxResourceItem);
				dstResourceItems.Add(ksdxResourceItem);
			}
		}

		/// <summary>
		/// CKD歩掛りの情報をKSDX歩掛り情報にコピーする。
		/// </summary>
		/// <param name="srcResourceItem">コピー元(CKD)</param>
		/// <param name="dstResourceItem">コピー先(KSDX)</param>
		private void ConvertToKSDXResourceItem(ResourceItem srcResourceItem, Valsano.Utils.KSDX.KSDXResourceItem dstResourceItem)
		{
			// GetKSDXMaterialType may also change the source row's Group.
			dstResourceItem.Type = GetKSDXMaterialType(srcResourceItem);
			dstResourceItem.名称 = srcResourceItem.Name;
			dstResourceItem.規格 = srcResourceItem.Standard;
			dstResourceItem.単位 = srcResourceItem.Unit;
			// CKD工種数量はKSDXでは数量に含まれない為、加工

			// 工種数量がある場合、工種数量に対して歩掛数量を変換
			if (ConvertKSDXType(GetTaskItemType(srcResourceItem.ParentTask)) == Valsano.Utils.KSDX.KSDXTaskItemType.工種 && !srcResourceItem.ParentTask.TaskAttribute.単位数量は有効値)
			{
				// Only a 工種 owner without a unit quantity keeps the row quantity as it is. Every
				// other case, including a 工種 owner that has a unit quantity, goes through
				// ConvQuantity and may yield null.
				dstResourceItem.数量 = srcResourceItem.Quantity;
			}
			else
			{
				// 工種前の数量も反映
				dstResourceItem.数量 = ConvQuantity(srcResourceItem);
			}

			dstResourceItem.摘要 = srcResourceItem.Summary;
		}


		/// <summary>
		/// Maps Person to 労務, Machine to 機械, and every other group, including Others, to 資材. A
		/// Machine row is first moved to Materials when its trimmed name or standard, after
		/// StringUtility.GetNarrowString, matches the KCM pattern. That change is made on the
		/// source item itself, so it remains in the CKD tree.
		/// </summary>
		private Valsano.Utils.KSDX.KSDXResourceType GetKSDXMaterialType(ResourceItem item)
		{
			if (cf_正規表現 != "")
			{
				if (item.Group == ResourceGroup.Machine)
				{
					if (Regex.Match(StringUtility.GetNarrowString(item.Name.Trim()), cf_正規表現).Success
						|| Regex.Match(StringUtility.GetNarrowString(item.Standard.Trim()), cf_正規表現).Success)
					{
						item.Group = ResourceGroup.Materials;
					}
				}
			}

			if (item.Group == ResourceGroup.Person)
			{
				return Valsano.Utils.KSDX.KSDXResourceType.労務;
			}
			else if (item.Group == ResourceGroup.Machine)
			{
				return Valsano.Utils.KSDX.KSDXResourceType.機械;
			}
			return Valsano.Utils.KSDX.KSDXResourceType.資材;

		}
		/// <summary>
		/// Reads the reclassification pattern. A missing file leaves the pattern empty; when
		/// several 燃料データ elements exist, the last one wins.
		/// </summary>
		private void loadConvertKCM(string KCMFilePath)
		{
			if (!File.Exists(KCMFilePath))
			{
				return;
			}
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(KCMFilePath);
			// Takes the document element as the root, so a leading XML declaration or comment
			// is skipped.
			XmlElement rootElement = doc.DocumentElement;



			// Each child node of the root is cast to XmlElement, so the root must contain only
			// elements. Whitespace is not a concern, because XmlDocument drops it by default.
			foreach (XmlElement kcElement in rootElement)
			{
				if (kcElement.Name == "燃料データ")
				{
					cf_正規表現 = StringUtility.GetNarrowString(kcElement.GetAttribute("pattern"));
				}
			}
		}




		#endregion
	}

	/// <summary>
	/// CKDに存在する全ての工種アイテムの基底クラス
	/// </summary>
	public abstract class CustomCKDTaskItem : Valsano.Data.KsNodeDataItem
	{
		private string cf_strName = "";
		/// <summary>
		/// -1 marks an item that has no ID yet; Initialize restores it.
		/// </summary>
		private int cf_nID = -1;
		private TaskAttribute cf_工種属性;
		private ResourceItems cf_歩掛;
		private string cf_strSummary = "";

		/// <summary>
		/// The attribute and resource list are created here with this item as their owner, and the
		/// conversion uses that link to climb back from them to the task.
		/// </summary>
		public CustomCKDTaskItem()
		{
			cf_工種属性 = new TaskAttribute(this);
			cf_歩掛 = new ResourceItems(this);
		}

		public CustomCKDTaskItem(string name, int taskID)
			: this()
		{
			cf_strName = name;
			cf_nID = taskID;
		}

		/// <summary>
		/// Clears the item's data, resets its links and drops its children through the base node
		/// class. The attribute and resource objects are reused rather than replaced, so their
		/// owner link survives.
		/// </summary>
		public virtual void Initialize()
		{
			cf_strName = "";
			cf_nID = -1;
			cf_strSummary = "";
			cf_工種属性.Initialize();
			cf_歩掛.Clear();
			InitializeLink();
			RemoveAllChild();
		}

		/// <summary>
		/// These shadowing accessors cast the base links to CKDTaskItem, which matches
		/// CanChildItemType.
		/// </summary>
		public new CKDTaskItem Child
		{
			get { return (CKDTaskItem)base.Child; }
		}

		public new CKDTaskItem Next
		{
			get { return (CKDTaskItem)base.Next; }
		}

		public new CKDTaskItem Last
		{
			get { return (CKDTaskItem)base.Last; }
		}

		public new CKDTaskItem Prev
		{
			get { return (CKDTaskItem)base.Prev; }
		}

		public new CKDTaskItem FindItem(string name)
		{
			return (CKDTaskItem)base.FindItem(name);
		}

		public new CKDTaskItem FindItem(string name, Valsano.Data.IDataItem firstItem)
		{
			return (CKDTaskItem)base.FindItem(name, firstItem);
		}

		/// <summary>
		/// Requires an exact type match, so a CKDRootTaskItem, or any subclass of CKDTaskItem, is
		/// refused as a child.
		/// </summary>
		public override bool CanChildItemType(Valsano.Data.IDataItem item)
		{
			return item.GetType().Equals(typeof(CKDTaskItem));
		}

		public string TaskName
		{
			get { return cf_strName; }
			set { cf_strName = value; }
		}

		public int TaskID
		{
			get { return cf_nID; }
			set { cf_nID = value; }
		}

		public string Summary
		{
			get { return cf_strSummary; }
			set { cf_strSummary = value; }
		}


		public TaskAttribute TaskAttribute
		{
			get { return cf_工種属性; }
			set { cf_工種属性 = value; }
		}

		public ResourceItems ResourceItems
		{
			get { return cf_歩掛; }
			set { cf_歩掛 = value; }
		}

	}

	/// <summary>
	/// CKDが持つルート工種の情報
	/// </summary>
	public class CKDRootTaskItem : CustomCKDTaskItem
	{
		public CKDRootTaskItem()
		{

		}

		public CKDRootTaskItem(string name, int taskID)
			: base(name, taskID)
		{

		}
	}

	/// <summary>
	/// CKDの工種情報
	/// </summary>
	public class CKDTaskItem : CustomCKDTaskItem
	{
		/// <summary>
		/// Stays -1 until it is set from the ParentID attribute; LoadFromTaskNodes uses it to find
		/// the parent.
		/// </summary>
		private int cf_nParentTaskID = -1;
		private CKDTaskItemType cf_工種タイプ;

		public CKDTaskItem()
			: base()
		{
		}

		public CKDTaskItem(string name, int taskID, int parentID)
			: base(name, taskID)
		{
			cf_nParentTaskID = parentID;
		}

		/// <summary>
		/// Also resets ParentID and sets the type back to 工種.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			cf_nParentTaskID = -1;
			cf_工種タイプ = CKDTaskItemType.工種;
		}

		public int ParentID
		{
			get { return cf_nParentTaskID; }
			set { cf_nParentTaskID = value; }
		}

		public CKDTaskItemType 工種タイプ
		{
			get { return cf_工種タイプ; }
			set { cf_工種タイプ = value; }
		}
	}

	/// <summary>
	/// 歩掛り情報
	/// </summary>
	public class ResourceItem
	{
		private int cf_nID = -1;
		private ResourceGroup cf_eGroup;
		private string cf_strName = "";
		private string cf_strStandard = "";
		private string cf_strUnit = "";
		/// <summary>
		/// A plain double, so a resource quantity is never missing; when not set it is 0.
		/// </summary>
		private double cf_dblQuantity;
		private string cf_strSummary = "";
		private CustomCKDTaskItem cf_ParentTask;

		/// <summary>
		/// Group IDs above 2 become Others; 0 to 2, and any negative value, are cast straight to
		/// ResourceGroup.
		/// </summary>
		public ResourceItem(string name, int groupID)
		{
			if (groupID > 2)
			{
				cf_eGroup = ResourceGroup.Others;
			}
			else
			{
				cf_eGroup = (ResourceGroup)groupID;
			}
			cf_strName = name;
		}

		public ResourceItem(string name, int groupID, CustomCKDTaskItem parentTask)
			: this(name, groupID)
		{
			cf_ParentTask = parentTask;
		}

		public int ResourceID
		{
			get { return cf_nID; }
			set { cf_nID = value; }
		}
		public string Name
		{
			get { return cf_strName; }
			set { cf_strName = value; }
		}
		public ResourceGroup Group
		{
			get { return cf_eGroup; }
			set { cf_eGroup = value; }
		}

		public string Standard
		{
			get { return cf_strStandard; }
			set { cf_strStandard = value; }
		}
		public string Unit
		{
			get { return cf_strUnit; }
			set { cf_strUnit = value; }
		}
		public double Quantity
		{
			get { return cf_dblQuantity; }
			set { cf_dblQuantity = value; }
		}
		public string Summary
		{
			get { return cf_strSummary; }
			set { cf_strSummary = value; }
		}
		/// <summary>
		/// Set only through the three-argument constructor; otherwise it is null.
		/// </summary>
		public CustomCKDTaskItem ParentTask
		{
			get { return cf_ParentTask; }
		}
	}

	/// <summary>
	/// 複数の歩掛り情報の配列
	/// 現在はListを使っているがいずれ他のClassを使うかも知れないので
	/// </summary>
	public class ResourceItems
	{
		private System.Collections.Generic.List<ResourceItem> cf_items;
		private CustomCKDTaskItem cf_ParentTask;

		public ResourceItems()
		{
			cf_items = new System.Collections.Generic.List<ResourceItem>();
		}

		public ResourceItems(CustomCKDTaskItem parentTask)
			: this()
		{
			cf_ParentTask = parentTask;
		}

		public int Count
		{
			get { return cf_items.Count; }
		}

		public void Clear()
		{
			cf_items.Clear();
		}

		public ResourceItem this[int index]
		{
			get
			{
				return cf_items[index];
			}
		}

		/// <summary>
		/// foreach のために列挙子を取得する
		/// </summary>
		/// <returns>foreach のローカル変数 in に指定する列挙子</returns>
		public System.Collections.Generic.IEnumerator<ResourceItem> GetEnumerator()
		{
			// Count is read on every step, so removing items during a foreach shortens the walk;
			// List's own enumerator would throw instead.
			for (int i = 0; i < this.Count; i++)
			{
				yield return this[i];
			}
			yield break;
		}

		// 親工種
		public CustomCKDTaskItem ParentTask
		{
			get { return cf_ParentTask; }
		}

		public void Add(ResourceItem item)
		{
			cf_items.Add(item);
		}

		public void Remove(ResourceItem item)
		{
			cf_items.Remove(item);
		}

		/// <summary>
		/// 指定位置の歩掛り情報を取り除く
		/// </summary>
		/// <param name="index">位置</param>
		public void RemoveAt(int index)
		{
			this.Remove(cf_items[index]);
		}

		/// <summary>
		/// 歩掛り情報を検索してその位置を返す
		/// </summary>
		/// <param name="item">歩掛り情報</param>
		/// <returns>位置（見つからなければ-1）</returns>
		public int IndexOf(ResourceItem item)
		{
			return cf_items.IndexOf(item);
		}

		/// <summary>
		/// 歩掛り情報+名称を検索してその位置を返す
		/// </summary>
		/// <param name="name">名称</param>
		/// <returns>位置（見つからなければ-1）</returns>
		public int IndexOfName(string name)
		{
			// Returns the first match, as judged by StringUtility.CompareNoCase.
			for (int i = 0; i < cf_items.Count; i++)
			{
				if (StringUtility.CompareNoCase(cf_items[i].Name, name) == 0)
				{
					return i;
				}
			}
			return -1;
		}
	}

	/// <summary>
	/// 工種属性データ
	/// </summary>
	public class TaskAttribute
	{
		private string cf_strUnit;
		/// <summary>
		/// The numeric fields are nullable so that a value absent from the file differs from zero.
		/// Each public getter reads .Value, which throws InvalidOperationException when the value
		/// is unset, so check the matching …は有効値 property first.
		/// </summary>
		private double? cf_dblQuantity;
		private double? cf_dblUnitPrice;
		private double? cf_dblPrice;
		private double? cf_dblDayQuantity;
		private string cf_strStandard;
		private double? cf_単位数量;
		// 工種属性に親工種情報を保持する
		private CustomCKDTaskItem cf_ParentTask = null;

		public TaskAttribute()
		{
			Initialize();
		}

		public TaskAttribute(CustomCKDTaskItem parentTask)
			: this()
		{
			cf_ParentTask = parentTask;
		}

		/// <summary>
		/// Clears strings to empty and numbers to null; the link to the owning task is kept.
		/// </summary>
		public void Initialize()
		{
			cf_strUnit = "";
			cf_dblQuantity = null;
			cf_dblUnitPrice = null;
			cf_dblPrice = null;
			cf_dblDayQuantity = null;
			cf_strStandard = "";
			cf_単位数量 = null;
		}


		public string Unit
		{
			get { return cf_strUnit; }
			set { cf_strUnit = value; }
		}
		public double Quantity
		{
			get { return cf_dblQuantity.Value; }
			set { cf_dblQuantity = value; }
		}
		public double UnitPrice
		{
			get { return cf_dblUnitPrice.Value; }
			set { cf_dblUnitPrice = value; }
		}
		public double Price
		{
			get { return cf_dblPrice.Value; }
			set { cf_dblPrice = value; }
		}
		public double DayQuantity
		{
			get { return cf_dblDayQuantity.Value; }
			set { cf_dblDayQuantity = value; }
		}
		public string Standard
		{
			get { return cf_strStandard; }
			set { cf_strStandard = value; }
		}
		public double 単位数量
		{
			get { return cf_単位数量.Value; }
			set { cf_単位数量 = value; }
		}

		public CustomCKDTaskItem ParentTask
		{
			get { return cf_ParentTask; }
		}
		public bool Quantityは有効値
		{
			get { return cf_dblQuantity != null; }
		}
		public bool UnitPriceは有効値
		{
			get { return cf_dblUnitPrice != null; }
		}
		public bool Priceは有効値
		{
			get { return cf_dblPrice != null; }
		}
		public bool DayQuantityは有効値
		{
			get { return cf_dblDayQuantity != null; }
		}
		public void DayQuantityを無効化()
		{
			cf_dblDayQuantity = null;
		}
		public bool 単位数量は有効値
		{
			get { return cf_単位数量 != null; }
		}
	}
}
