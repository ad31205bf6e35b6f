/*
 * Loads a schedule from an encrypted file by decrypting it to a temporary path, parsing the result
 * as XML and reading it into the CKDMSchedule held by this object. FileLoad walks データ/スケジュールデータ
 * and hands each section to a Load_ method: the work period, the holiday list, the root task, then
 * every 工種データ under 工種データList. Task records are first read into a flat list and only then linked
 * under the root or under each other by ParentID, which lets a child appear in the file before its
 * parent. Each task's resource and bar records are checked against that task's ID, and malformed
 * dates or IDs throw rather than being skipped.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using Valsano.Data;
using Valsano.Utils.CKD;
using KsdxClient;

namespace Valsano.Utils.CKDM
{
    /// <summary>
    /// Each instance owns one schedule created in the constructor, so loading twice into the same
    /// instance adds to its holidays and child tasks rather than starting from an empty schedule.
    /// </summary>
    public class CKDMFile
    {
        const string ScheduleDataName = "スケジュールデータ";
        const string WorkPeriodName = "工期";
        const string HolidayListName = "休日List";
        const string HolidayDataName = "休日データ";
        const string StartDateName = "開始日";
        const string EndDateName = "終了日";
        const string BarListName = "バーList";
        const string BarDataName = "バーデータ";
        const string DayTypeName = "日区分";

        public CKDMFile()
        {
            _tempname = "";
            _schedule = new CKDMSchedule();
        }

        /// <summary>
        /// Returns true only when the source exists and the decrypted XML yields a fully linked
        /// task tree; a missing source gives false, while a decrypter error code or bad content
        /// throws.
        /// </summary>
        public bool LoadFromEncodeFile(string filename)
        {
            string tempFile = LormedorEnvironmentWrapper.GetTempFileName();

            // The temp name is deleted first so the decrypter writes to a path with no file on it.
            // The temp copy is deleted in a finally, so it is removed even when decoding or
            // loading throws.
            File.Delete(tempFile);
            bool tempFlag = false;
            try
            {
                // FileDecode either returns true, returns false for a missing source, or throws,
                // so a false result here only means the input file was not found.
                tempFlag = FileDecode(filename, tempFile);
                if (tempFlag)
                {
                    tempFlag = FileLoad(tempFile);
                }
            }
            finally
            {
                File.Delete(tempFile);
            }

            return tempFlag;
        }

        public CKDMSchedule Schedule
        {
            get { return _schedule; }
        }

        bool FileDecode(string filename, string tempFile)
        {
            // A missing source returns false instead of throwing, and LoadFromEncodeFile passes
            // that straight to its caller.
            if (!File.Exists(filename)) return false;

            // A zero result from DecryptCKDFile means success; any other value is put into the
            // exception message so the failing code can be seen.
            int flag = KsdxUtilsFactory.KSDXUtils.DecryptCKDFile(filename, tempFile);
            if( flag == 0) return true;

            throw new FormatException(string.Format("CKDMファイルの取込に失敗しました ({0})", flag));
        }

        bool FileLoad(string filename)
        {
            _tempname = filename;

            XmlTextReader reader = null;

            // Returns false without opening a reader when the decrypted file is absent.
            if (!File.Exists(filename)) return false;

            try 
            {
                reader = new XmlTextReader(filename);
                // With no resolver, the reader does not fetch external entities or DTDs referenced
                // by the document.
                reader.XmlResolver = null;

                // The whole document is read into an XPathDocument, and each SelectSingleNode call
                // returns an independent navigator, so the Load_ methods can move the navigator
                // they receive without disturbing the caller's position.
                XPathDocument document = new XPathDocument(reader);
                XPathNavigator nav = document.CreateNavigator();


                string schedule_name_data = "データ";
                string schedule_name_schedule_data = "スケジュールデータ";
                string schedule_name_holidays = "休日List";
                string schedule_name_work_date = "工期";
                // retFlag stays false unless a 工事工種データList is found, so a missing データ or スケジュールデータ
                // element makes the load return false without throwing.
                bool retFlag = false;

                nav.MoveToRoot();                                           //<?xml version=“1.0”encoding=“Shift_JIS”?>
                XPathNavigator data = nav.SelectSingleNode(schedule_name_data);                 //<データ>
                
                if( data != null )
                {
                    XPathNavigator node_schedule_data = data.SelectSingleNode(schedule_name_schedule_data);   //  <スケジュールデータ>
 
                    if (node_schedule_data != null)
                    {

                        XPathNavigator node_work_date = node_schedule_data.SelectSingleNode(schedule_name_work_date);  // <工期 開始日 = “2008:10:21” 終了日 = “2009:10:21”/>
                        // The work period and holidays are optional; when absent, the schedule
                        // keeps its null period and empty holiday set.
                        if (node_work_date != null)
                        {
                            Load_WorkDate(Schedule, node_work_date);
                        }

                        XPathNavigator node_holidays = node_schedule_data.SelectSingleNode(schedule_name_holidays); // <休日List>
                        if (node_holidays != null)
                        {
                            Load_Holidays(Schedule.Holidays, node_holidays);
                        }

                        // Once スケジュールデータ exists, this list is required: its absence throws below
                        // instead of returning false.
                        XPathNavigator node_CKD_task_list = node_schedule_data.SelectSingleNode("工事工種データList");
                        if (node_CKD_task_list != null)
                        {
                            // ルート工種データの取込
                            XPathNavigator node_task_data = node_CKD_task_list.SelectSingleNode("ルート工種データ");

                            // The root must be read before the task list is linked, because
                            // linking compares each ParentID with RootTask.TaskID, which is set by
                            // this call.
                            if (node_task_data != null)
                            {
                                // ルート工種データの直下に入っているデータ（歩掛り、バー）を読み込む
                                retFlag = Load_CKDMRootTaskData(Schedule.RootTask, node_task_data);
                            }

                            // 工種データを読み込む
                            XPathNavigator node_datalist = node_CKD_task_list.SelectSingleNode("工種データList");
                            if (node_datalist != null)
                            {
                                List<CKDMTaskItem> taskitem_list = new List<CKDMTaskItem>();
                                // Every element child is visited, but only 工種データ elements are
                                // read; other element names are ignored.
                                if (node_datalist.MoveToChild(XPathNodeType.Element))
                                {
                                    do
                                    {
                                        if (node_datalist.Name == "工種データ")
                                        {
                                            CKDMTaskItem item = new CKDMTaskItem() ;
                                            if (Load_CKDMTaskData(item, node_datalist))
                                            {
                                                taskitem_list.Add(item);
                                             }

                                        }
                                    } while (node_datalist.MoveToNext(XPathNodeType.Element));
                                }

                                // This result replaces the root-load result, so the method's
                                // return value reflects whether every task found a parent without
                                // forming a cycle.
                                retFlag = Load_CKDMRootTaskData(Schedule.RootTask, taskitem_list);
                            }
                        }
                        else
                        {
                            throw new InvalidOperationException("工事データがありません。");
                        }
                    }

                }
                return retFlag ;
            }
            finally 
            {
                // The close also runs when a Load_ method throws, so this reader does not keep the
                // temp file open when LoadFromEncodeFile deletes it.
                if( reader != null ) reader.Close();
            }
        }

        /// <summary>
        /// Both dates must be in yyyy:MM:dd form; a missing attribute reads as an empty string,
        /// which XmlConvert.ToDateTime rejects with a FormatException. An end date before the start
        /// date throws from SetPeriod.
        /// </summary>
        bool Load_WorkDate(CKDMSchedule schedule, XPathNavigator node)
        {
            if (node.NodeType != XPathNodeType.Element || node.Name != "工期")
            {
                return false;
            }

            KsDateData work_start_date = new KsDateData( XmlConvert.ToDateTime(node.GetAttribute("開始日", ""), "yyyy:MM:dd"));
            KsDateData work_end_date = new KsDateData( XmlConvert.ToDateTime(node.GetAttribute("終了日", ""), "yyyy:MM:dd"));

            schedule.SetPeriod(work_start_date, work_end_date);

            return true;
       }

        /// <summary>
        /// Each 休日データ is an inclusive date range that is expanded into single days; days already
        /// present are skipped, so overlapping ranges do not trigger the duplicate exception in
        /// AddHoliday.
        /// </summary>
        bool Load_Holidays(CKDMHolidays holidays, XPathNavigator node)
        {
            if (node.NodeType != XPathNodeType.Element || node.Name != "休日List")
            {
                return false;
            }

            if (node.MoveToChild(XPathNodeType.Element))
            {
                do
                {
                    // continue inside a do-while jumps to the MoveToNext condition, so elements
                    // with other names are skipped without ending the loop.
                    if (node.Name != "休日データ") continue;

                    KsDateData item_start = new KsDateData( System.Xml.XmlConvert.ToDateTime(node.GetAttribute("開始日", ""), "yyyy:MM:dd"));
                    KsDateData item_end = new KsDateData( XmlConvert.ToDateTime(node.GetAttribute("終了日", ""), "yyyy:MM:dd"));
                    if (item_start > item_end)
                    {
                        throw new FormatException("休日データ:開始日より終了日のほうが先です。");
                    }

                    // The range is inclusive: an end two days after the start gives count 3,
                    // adding start, start+1 and start+2, while equal dates give count 1.
                    int count = (item_end - item_start) + 1;
                    for (int n = 0; n < count; n++)
                    {
                        if (holidays.FindHoliday(item_start + n) == null)
                        {
                            holidays.AddHoliday(item_start + n);
                        }
                    }
                } while (node.MoveToNext(XPathNodeType.Element));
            }

            return true;
        }

        /// <summary>
        /// Fills the root from its element. TaskID is assigned first because the resource and bar
        /// loaders check each record's ParentID or 工種ID against it, and a missing or non-numeric
        /// 工種ID makes Convert.ToInt32 throw.
        /// </summary>
        bool Load_CKDMRootTaskData(CKDMRootTaskItem item, XPathNavigator node)
        {
            if (node.NodeType != XPathNodeType.Element || node.Name != "ルート工種データ")
            {
                return false;
            }

            item.TaskID = System.Convert.ToInt32(node.GetAttribute("工種ID", ""));
            item.TaskName = node.GetAttribute("名称", "");

            // Summary, attributes, resources and bars are each optional; an absent section leaves
            // the value the item already holds.
            XPathNavigator node_summary = node.SelectSingleNode("摘要");
            if (node_summary != null)
            {
                item.Summary = node_summary.Value;
            }

            XPathNavigator node_task_attribute = node.SelectSingleNode("工種属性データ");
            if (node_task_attribute != null)
            {
                Load_TaskAttribute(item.TaskAttribute, node_task_attribute);
            }

            XPathNavigator node_item_index = node.SelectSingleNode("歩掛りList");
            if (node_item_index != null)
            {
                Load_ItemIndex(item.ResourceItems, node_item_index, item.TaskID);
            }

            XPathNavigator node_bar = node.SelectSingleNode("バーList");
            if (node_bar != null)
            {
                Load_Bars(item.BarItems, node_bar, item.TaskID);
            }
            return true;
        }

        /// <summary>
        /// Reads the same fields as the root loader plus ParentID, which is kept for the later
        /// linking step; a missing ParentID attribute throws just like a missing 工種ID.
        /// </summary>
        bool Load_CKDMTaskData(CKDMTaskItem item, XPathNavigator node)
        {
            if (node.NodeType != XPathNodeType.Element || node.Name != "工種データ")
            {
                return false;
            }

            item.TaskID = System.Convert.ToInt32(node.GetAttribute("工種ID", ""));
            item.ParentID = System.Convert.ToInt32(node.GetAttribute("ParentID", ""));
            item.TaskName = node.GetAttribute("名称", "");

            XPathNavigator node_summary = node.SelectSingleNode("摘要");
            if (node_summary != null)
            {
                item.Summary = node_summary.Value;
            }

            XPathNavigator node_task_attribute = node.SelectSingleNode("工種属性データ");
            if (node_task_attribute != null)
            {
                Load_TaskAttribute(item.TaskAttribute, node_task_attribute);
            }

            XPathNavigator node_item_index = node.SelectSingleNode("歩掛りList");
            if (node_item_index != null)
            {
                Load_ItemIndex(item.ResourceItems, node_item_index, item.TaskID);
            }

            XPathNavigator node_bar = node.SelectSingleNode("バーList");
            if (node_bar != null)
            {
                Load_Bars(item.BarItems, node_bar, item.TaskID);
            }

            return true;
        }

        /// <summary>
        /// Links every flat task to its parent: the root when ParentID equals the root's TaskID,
        /// otherwise the first list item with that TaskID, so with duplicate IDs the earliest one
        /// wins. It returns false at the first task that has no parent or whose parent chain leads
        /// back to itself, and tasks linked before that point are not detached.
        /// </summary>
        bool Load_CKDMRootTaskData(CKDMRootTaskItem root, List<CKDMTaskItem> taskitem_list)
        {
            foreach (CKDMTaskItem item in taskitem_list)
            {
                CustomCKDMTaskItem parent = null;
                int parent_id = item.ParentID;

                // The root is checked before the list, so a list item that shares the root's ID is
                // never chosen as a parent.
                if (root.TaskID == parent_id)
                {
                    parent = root;
                }
                if (parent == null)
                {
                    // item_listから親となるアイテムを検索する
                    foreach (CKDMTaskItem item_search_parent in taskitem_list)
                    {
                        if (item_search_parent.TaskID == parent_id)
                        {
                            parent = item_search_parent;
                            break;
                        }
                    }
                }

                if (parent == null)
                {
                    return false;
                }

                // Walks up from the chosen parent, and meeting the item's own ID means a cycle.
                // Example: A has ParentID B and B has ParentID A; A is linked under B while B is
                // still unattached, then for B the walk sees A and then A's parent B, which
                // matches B's ID and returns false. A task that names itself as parent is caught
                // on the first step.
                for (CustomCKDMTaskItem check_parent = parent; check_parent != null; check_parent = (CustomCKDMTaskItem)check_parent.Parent)
                {
                    if (check_parent.TaskID == item.TaskID)
                    {
                        return false;
                    }
                }

                parent.AddLast(item);
            }

            return true;
        }

        // 単位、数量、単価、金額、日当たり施工量 しかロードしない。
        bool Load_TaskAttribute(TaskAttribute attribute, XPathNavigator node)
        {
            if (node.NodeType != XPathNodeType.Element || node.Name != "工種属性データ")
            {
                return false;
            }

            if (node.MoveToChild(XPathNodeType.Element))
            {
                do
                {
                    switch (node.Name)
                    {
                        case "単位": attribute.Unit = node.Value; break;
                        case "数量":
                            {
                                double value;
                                // This break leaves the switch, so the assignment below is
                                // skipped.
                                if (String.IsNullOrEmpty(node.Value)) break;
                                if (!StringUtility.StringToDouble(node.Value, out value)) break;
                                attribute.Quantity = value;
                            } break;
                        case "単価":
                            {
                                double value;
                                if (String.IsNullOrEmpty(node.Value)) break;
                                if (!StringUtility.StringToDouble(node.Value, out value)) break;
                                attribute.UnitPrice = value;
                            } break;
                        case "金額":
                            {
                                double value;
                                if (String.IsNullOrEmpty(node.Value)) break;
                                if (!StringUtility.StringToDouble(node.Value, out value)) break;
                                attribute.Price = value;
                            } break;
                        case "日当たり施工量":
                            {
                                double value;
                                if (String.IsNullOrEmpty(node.Value)) break;
                                if (!StringUtility.StringToDouble(node.Value, out value)) break;
                                attribute.DayQuantity = value;
                            } break;
                    }
                } while (node.MoveToNext(XPathNodeType.Element));
            }
            return true;
        }

        /// <summary>
        /// Reads every 歩掛りデータ into the task's resource list. Each record's ParentID must equal the
        /// owning task's ID, otherwise the whole load throws; the name and 分類コード come from
        /// attributes and the remaining fields from child elements.
        /// </summary>
        bool Load_ItemIndex(ResourceItems item_index, XPathNavigator node, int parent_id)
        {
            if (node.NodeType != XPathNodeType.Element || node.Name != "歩掛りList")
            {
                return false;
            }

            if (node.MoveToChild(XPathNodeType.Element))
            {
                do
                {
                    if (node.Name != "歩掛りデータ") continue;

                    int item_parent = System.Convert.ToInt32(node.GetAttribute("ParentID", ""));
                    if (item_parent != parent_id)
                    {
                        throw new System.FormatException("歩掛りデータのParentIDと親工種の工種IDが一致しません。");
                    }

                    string item_name = node.GetAttribute("名称", "");
                    int item_code = System.Convert.ToInt32(node.GetAttribute("分類コード", ""));
                    item_index.Add(new Valsano.Utils.CKD.ResourceItem(item_name, item_code));

                    // The item just added is fetched back by its index so its optional fields can
                    // be filled from the child elements.
                    Valsano.Utils.CKD.ResourceItem item = item_index[item_index.Count - 1];

                    if (node.MoveToChild(XPathNodeType.Element))
                    {
                        do
                        {
                            switch (node.Name)
                            {
                                case "規格": item.Standard = node.Value; break;
                                case "単位": item.Unit = node.Value; break;
                                // Unlike the attribute loader, ValueAsDouble throws a
                                // FormatException on non-numeric text, so a bad quantity stops the
                                // load; only an empty value is skipped.
                                case "数量": if (String.IsNullOrEmpty(node.Value)) break; item.Quantity = node.ValueAsDouble; break;
                                case "摘要": item.Summary = node.Value; break;
                            }
                        } while (node.MoveToNext(XPathNodeType.Element));
                        // Returns to the 歩掛りデータ element so that the outer MoveToNext continues
                        // among its siblings; without this, the loop would carry on among the
                        // child elements.
                        node.MoveToParent();
                    }
                } while (node.MoveToNext(XPathNodeType.Element));
            }
            return true;
        }

        /// <summary>
        /// Bars are read in two passes: first every バーデータ goes into a temporary collection, then
        /// each one is either added to the task's bars or merged with the bar that bars returns for
        /// the day before its start.
        /// </summary>
        bool Load_Bars(CKDMBarItems bars, XPathNavigator node, int task_id)
        {
            if (node.NodeType != XPathNodeType.Element || node.Name != "バーList")
            {
                return false;
            }

            if (node.MoveToChild(XPathNodeType.Element))
            {
                CKDMBarItems load_bars_temp = new CKDMBarItems();
           
                // 丸めこみバー区分のバーが正しくロードできないので
                // いったんロードしたバーを重複する場合、丸めこみで読み込む
          
                do
                {
                    if (node.Name != "バーデータ") continue;

                    int item_taskid = System.Convert.ToInt32(node.GetAttribute("工種ID", ""));
                    if (item_taskid != task_id)
                    {
                        throw new FormatException("バーデータの工種IDと親工種の工種IDが一致しません。");
                    }
                    KsDateData item_start = new KsDateData( System.Xml.XmlConvert.ToDateTime(node.GetAttribute("開始日", ""), "yyyy:MM:dd"));
                    KsDateData item_end = new KsDateData( System.Xml.XmlConvert.ToDateTime(node.GetAttribute("終了日", ""), "yyyy:MM:dd"));

                    // A 日区分 of 1 builds a bar with no holidays; any other value builds one whose
                    // holiday set holds only the start date.
                    int holidayflag = System.Convert.ToInt32(node.GetAttribute("日区分", ""));
                    CKDMBarItem newitem;
                    if ( holidayflag == 1)
                    {
                        newitem = new CKDMBarItem(item_start, item_end );
                    }
                    else
                    {
                        CKDMHolidays holidays = new CKDMHolidays();
                        holidays.AddHoliday(new KsDateData(item_start));
                        newitem = new CKDMBarItem(item_start, item_end,holidays);
                    }

                    load_bars_temp.TryAdd(newitem);
                } while (node.MoveToNext(XPathNodeType.Element));

                foreach (CKDMBarItem jitem in load_bars_temp)
                { 
                    // When bars has a bar for the day before jitem's start (for example, day 5 for
                    // a bar starting on day 6), the two are passed to TryMerge; otherwise jitem is
                    // added on its own. Bars added earlier in this loop are already in bars, so
                    // later ones can find them.
                    CKDMBarItem before_bar = bars.GetOnDateバー(new KsDateData(jitem.開始日 - 1));
                    if( before_bar == null )
                    {
                         bars.TryAdd(jitem);
                    }
                    else
                    {
                        bars.TryMerge(before_bar, jitem);
                    }
                }
            }
            return true;
        }

        string _tempname ;
        CKDMSchedule _schedule;
    }
}
