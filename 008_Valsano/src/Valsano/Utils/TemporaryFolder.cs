/*
 * Creates a randomly named folder under the temp path on construction and deletes it, with its
 * contents, on Dispose.
 */
using System;
using System.IO;

namespace Valsano.Utils {
    public class TemporaryFolder : IDisposable {
        public TemporaryFolder() {
            this.folderName = Path.GetTempPath() + Path.GetRandomFileName() + "\\";
            Directory.CreateDirectory( this.folderName);
        }

        /// <summary>
        /// Builds a random name inside the folder; no file is created.
        /// </summary>
        public string GetRandomFileName() {
            return this.folderName + Path.GetRandomFileName();
        }

        #region IDisposable メンバ
        public void Dispose() {
            // Deletion errors are swallowed, so Dispose never throws.
            try {
                Directory.Delete(this.folderName, true);
            }
            catch {
            }
        } 
        #endregion

        /// <remarks>
        /// テンポラリ フォルダ名
        /// </remarks>
        string folderName;
    }
}
