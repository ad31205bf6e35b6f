/*
 * Reads and writes a task hierarchy as XML: a 工事工種データList element holding one ルート工種データ and a flat
 * 工種データList of task elements that name their parent by ParentID. LoadFromFile parses the root
 * first, collects every task, and then MakeTaskList links each one to its parent. Each task
 * carries attribute values, a 歩掛り resource list, and plan and actual bar lists whose bars hold
 * holidays and progress entries. SaveToFile first renumbers the whole tree depth first so that IDs
 * and ParentIDs agree, then writes the tasks flat in that same order. Both directions share
 * mRootTask, and every date uses the yyyy/MM/dd pattern.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;

using Valsano.Data;
using System.Windows.Forms;


namespace Valsano.Utils.KPD
{
    /// <summary>積算.xmlファイル</summary>
    public class KPDFile
    {
        /// <summary>
        /// These are the element and attribute names of the file. The save and load code each mix
        /// these constants with the same names spelled as string literals, so renaming an element
        /// means changing every spelling on both sides.
        /// </summary>
        private const string XN工事工種データList = "工事工種データList";
        private const string XA金額で出来高計算 = "金額でIS金額で出来高計算";
        private const string XNルート工種データ = "ルート工種データ";
        private const string XN工種データList = "工種データList";
        private const string XN工種データ = "工種データ";
        private const string XA工種ID = "工種ID";
        private const string XAParentID = "ParentID";
        private const string XA名称 = "名称";
        private const string XN摘要 = "摘要";
        private const string XN工種属性データ = "工種属性データ";
        private const string XN単位 = "単位";
        private const string XN数量 = "数量";
        private const string XN単価 = "単価";
        private const string XN金額 = "金額";
        private const string XN日当たり施工量 = "日当たり施工量";
        private const string XN計画開始日 = "計画開始日";
        private const string XN計画終了日 = "計画終了日";
        private const string XN実施開始日 = "実施開始日";
        private const string XN実施終了日 = "実施終了日";
        private const string XN出来高計算に含めるか = "出来高計算に含めるか";
        private const string XN歩掛りList = "歩掛りList";
        private const string XN歩掛りデータ = "歩掛りデータ";
        private const string XA分類コード = "分類コード";
        private const string XN規格 = "規格";
        private const string XN計画数量 = "計画数量";
        private const string XN実施数量 = "実施数量";
        private const string XN計画バー = "計画バー";
        private const string XN実施バー = "実施バー";
        private const string XNバー = "バー";
        private const string XA開始日 = "開始日";
        private const string XA終了日 = "終了日";
        private const string XN休日 = "休日";
        private const string XN日付 = "日付";
        private const string XN進捗List = "進捗List";
        private const string XN進捗 = "進捗";
        private const string XA進捗率 = "進捗率";
        private const string XA構成比率 = "構成比率";
        private const string XA撤去 = "撤去";

        /// <summary>
        /// Holds the last path given to LoadFromFile or SaveToFile; SaveToFile writes to this path.
        /// </summary>
        private string mFilename;
        /// <summary>
        /// The root of the task tree; it is created once in the constructor and reused, with
        /// loading filling it and saving reading it.
        /// </summary>
        private KPDRootTaskItem mRootTask;

        #region コンストラクタ
        public KPDFile()
        {
            mFilename = "";
            // The root exists from construction, so RootTask can be used before any file is
            // loaded.
            mRootTask = new KPDRootTaskItem("", 0);
        }

        /// <summary>
        /// Clears the filename and asks the root to reinitialize. LoadFromFile does not clear
        /// mRootTask itself before reading, so call this first when reusing the object for another
        /// file.
        /// </summary>
        public void KPDFileInitialize()
        {
            mFilename = "";
            mRootTask.Initialize();
        }
        #endregion

        #region 公開プロパティ
        public KPDRootTaskItem RootTask
        {
            get { return mRootTask; }
        }

        /// <summary>
        /// 金額でIS金額で出来高計算する場合、trueが設定される。
        /// </summary>
        public bool Is金額で出来高計算 { get; set; }
        #endregion

        #region 公開メソッド
        /// <summary>
        /// Returns false when the file is missing. Otherwise it returns true only when a ルート工種データ
        /// element was found and read, and the flat task list is loaded regardless of that result.
        /// Malformed IDs, dates or booleans throw from the helpers, and the exception propagates
        /// after the finally block closes the reader.
        /// </summary>
        public bool LoadFromFile(string filename)
        {
            // The name is recorded even when the file turns out to be missing.
            mFilename = filename;
            XmlTextReader reader = null;
            if (!File.Exists(filename))
            {
                return false;
            }
            try
            {
                reader = new XmlTextReader(filename);
                // A null resolver stops the reader from fetching external DTDs or entities that
                // the file refers to.
                reader.XmlResolver = null;
                XPathDocument doc = new XPathDocument(reader);
                XPathNavigator nav = doc.CreateNavigator();
                bool ret = false;

                // 工事工種データリストを探す
                nav.MoveToRoot();
                // When this top-level element is absent, nothing is loaded and false is returned.
                XPathNavigator kshdatalist_node = nav.SelectSingleNode("工事工種データList");
                if (kshdatalist_node != null)
                {
                    // 属性
                    bool is_kin = false;
                    // The flag is set only when the attribute parses as a boolean; a missing or
                    // unreadable attribute leaves Is金額で出来高計算 at its previous value.
                    if (bool.TryParse(kshdatalist_node.GetAttribute("金額でIS金額で出来高計算", ""), out is_kin))
                    {
                        Is金額で出来高計算 = is_kin;
                    }
	                
                    // 工種階層の最上位のルート要素から先に読込
                    XPathNavigator kshrootdata_node = kshdatalist_node.SelectSingleNode("ルート工種データ");
                    if (kshrootdata_node != null)
                    {
                        // ret reflects only this root read, not the task list below.
                        ret = LoadRootNode(this.RootTask, kshrootdata_node);
                    }

                    // ワークリストに積んで、階層物を整理する
                    XPathNavigator endankshdatalist_node = kshdatalist_node.SelectSingleNode("工種データList");                    
                    if (endankshdatalist_node != null)
                    {
                        // Tasks are gathered flat first because a ParentID may name a task that
                        // appears later in the list.
                        List<KPDTaskItem> maxlist = new List<KPDTaskItem>();

                        // MoveToChild moves this navigator itself; that leaves kshdatalist_node in
                        // place, because SelectSingleNode returned a separate navigator.
                        if (endankshdatalist_node.MoveToChild(XPathNodeType.Element))
                        {
                            do
                            {
                                // Children with any other name are skipped.
                                if (endankshdatalist_node.Name == "工種データ")
                                {
                                    KPDTaskItem newkshitem = new KPDTaskItem();

                                    // 工種要素
                                    if (LoadKshItem(newkshitem, endankshdatalist_node))
                                    {
                                        maxlist.Add(newkshitem);
                                    }
                                }
                            } while (endankshdatalist_node.MoveToNext(XPathNodeType.Element));
                        }
                        // Linking happens only after every task is read, so parent references that
                        // point forward still resolve.
                        MakeTaskList(this.mRootTask, maxlist);
                    }
                }
                return ret;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Returns false without reading anything when the navigator is not on a ルート工種データ element.
        /// 工種ID must be present and an integer: a missing attribute comes back as an empty string,
        /// which Convert.ToInt32 rejects with FormatException. Every child section is optional and
        /// is loaded only when found.
        /// </summary>
        protected bool LoadRootNode(KPDRootTaskItem root, XPathNavigator nav)
        {
            if (nav.NodeType != XPathNodeType.Element || nav.Name != "ルート工種データ")
            {
                return false;
            }
            // 属性
            root.TaskID = Convert.ToInt32(nav.GetAttribute(XA工種ID, ""));
            root.工種名 = nav.GetAttribute(XA名称, "");
            XPathNavigator TEKIYO_node = nav.SelectSingleNode(XN摘要);
            if (TEKIYO_node != null)
            {
                root.摘要 = TEKIYO_node.Value;
            }
            // 工種属性ノード
            XPathNavigator kshattr_node = nav.SelectSingleNode("工種属性データ");
            if (kshattr_node != null)
            {
                LoadTaskAttribute(root.TaskAttribute, kshattr_node);
            }
            // 歩掛りリスト
            XPathNavigator siyouzairolist_node = nav.SelectSingleNode(XN歩掛りList);
            if (siyouzairolist_node != null)
            {
                LoadResourceData(root.ResourceItems, siyouzairolist_node, root.TaskID);
            }
            // 計画バーデータリスト
            XPathNavigator keikakubarlist_node = nav.SelectSingleNode(XN計画バー);
            if (keikakubarlist_node != null)
            {
                LoadBarData(root.計画バーデータリスト, keikakubarlist_node);
            }
            // 施工バーデータリスト
            XPathNavigator sesshibarlist_node = nav.SelectSingleNode(XN実施バー);
            if (sesshibarlist_node != null)
            {
                LoadBarData(root.実施バーデータリスト, sesshibarlist_node);
            }
            return true;
        }

        /// <summary>
        /// Reads a task element the same way LoadRootNode reads the root, plus ParentID. Both IDs
        /// must be integers, or Convert.ToInt32 throws FormatException and aborts the whole load.
        /// </summary>
        protected bool LoadKshItem(KPDTaskItem task, XPathNavigator nav)
        {
            if (nav.NodeType != XPathNodeType.Element || nav.Name != "工種データ")
            {
                return false;
            }
            // 属性
            task.TaskID = Convert.ToInt32(nav.GetAttribute("工種ID", ""));
            // ParentID is kept only as a number here; MakeTaskList later turns it into a link.
            task.ParentID = Convert.ToInt32(nav.GetAttribute("ParentID", ""));
            task.工種名 = nav.GetAttribute("名称", "");
            XPathNavigator TEKIYO_node = nav.SelectSingleNode(XN摘要);
            if (TEKIYO_node != null)
            {
                task.摘要 = TEKIYO_node.Value;
            }
            // 工種属性ノード
            XPathNavigator kshoctritem_node = nav.SelectSingleNode("工種属性データ");
            if (kshoctritem_node != null)
            {
                LoadTaskAttribute(task.TaskAttribute, kshoctritem_node);
            }
            // 歩掛りリスト
            XPathNavigator siyouzairolist_node = nav.SelectSingleNode(XN歩掛りList);
            if (siyouzairolist_node != null)
            {
                LoadResourceData(task.ResourceItems, siyouzairolist_node, task.TaskID);
            }
            // 計画バーデータリスト
            XPathNavigator keikakubarlist_node = nav.SelectSingleNode(XN計画バー);
            if (keikakubarlist_node != null)
            {
                LoadBarData(task.計画バーデータリスト, keikakubarlist_node);
            }
            // 施工バーデータリスト
            XPathNavigator sesshibarlist_node = nav.SelectSingleNode(XN実施バー);
            if (sesshibarlist_node != null)
            {
                LoadBarData(task.実施バーデータリスト, sesshibarlist_node);
            }

            return true;
        }

        /// <summary>
        /// Attaches each task to the root when its ParentID equals the root's TaskID. Otherwise it
        /// attaches the task to the first task in the list whose TaskID matches, searching the
        /// whole list so file order doesn't matter. A task whose parent ID matches nothing is
        /// attached nowhere. For example, root ID 0 with tasks (1, parent 0), (2, parent 1) and (3,
        /// parent 0) puts 1 and 3 under the root in that order and 2 under 1. Each search is
        /// linear, so n tasks cost up to n² comparisons.
        /// </summary>
        protected bool MakeTaskList(KPDRootTaskItem root, List<KPDTaskItem> tasks)
        {
            int parnt;
            foreach (KPDTaskItem ksh in tasks)
            {
                parnt = ksh.ParentID;
                // The root check comes first, so a task whose ParentID equals the root's ID is
                // never matched against the other tasks.
                if (root.TaskID == parnt)
                {
                    root.AddLast(ksh);
                }
                else
                {
                    foreach (KPDTaskItem pksh in tasks)
                    {
                        if (pksh.TaskID == parnt)
                        {
                            pksh.AddLast(ksh);
                            // Stops at the first match, so when TaskIDs are duplicated only the
                            // first task with that ID becomes the parent.
                            break;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary> 工種属性データの読込 </summary>
        protected bool LoadTaskAttribute(KPDTaskAttribute attr, XPathNavigator nav)
        {
            // Walks the children of the attribute element by name and ignores unknown names. An
            // empty value leaves the matching attribute untouched, so defaults set by
            // KPDTaskAttribute survive.
            if (nav.NodeType != XPathNodeType.Element || nav.Name != "工種属性データ")
            {
                return false;
            }
            // 属性要素が見つかった場合
            if (nav.MoveToChild(XPathNodeType.Element))
            {
                double dou;
                do
                {
                    switch (nav.Name)
                    {
                        case "単位":
                            attr.単位 = nav.Value;
                            break;
                        case "数量":
                            if (!string.IsNullOrEmpty(nav.Value))
                            {
                                // Numbers go through StringUtility.StringToDouble and are assigned
                                // only when it reports success, so unreadable text keeps the
                                // previous value instead of throwing.
                                if (StringUtility.StringToDouble(nav.Value, out dou))
                                {
                                    attr.数量 = dou;
                                }
                            }
                            break;
                        case "単価":
                            if (!string.IsNullOrEmpty(nav.Value))
                            {
                                if (StringUtility.StringToDouble(nav.Value, out dou))
                                {
                                    attr.単価 = dou;
                                }
                            }
                            break;
                        case "金額":
                            if (!string.IsNullOrEmpty(nav.Value))
                            {
                                if (StringUtility.StringToDouble(nav.Value, out dou))
                                {
                                    attr.金額 = dou;
                                }
                            }
                            break;
                        case "日当たり施工量":
                            if (!string.IsNullOrEmpty(nav.Value))
                            {
                                if (StringUtility.StringToDouble(nav.Value, out dou))
                                {
                                    attr.日当たり施工量 = dou;
                                }
                            }
                            break;
                        case "計画開始日":
                            if (!string.IsNullOrEmpty(nav.Value))
                            {
                                // Dates must match yyyy/MM/dd exactly; any other form makes
                                // XmlConvert throw FormatException and aborts the load.
                                attr.計画開始日 = new KsDateData(XmlConvert.ToDateTime(nav.Value, "yyyy/MM/dd"));
                            }
                            break;
                        case "計画終了日":
                            if (!string.IsNullOrEmpty(nav.Value))
                            {
                                attr.計画終了日 = new KsDateData(XmlConvert.ToDateTime(nav.Value, "yyyy/MM/dd"));
                            }
                            break;
                        case "実施開始日":
                            if (!string.IsNullOrEmpty(nav.Value))
                            {
                                attr.実施開始日 = new KsDateData(XmlConvert.ToDateTime(nav.Value, "yyyy/MM/dd"));
                            }
                            break;
                        case "実施終了日":
                            if (!string.IsNullOrEmpty(nav.Value))
                            {
                                attr.実施終了日 = new KsDateData(XmlConvert.ToDateTime(nav.Value, "yyyy/MM/dd"));
                            }
                            break;
                        case "出来高計算に含めるか":
                            if (!string.IsNullOrEmpty(nav.Value))
                            {
                                // XmlConvert.ToBoolean accepts true, false, 1 and 0 and throws on
                                // any other text.
                                attr.出来高計算に含めるか = XmlConvert.ToBoolean(nav.Value);
                            }
                            break;
                    }
                } while (nav.MoveToNext(XPathNodeType.Element));
            }
            return true;
        }

        /// <summary> 歩掛りリスト </summary>
        protected bool LoadResourceData(KPDResourceItems items, XPathNavigator nav, int taskID)
        {
            // Reads each 歩掛りデータ child into a new KPDResourceItem. 分類コード must be an integer, and
            // the KPDResourceItem constructor maps values above 2 to その他.
            if (nav.NodeType != XPathNodeType.Element || nav.Name != "歩掛りList")
            {
                return false;
            }
            if (nav.MoveToChild(XPathNodeType.Element))
            {
                do
                {
                    if (nav.Name != "歩掛りデータ")
                    {
                        // Inside a do-while, continue jumps to the MoveToNext condition, so
                        // siblings with other names are skipped instead of being looped on.
                        continue;
                    }
                    string name = nav.GetAttribute("名称", "");
                    int bunrui = Convert.ToInt32(nav.GetAttribute("分類コード", ""));
                    items.Add(new KPDResourceItem(name, bunrui));
                    // The item is read back as the list's last entry so that its fields can be
                    // filled after Add.
                    KPDResourceItem item = items[items.Count - 1];

                    // 歩掛りリスト要素
                    if (nav.MoveToChild(XPathNodeType.Element))
                    {
                        do
                        {
                            switch (nav.Name)
                            {
                                case "規格":
                                    item.規格 = nav.Value;
                                    break;
                                case "単位":
                                    item.単位 = nav.Value;
                                    break;
                                case "計画数量":
                                    if (!string.IsNullOrEmpty(nav.Value))
                                    {
                                        // ValueAsDouble parses with XML number rules and throws on
                                        // bad text, unlike the tolerant number parsing in
                                        // LoadTaskAttribute.
                                        item.計画数量 = nav.ValueAsDouble;
                                    }
                                    break;
                                case "実施数量":
                                    if (!string.IsNullOrEmpty(nav.Value))
                                    {
                                        item.実施数量 = nav.ValueAsDouble;
                                    }
                                    break;
                                case "摘要":
                                    item.摘要 = nav.Value;
                                    break;
                            }
                        } while (nav.MoveToNext(XPathNodeType.Element));
                        // Returns from the last child element to 歩掛りデータ, so the outer MoveToNext
                        // moves on to the next resource instead of staying among that resource's
                        // children.
                        nav.MoveToParent();
                    }
                } while (nav.MoveToNext(XPathNodeType.Element));
            }
            return true;
        }

        /// <summary> バー </summary>
        protected bool LoadBarData(KPDBarItems items, XPathNavigator nav)
        {
            // Accepts an element of any name, since the plan list and the actual list share this
            // loader, and turns each バー child into a KPDBarItem.
            if (nav.NodeType != XPathNodeType.Element)
            {
                return false;
            }
            if (nav.MoveToChild(XPathNodeType.Element))
            {
                do
                {
                    if (nav.Name != "バー")
                    {
                        continue;
                    }
                    // Both date attributes are required: a missing one comes back as an empty
                    // string, which fails the yyyy/MM/dd parse and throws.
                    KsDateData start = XmlConvert.ToDateTime(nav.GetAttribute("開始日", ""), "yyyy/MM/dd");
                    KsDateData end = XmlConvert.ToDateTime(nav.GetAttribute("終了日", ""), "yyyy/MM/dd");
                    bool tet = false;
                    // 撤去 is optional and defaults to false when absent or empty.
                    if (!string.IsNullOrEmpty(nav.GetAttribute("撤去", "")))
                    {
                        tet = XmlConvert.ToBoolean(nav.GetAttribute("撤去", ""));
                    }
                    // The constructor throws InvalidOperationException when 終了日 is earlier than
                    // 開始日, and that ends the load.
                    KPDBarItem bi = new KPDBarItem(start, end, tet);
                    // The bar is added first and filled afterwards through the same reference bi.
                    items.Add(bi);

                    // 休日リスト要素
                    XPathNavigator holiday_node = nav.SelectSingleNode("休日");
                    if (holiday_node != null)
                    {
                        LoadBarHoliday(bi.休日リスト, holiday_node);
                    }
                    // 進捗リスト要素
                    XPathNavigator progress_node = nav.SelectSingleNode("進捗List");
                    if (progress_node != null)
                    {
                        LoadBarProgress(bi.出来高リスト, progress_node);
                    }
                } while (nav.MoveToNext(XPathNodeType.Element));
            }
            return true;
        }

        /// <summary> 休日リスト </summary>
        protected bool LoadBarHoliday(KPDHolidays holidays, XPathNavigator nav)
        {
            // Each 日付 child must hold a yyyy/MM/dd date. There is no empty check here, so an empty
            // 日付 element throws FormatException.
            if (nav.NodeType != XPathNodeType.Element)
            {
                return false;
            }
            if (nav.MoveToChild(XPathNodeType.Element))
            {
                do
                {
                    if (nav.Name != "日付")
                    {
                        continue;
                    }
                    KsDateData date = XmlConvert.ToDateTime(nav.Value, "yyyy/MM/dd");
                    holidays.Add(date);
                } while (nav.MoveToNext(XPathNodeType.Element));
            }
            return true;
        }

        /// <summary> 出来高リスト </summary>
        protected bool LoadBarProgress(KPDProgressItems progress, XPathNavigator nav)
        {
            // Each 進捗 child becomes a KPDProgress. Each of its four attributes is set only when
            // double.TryParse succeeds, so a missing or unreadable attribute stays null.
            double value;
            if (nav.NodeType != XPathNodeType.Element)
            {
                return false;
            }
            if (nav.MoveToChild(XPathNodeType.Element))
            {
                do
                {
                    if (nav.Name != "進捗")
                    {
                        continue;
                    }
                    KPDProgress item = new KPDProgress();
                    // This double.TryParse overload uses the current culture's number format.
                    if (double.TryParse(nav.GetAttribute("進捗率", ""), out value))
                    {
                        item.進捗率 = value;
                    }
                    if (double.TryParse(nav.GetAttribute("数量", ""), out value))
                    {
                        item.数量 = value;
                    }
                    if (double.TryParse(nav.GetAttribute("金額", ""), out value))
                    {
                        item.金額 = value;
                    }
                    if (double.TryParse(nav.GetAttribute("構成比率", ""), out value))
                    {
                        item.構成比率 = value;
                    }
                    progress.Add(item);
                } while (nav.MoveToNext(XPathNodeType.Element));
            }
            return true;
        }
        #endregion

        #region ファイル保存
        /// <summary>
        /// Returns true once the file is written; a write failure throws.
        /// </summary>
        public bool SaveToFile(string filename)
        {
            // The path becomes mFilename, and doc.Save writes there, replacing any existing file.
            mFilename = filename;
            XmlDocument doc = null;
            doc = new XmlDocument();

            // 工種階層を正規化する
            CreateTaskTable();

            //
            // ◆ワーク用◆工事工種データList/工事工種データ
            //
            XmlElement kshrootnode = doc.CreateElement("工事工種データList");
            kshrootnode.SetAttribute("金額でIS金額で出来高計算", XmlConvert.ToString(Is金額で出来高計算));
            // CreateTaskTable has already renumbered the tree at this point, so the root is
            // written with ID 0 and the task IDs written below match their ParentIDs.
            CreateTaskAttribute(kshrootnode);
            // The list element becomes the document element, which LoadFromFile finds first on
            // reading.
            doc.AppendChild(kshrootnode);

            // 例：ルート要素の次から
            if (this.RootTask.Child != null)
            {
                // No 工種データList is written when the root has no children; the loader treats a
                // missing list as no tasks.
                XmlElement enkateisetsulist_node = doc.CreateElement(XN工種データList);
                // Starting at the first child, the recursion reaches every descendant and sibling.
                CreateKshItemTree(enkateisetsulist_node, RootTask.Child);
                kshrootnode.AppendChild(enkateisetsulist_node);
            }
            doc.Save(mFilename);
            return true;
        }

        /// <summary>
        /// 工種階層を正規化する
        /// </summary>
        private void CreateTaskTable()
        {
            // Assigns IDs depth first: the root gets 0, then tasks get 1, 2, 3 and so on, visiting
            // a task, then its Child chain, then its Next sibling. For example, a root with
            // children A and B, where A has child A1, gives A=1, A1=2 and B=3, with ParentIDs 0, 1
            // and 0.
            RootTask.TaskID = 0;

            if (RootTask.Child != null)
            {
                int mk = 1;
                if (RootTask.Child != null)
                {
                    CreateTaskTable(RootTask.Child, ref mk);
                }
            }
        }

        /// <summary>
        /// 工種階層を正規化する(再帰)
        /// </summary>
        private void CreateTaskTable(KPDTaskItem task, ref int kshi)
        {
            // kshi is passed by ref so that one counter keeps rising across every branch of the
            // recursion.
            task.TaskID = kshi;
            // A parent is numbered before its children are visited, so its new ID is already in
            // place here. The cast throws InvalidCastException if a Parent is not a
            // CustomKPDTaskItem.
            task.ParentID = ((CustomKPDTaskItem)task.Parent).TaskID;
            kshi++;
            if (task.Child != null)
            {
                CreateTaskTable(task.Child, ref kshi);
            }
            // Recursing on Next as well as Child makes the depth grow with the number of siblings,
            // not only with nesting.
            if (task.Next != null)
            {
                CreateTaskTable(task.Next, ref kshi);
            }
        }

        /// <summary>
        /// ルート工種データ要素
        /// </summary>
        private void CreateTaskAttribute(XmlElement root)
        {
            // Builds the ルート工種データ element in the layout LoadRootNode reads: ID and name
            // attributes, a 摘要 child that is always written, then the attributes, the resources
            // and both bar lists.
            XmlElement kshrootnode = root.OwnerDocument.CreateElement(XNルート工種データ);
            kshrootnode.SetAttribute(XA工種ID, XmlConvert.ToString(RootTask.TaskID));
            kshrootnode.SetAttribute(XA名称, RootTask.工種名);
            XmlElement TEKIYO_node = root.OwnerDocument.CreateElement(XN摘要);
            TEKIYO_node.InnerText = RootTask.摘要;
            kshrootnode.AppendChild(TEKIYO_node);
            // 工種属性ノード
            CreateTaskAttribute(kshrootnode, RootTask.TaskAttribute);
            // 歩掛りリスト
            CreateResourceData(kshrootnode, RootTask.ResourceItems);
            // 計画バーデータリスト
            CreateBarData(kshrootnode, RootTask.計画バーデータリスト, XN計画バー);
            // 施工バーデータリスト
            CreateBarData(kshrootnode, RootTask.実施バーデータリスト, XN実施バー);
            root.AppendChild(kshrootnode);
        }

        /// <summary>
        /// 工種データ要素　
        /// </summary>
        private void CreateKshItemTree(XmlElement root, KPDTaskItem task)
        {
            // Writes one 工種データ element, then recurses into Child and Next with the same list
            // element. The whole tree therefore lands flat in pre-order, each parent before its
            // children, and the nesting survives only in ParentID.
            XmlElement kshdata_node = root.OwnerDocument.CreateElement(XN工種データ);
            kshdata_node.SetAttribute(XA工種ID, XmlConvert.ToString(task.TaskID));
            kshdata_node.SetAttribute(XAParentID, XmlConvert.ToString(task.ParentID));
            kshdata_node.SetAttribute(XA名称, task.工種名);
            XmlElement TEKIYO_node = root.OwnerDocument.CreateElement(XN摘要);
            TEKIYO_node.InnerText = task.摘要;
            kshdata_node.AppendChild(TEKIYO_node);
            // 工種属性ノード
            CreateTaskAttribute(kshdata_node, task.TaskAttribute);
            // 歩掛りリスト
            CreateResourceData(kshdata_node, task.ResourceItems);
            // 計画バーデータリスト
            CreateBarData(kshdata_node, task.計画バーデータリスト, XN計画バー);
            // 施工バーデータリスト
            CreateBarData(kshdata_node, task.実施バーデータリスト, XN実施バー);
            root.AppendChild(kshdata_node);

            if (task.Child != null)
            {
                CreateKshItemTree(root, task.Child);
            }
            if (task.Next != null)
            {
                CreateKshItemTree(root, task.Next);
            }
        }

        /// <summary>
        /// 工種ノードの属性要素
        /// </summary>
        private void CreateTaskAttribute(XmlElement root, KPDTaskAttribute attr)
        {
            // 単位 and 出来高計算に含めるか are always written. Numbers are written only when their Has flag
            // is set, and dates only when not null; the loader leaves any missing value untouched.
            XmlElement kshoctrinfo_node = root.OwnerDocument.CreateElement(XN工種属性データ);
            XmlElement node;
            XmlElement node2;

            // 必須項目
            node = kshoctrinfo_node.OwnerDocument.CreateElement("単位");
            node.InnerText = attr.単位;
            kshoctrinfo_node.AppendChild(node);

            // 必須でない項目
            if (attr.Has数量)
            {
                node = kshoctrinfo_node.OwnerDocument.CreateElement("数量");
                // XmlConvert.ToString writes numbers in a culture-independent form.
                node.InnerText = XmlConvert.ToString(attr.数量);
                kshoctrinfo_node.AppendChild(node);
            }
            if (attr.Has単価)
            {
                node = kshoctrinfo_node.OwnerDocument.CreateElement("単価");
                node.InnerText = XmlConvert.ToString(attr.単価);
                kshoctrinfo_node.AppendChild(node);
            }
            if (attr.Has金額)
            {
                node = kshoctrinfo_node.OwnerDocument.CreateElement("金額");
                node.InnerText = XmlConvert.ToString(attr.金額);
                kshoctrinfo_node.AppendChild(node);
            }
            if (attr.Has日当たり施工量)
            {
                node = kshoctrinfo_node.OwnerDocument.CreateElement("日当たり施工量");
                node.InnerText = XmlConvert.ToString(attr.日当たり施工量);
                kshoctrinfo_node.AppendChild(node);
            }
            if (attr.計画開始日 != null)
            {
                node = kshoctrinfo_node.OwnerDocument.CreateElement("計画開始日");
                // Dates use the same yyyy/MM/dd pattern that the loader parses exactly.
                node.InnerText = XmlConvert.ToString(attr.計画開始日, "yyyy/MM/dd");
                kshoctrinfo_node.AppendChild(node);
            }
            if (attr.計画終了日 != null)
            {
                node = kshoctrinfo_node.OwnerDocument.CreateElement("計画終了日");
                node.InnerText = XmlConvert.ToString(attr.計画終了日, "yyyy/MM/dd");
                kshoctrinfo_node.AppendChild(node);
            }
            if (attr.実施開始日 != null)
            {
                node = kshoctrinfo_node.OwnerDocument.CreateElement("実施開始日");
                node.InnerText = XmlConvert.ToString(attr.実施開始日, "yyyy/MM/dd");
                kshoctrinfo_node.AppendChild(node);
            }
            if (attr.実施終了日 != null)
            {
                node = kshoctrinfo_node.OwnerDocument.CreateElement("実施終了日");
                node.InnerText = XmlConvert.ToString(attr.実施終了日, "yyyy/MM/dd");
                kshoctrinfo_node.AppendChild(node);
            }

            node2 = kshoctrinfo_node.OwnerDocument.CreateElement("出来高計算に含めるか");
            node2.InnerText = XmlConvert.ToString(attr.出来高計算に含めるか);
            kshoctrinfo_node.AppendChild(node2);

            root.AppendChild(kshoctrinfo_node);
        }

        /// <summary>
        /// 歩掛りリスト要素
        /// </summary>
        private void CreateResourceData(XmlElement root, KPDResourceItems sizro)
        {
            // Always writes the 歩掛りList element, even for no items, with one 歩掛りデータ per item in
            // enumeration order.
            XmlElement siyouzalist_node = root.OwnerDocument.CreateElement(XN歩掛りList);
            Object node;
            XmlElement node2;

            foreach (KPDResourceItem item in sizro)
            {
                XmlElement siyouza_node = root.OwnerDocument.CreateElement("歩掛りデータ");
                // The group enum is stored as its integer value; on load, values above 2 map to
                // その他.
                siyouza_node.SetAttribute("分類コード", XmlConvert.ToString((int)item.分類));
                siyouza_node.SetAttribute("名称", item.名称);
                XmlElement kksk_node = siyouza_node.OwnerDocument.CreateElement("規格");
                kksk_node.InnerText = item.規格;
                siyouza_node.AppendChild(kksk_node);
                XmlElement tki_node = siyouza_node.OwnerDocument.CreateElement("単位");
                tki_node.InnerText = item.単位;
                siyouza_node.AppendChild(tki_node);
                // Quantities are written only when set, because their getters read Nullable.Value
                // and would otherwise throw InvalidOperationException.
                if (item.Has計画数量)
                {
                    node = siyouza_node.OwnerDocument.CreateElement("計画数量");
                    node2 = node as XmlElement;
                    node2.InnerText = XmlConvert.ToString(item.計画数量);
                    siyouza_node.AppendChild(node2);
                }
                if (item.Has実施数量)
                {
                    node = siyouza_node.OwnerDocument.CreateElement("実施数量");
                    node2 = node as XmlElement;
                    node2.InnerText = XmlConvert.ToString(item.実施数量);
                    siyouza_node.AppendChild(node2);
                }
                node2 = siyouza_node.OwnerDocument.CreateElement("摘要");
                node2.InnerText = item.摘要;
                siyouza_node.AppendChild(node2);

                siyouzalist_node.AppendChild(siyouza_node);
            }
            root.AppendChild(siyouzalist_node);
        }

        /// <summary>
        /// Writes a list element named by tag, holding one バー per bar. Each bar gets yyyy/MM/dd
        /// start and end attributes, nested 休日 and 進捗List children and a 撤去 attribute. The list
        /// element is written even when there are no bars.
        /// </summary>
        private void CreateBarData(XmlElement root, KPDBarItems items, string tag)
        {
            XmlElement barlist_node = root.OwnerDocument.CreateElement(tag);
            root.AppendChild(barlist_node);
            for (int i = 0; i < items.Count; i++)
            {
                KPDBarItem barit = items[i];
                XmlElement bar_node = barlist_node.OwnerDocument.CreateElement(XNバー);
                barlist_node.AppendChild(bar_node);
                bar_node.SetAttribute(XA開始日, XmlConvert.ToString(barit.開始日, "yyyy/MM/dd"));
                bar_node.SetAttribute(XA終了日, XmlConvert.ToString(barit.終了日, "yyyy/MM/dd"));
                CreateBarHoliday(bar_node, barit.休日リスト);
                CreateBarProgress(bar_node, barit.出来高リスト);
                // 撤去 is always written, although the loader treats it as optional.
                bar_node.SetAttribute("撤去", XmlConvert.ToString(barit.Is撤去));
            }
        }

        /// <summary>
        /// Always writes a 休日 element, with one 日付 child per holiday in index order.
        /// </summary>
        private void CreateBarHoliday(XmlElement root, KPDHolidays holidays)
        {
            XmlElement holidaylist_node = root.OwnerDocument.CreateElement(XN休日);
            root.AppendChild(holidaylist_node);
            for (int i = 0; i < holidays.Count; i++)
            {
                KsDateData date = holidays[i];
                XmlElement taisyokubi_node = holidaylist_node.OwnerDocument.CreateElement(XN日付);
                taisyokubi_node.InnerText = XmlConvert.ToString(date, "yyyy/MM/dd");
                holidaylist_node.AppendChild(taisyokubi_node);
            }
        }

        /// <summary>
        /// Writes each progress entry as a 進捗 element carrying only its non-null values; the loader
        /// reads the absent ones back as null.
        /// </summary>
        private void CreateBarProgress(XmlElement root, KPDProgressItems items)
        {
            XmlElement progresslist_node = root.OwnerDocument.CreateElement(XN進捗List);
            root.AppendChild(progresslist_node);
            for (int i = 0; i < items.Count; i++)
            {
                KPDProgress progress = items[i];
                XmlElement shinntyoku_node = progresslist_node.OwnerDocument.CreateElement(XN進捗);
                progresslist_node.AppendChild(shinntyoku_node);

                if (progress.進捗率 != null)
                {
                    shinntyoku_node.SetAttribute("進捗率", XmlConvert.ToString(progress.進捗率.Value));
                }
                if (progress.数量 != null)
                {
                    shinntyoku_node.SetAttribute("数量", XmlConvert.ToString(progress.数量.Value));
                }
                if (progress.金額 != null)
                {
                    shinntyoku_node.SetAttribute("金額", XmlConvert.ToString(progress.金額.Value));
                }
                if (progress.構成比率 != null)
                {
                    shinntyoku_node.SetAttribute("構成比率", XmlConvert.ToString(progress.構成比率.Value));
                }
            }
        }
        #endregion
    }
}
