/*
 * Keeps an ordered list of installable applications sized by UpdateServerInfo's item count, and
 * reports which precondition IDs the checked items need.
 */
namespace Valsano.Install.Model
{
    using Valsano.Install.Dss.DLLImport;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class AppList : InstallList
    {
        /// <summary>
        /// With no item given, appends a new AppItem built with the current count, so successive
        /// calls pass 0, 1, 2 and so on.
        /// </summary>
        public void Add(IInstallItem item = null)
        {
            if (item == null)
            {
                item = new AppItem(this._installList.Count);
            }
            this._installList.Add(item);
        }

        /// <summary>
        /// Each character of an item's PreconditionID is a separate key, and its value collects
        /// item names in 「」 brackets. For example, checked X with "ab" and Y with "b" give {"a":
        /// "「X」", "b": "「X」「Y」"}. No checked items give an empty dictionary.
        /// </summary>
        public Dictionary<string, string> GetCheckedPreconditionID()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            IEnumerable<IInstallItem> source = from it in base.Items
                where it.Check
                select it;
            if (source.Count<IInstallItem>() == 0)
            {
                return dictionary;
            }
            foreach (IInstallItem item in source)
            {
                string preconditionID = item.PreconditionID;
                for (int i = 0; i < preconditionID.Length; i++)
                {
                    char ch = preconditionID[i];
                    if (dictionary.ContainsKey(ch.ToString()))
                    {
                        Dictionary<string, string> dictionary2;
                        string str;
                        (dictionary2 = dictionary)[str = ch.ToString()] = dictionary2[str] + "「" + item.Name + "」";
                    }
                    else
                    {
                        dictionary.Add(ch.ToString(), "「" + item.Name + "」");
                    }
                }
            }
            return dictionary;
        }

        public void Insert(int idx, IInstallItem item = null)
        {
            if (item == null)
            {
                // The new AppItem gets the current count, not idx, so its number need not match
                // its position.
                item = new AppItem(this._installList.Count);
            }
            this._installList.Insert(idx, item);
        }

        public void Load()
        {
            base.Clear();
            // The list is cleared first, so reloading replaces items instead of appending them; a
            // count of zero or less leaves the list empty.
            int num = UpdateServerInfo.GetUpdateItemCount();
            for (int i = 0; i < num; i++)
            {
                this.Add(null);
            }
        }
    }
}
