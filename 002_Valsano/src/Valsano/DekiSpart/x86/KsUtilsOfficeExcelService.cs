/*
 * Keeps one optional preview cache manager inside the service host and forwards cache operations
 * to it. `CreateCatcheManager` must run first; until then, and after `DisposeCatcheManager`, every
 * other call does nothing, and `GetPreviewFileName` returns an empty string.
 */
namespace Valsano.DekiSpart.x86
{
    using System;
    using System.ComponentModel.Composition;
    using Valsano.Utils.Office.Excel.Preview;

    [Serializable]
    internal class KsUtilsOfficeExcelService : IKsUtilsOfficeExcelService
    {
        /// <summary>
        /// Null before `CreateCatcheManager` and after `DisposeCatcheManager`; every method checks
        /// it before use.
        /// </summary>
        private KsPreviewCacheManager previewCache;

        public bool CreateCatcheManager(string directoryname)
        {
            this.previewCache = new KsPreviewCacheManager(directoryname);
            // A constructor never yields null, so this is true whenever the manager's construction
            // did not throw.
            return (this.previewCache != null);
        }

        public void DisposeCatcheManager()
        {
            if (this.previewCache != null)
            {
                this.previewCache.Dispose();
                // Setting the field to null makes a second dispose call do nothing, and later
                // calls fall into their null branches.
                this.previewCache = null;
            }
        }

        public void SaveCatche()
        {
            if (this.previewCache != null)
            {
                this.previewCache.Save();
            }
        }

        public void RemoveCache(string filename)
        {
            if (this.previewCache != null)
            {
                this.previewCache.RemoveCache(filename);
            }
        }

        public string GetPreviewFileName(string fileName)
        {
            if (this.previewCache != null)
            {
                return this.previewCache.GetPreviewFileName(fileName);
            }
            // Returned when no manager exists, so callers get an empty string rather than null.
            return "";
        }
    }
}
