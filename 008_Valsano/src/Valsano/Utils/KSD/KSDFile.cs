/*
 * Reads and writes a 15-column CSV file that holds a tree of Task records under a single
 * construction root. LoadFromFile skips the first row as a heading and turns the second row into
 * the root through loadKSDFileData. Each later row is placed under a parent that
 * seachParentTaskType picks from the row's type and the task read just before it. SaveToFile
 * writes a heading row, the root row and then every non-empty task depth first, so the column
 * order in writeKSDHeader, saveTask and the loaders must stay in step. Root is the shared state
 * that loading replaces and saving reads.
 */
using System;
using System.Collections.Generic;
using Valsano.Utils.CSV;

namespace Valsano.Utils.KSD
{
    public class KSDFile
    {
        private const string DOUBLE_FORMAT = "#,##0.################";

        /// <summary>
        /// Path from the last LoadFromFile or SaveToFile call; empty until one of them runs.
        /// </summary>
        private string _filename;
        /// <summary>
        /// Root of the task tree; replaced on load, exposed through Root and written out on save.
        /// </summary>
        private Task _constTask;

        public KSDFile()
        {
            _filename = "";
            // Starts with an empty construction root, so Root is not null right after
            // construction.
            _constTask = new Task(null, TaskTypes.Construction);
        }

        /// <summary>
        /// Returns false without touching Root when the first row is empty or the file has no
        /// second row; otherwise it replaces Root and returns true. _filename is updated even when
        /// the load fails.
        /// </summary>
        public bool LoadFromFile(string filename)
        {
            _filename = filename;
            var csv = new CSVReader(filename);

            // The first row is read and dropped as a heading; only an empty first row stops the
            // load.
            if (!csv.EndOfData)
            {
                if (isTitle(csv.ReadFields()))
                {
                    csv.Close();
                    return false;
                }
            }

            if (csv.EndOfData)
            {
                csv.Close();
                return false;
            }

            // The second row describes the root construction task, whatever its contents.
            loadKSDFileData(csv.ReadFields());

            // parentTask tracks the task added by the previous row; each new row's parent is found
            // by walking up from it.
            Task oldTask = null;
            Task parentTask = _constTask;
            while (!csv.EndOfData)
            {
                List<string> items = csv.ReadFields();
                // Rows with fewer than 15 fields are skipped, which also keeps every index read
                // below inside the row.
                if (items.Count >= 15)
                {
                    TaskTypes type = getTaskType(items);
                    if (type != TaskTypes.None)
                    {
                        // May insert empty placeholder tasks to bridge skipped levels before
                        // returning the parent.
                        oldTask = seachParentTaskType(type, parentTask);
                        var task = new Task(oldTask, type);
                        if (type == TaskTypes.Mount)
                        {
                            // Mount rows carry their name in column 5; every other type reads
                            // column (int)type - 1, so the enum values and the column positions
                            // tested in getTaskType must match.
                            task.Name = items[5];
                        }
                        else
                        {
                            task.Name = items[(int)type-1];
                        }
                        task.TradeName = items[4];
                        int element;
                        // A numeric cell that fails to parse leaves the property null, and
                        // saveTask then writes it back as a blank cell.
                        if (StringUtility.StringToInt(items[6], out element))
                        {
                            task.Element = element;
                        }

                        task.Unit = items[7];
                        double d;
                        if (StringUtility.StringToDouble(items[8], out d))
                        {
                            task.Quantity = d;
                        }
                        if (StringUtility.StringToDouble(items[9], out d))
                        {
                            task.UnitPrice = d;
                        }
                        if (StringUtility.StringToDouble(items[10], out d))
                        {
                            task.AnAmount = d;
                        }
                        task.Note_1 = items[11];
                        task.Note_2 = items[12];

                        task.IsEmpty = false;
                        if (StringUtility.StringToDouble(items[13], out d))
                        {
                            task.QuantityOfDay = d;
                        }
                        if (StringUtility.StringToDouble(items[14], out d))
                        {
                            task.Span = d;
                        }
                        task.IsEmpty = false;

                        oldTask.Add(task);

                        //最後のデータを記録
                        parentTask = task;
                    }
                }
            }
            csv.Close();

            return true;
        }

        /// <summary>
        /// Deletes any existing file first, then writes the heading, the root row and the whole
        /// tree. Returns false only when Root has been set to null.
        /// </summary>
        public bool SaveToFile(string filename)
        {
            if (_constTask == null)
            {
                return false;
            }
            _filename = filename;

            var path = new PathString(_filename);
            if (path.IsFileExists())
            {
                path.DeleteFile();
            }

            var csv = new CSVWriter((string)path);
            writeKSDHeader(csv);
            setKSDFileData(csv);
            // Only the children of the root are walked here, because setKSDFileData has already
            // written the root itself.
            foreach (Task task in Root)
            {
                saveTask(task, csv);
            }
            csv.Close();

            return true;
        }


        /// <summary>
        /// Column headings, in the same order as the indexes that saveTask and LoadFromFile use.
        /// </summary>
        private void writeKSDHeader(CSVWriter csv)
        {
            string[] items = new string[15];
            items[0] = "費目";
            items[1] = "工種";
            items[2] = "種別";
            items[3] = "細別";
            items[4] = "業者名";
            items[5] = "山積山崩項目";
            items[6] = "要素";
            items[7] = "単位";
            items[8] = "数量";
            items[9] = "単価";
            items[10] = "金額";
            items[11] = "摘要1";
            items[12] = "摘要2";
            items[13] = "日進量";
            items[14] = "工数";
            csv.WriteLine(items);
        }

        /// <summary>
        /// Zero is returned as a plain "0". Other values keep up to 16 decimals with no trailing
        /// zeros and use group separators, so under a culture that uses commas 1234.5 becomes
        /// "1,234.5" and 1234 becomes "1,234".
        /// </summary>
        private string formatDouble(double d)
        {
            if (d == 0)
            {
                return "0";
            }
            return d.ToString(DOUBLE_FORMAT);
        }

        /// <summary>
        /// Writes the root row: column 1 comes from Name2, and columns 2 to 6 stay blank. UnitPrice
        /// and AnAmount use "N0", so on a comma culture 1234.56 is written as "1,235".
        /// </summary>
        private void setKSDFileData(CSVWriter csv)
        {
            string[] items = new string[15];
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = "";
            }
            if (_constTask.Name != null)
            {
                items[0] = _constTask.Name;
            }
            if (_constTask.Name2 != null)
            {
                items[1] = _constTask.Name2;
            }
            if (_constTask.Unit != null)
            {
                items[7] = _constTask.Unit;
            }
            if (_constTask.Quantity != null)
            {
                items[8] = formatDouble((double)_constTask.Quantity);
            }
            if (_constTask.UnitPrice != null)
            {
                items[9] = ((double)_constTask.UnitPrice).ToString("N0");
            }
            if (_constTask.AnAmount != null)
            {
                items[10] = ((double)_constTask.AnAmount).ToString("N0");
            }
            if (_constTask.Note_1 != null)
            {
                items[11] = _constTask.Note_1;
            }
            if (_constTask.Note_2 != null)
            {
                items[12] = _constTask.Note_2;
            }
            if (_constTask.QuantityOfDay != null)
            {
                items[13] = formatDouble((double)_constTask.QuantityOfDay);
            }
            if (_constTask.Span != null)
            {
                items[14] = formatDouble((double)_constTask.Span);
            }
            csv.WriteLine(items);
        }


        /// <summary>
        /// Writes one row for the task unless IsEmpty is set, then recurses into its children
        /// either way. Placeholders created during loading therefore leave no row in the file while
        /// their descendants are kept, and loading the file again rebuilds them.
        /// </summary>
        private void saveTask(Task task, CSVWriter csv)
        {
            if (!task.IsEmpty)
            {
                string[] items = new string[15];
                for (int i=0; i<items.Length; i++)
                {
                    items[i] = "";
                }

                TaskTypes type = task.Type;
                if (task.Name != null)
                {
                    // Mirrors the loader: Mount names go to column 5, and other types go to column
                    // (int)type - 1.
                    if (type == TaskTypes.Mount)
                    {
                        items[5] = task.Name;
                    }
                    else
                    {
                        items[(int)type-1] = task.Name;
                    }
                }
                if (task.TradeName != null)
                {
                    items[4] = task.TradeName;
                }
                if (task.Element != null)
                {
                    items[6] = task.Element.ToString();
                }
                if (task.Unit != null)
                {
                    items[7] = task.Unit;
                }
                if (task.Quantity != null)
                {
                    items[8] = formatDouble((double)task.Quantity);
                }
                if (task.UnitPrice != null)
                {
                    items[9] = ((double)task.UnitPrice).ToString("N0");
                }
                if (task.AnAmount != null)
                {
                    items[10] = ((double)task.AnAmount).ToString("N0");
                }
                if (task.Note_1 != null)
                {
                    items[11] = task.Note_1;
                }
                if (task.Note_2 != null)
                {
                    items[12] = task.Note_2;
                }
                if (task.QuantityOfDay != null)
                {
                    items[13] = formatDouble((double)task.QuantityOfDay);
                }
                if (task.Span != null)
                {
                    items[14] = formatDouble((double)task.Span);
                }
                csv.WriteLine(items);
            }

            foreach (Task child in task)
            {
                saveTask(child, csv);
            }
        }


        /// <summary>
        /// Returns true only for a row with no fields at all; any field, even a blank one, makes it
        /// false.
        /// </summary>
        private bool isTitle(List<string> items)
        {
            if (items.Count > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Picks the type from the first non-blank column among 0 to 3, then 5; column 4 holds the
        /// trade name and is not consulted. For example, a row blank in columns 0 and 1 but filled
        /// in column 2 yields SubWork. A row blank in all five yields None, and the loader ignores
        /// it.
        /// </summary>
        private TaskTypes getTaskType(List<string> items)
        {
            if (items[0].Trim() != "")
            {
                return TaskTypes.Expenditure;
            }
            if (items[1].Trim() != "")
            {
                return TaskTypes.Work;
            }
            if (items[2].Trim() != "")
            {
                return TaskTypes.SubWork;
            }
            if (items[3].Trim() != "")
            {
                return TaskTypes.SubDivision;
            }
            if (items[5].Trim() != "")
            {
                return TaskTypes.Mount;
            }
            return TaskTypes.None;
        }

        /// <summary>
        /// Builds a fresh root from the second file row, dropping any tree loaded before; numbers
        /// that fail to parse stay null.
        /// </summary>
        private void loadKSDFileData(List<string> items)
        {
            _constTask = new Task(null, TaskTypes.Construction);
            _constTask.Name = items[0];
            _constTask.Name2 = items[1];
            _constTask.Unit = items[6];
            double d;
            if (StringUtility.StringToDouble(items[8], out d))
            {
                _constTask.Quantity = d;
            }
            _constTask.Unit = items[7];
            if (StringUtility.StringToDouble(items[9], out d))
            {
                _constTask.UnitPrice = d;
            }
            if (StringUtility.StringToDouble(items[10], out d))
            {
                _constTask.AnAmount = d;
            }
            _constTask.Note_1 = items[11];
            _constTask.Note_2 = items[12];
            if (StringUtility.StringToDouble(items[13], out d))
            {
                _constTask.QuantityOfDay = d;
            }
            if (StringUtility.StringToDouble(items[14], out d))
            {
                _constTask.Span = d;
            }
            _constTask.IsEmpty = false;
        }


        /// <summary>
        /// Setting Root replaces the tree that SaveToFile writes; a null Root makes SaveToFile
        /// return false.
        /// </summary>
        public Task Root 
        {
            get
            {
                return _constTask;
            }
            set
            {
                _constTask = value;
            }
        }
        public string FileName
        {
            get
            {
                return _filename;
            }
        }


        /// <summary>
        /// Finds the parent for a new task of the given type, starting from the previously added
        /// task. A Mount goes under that task, or beside it when that task is itself a Mount. Any
        /// other type climbs to the nearest ancestor with a lower numeric type, then fills each
        /// skipped level with a new task whose IsEmpty stays true. For example, climbing to a task
        /// of value 1 for a new task of value 4 inserts placeholders of values 2 and 3 and returns
        /// the one of value 3. If the climb passes the root, null is returned.
        /// </summary>
        private Task seachParentTaskType(TaskTypes type, Task task)
        {
            Task t = null;
            if (type == TaskTypes.Mount)
            {
                if (task.Type == TaskTypes.Mount)
                {
                    t = task.Parent;
                }
                else
                {
                    t = task;
                }
            }
            else
            {
                t = task;
                while (t != null && (int)type <= (int)t.Type)
                {
                    t = t.Parent;
                }
                if (t != null)
                {
                    for (int i = (int)t.Type + 1; i < (int)type; i++)
                    {
                        Task tNew = new Task(t, (TaskTypes)i);
                        t.Add(tNew);
                        t = tNew;
                    }
                }
            }
            return t;
        }
    }

}
