/*
 * Base list of install items that can be cleared, searched by software code and tested for
 * content; subclasses fill the protected list.
 */
namespace Valsano.Install.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class InstallList
    {
        protected List<IInstallItem> _installList = new List<IInstallItem>();

        public void Clear()
        {
            this._installList.Clear();
        }

        /// <summary>
        /// Returns the first item whose SoftCode matches exactly, or null when none does.
        /// </summary>
        public IInstallItem GetItem(string softCode)
        {
            return this.Items.Where<IInstallItem>(it => it.SoftCode == softCode).FirstOrDefault<IInstallItem>();
        }

        public bool IsLoaded()
        {
            return ((this._installList != null) && (this._installList.Count<IInstallItem>() > 0));
        }

        /// <summary>
        /// Exposes the list object itself, so it reflects later Add, Insert and Clear calls.
        /// </summary>
        public IEnumerable<IInstallItem> Items
        {
            get
            {
                return this._installList;
            }
        }
    }
}
