/*
 * Keeps the web API and download timeouts, in milliseconds, in a data-contract file inside a
 * settings folder under the user's local application data. The constructor sets defaults of 10000
 * and 60000 and then loads the file, and the finalizer saves the values back. Load and save
 * exceptions are caught, so neither the constructor nor the finalizer throws from them.
 */
using LorbeTra.Models;
using LorbeTra.Models.Interfase;
using System;
using System.IO;
using System.Runtime.Serialization;

namespace LorbeTra
{
    [DataContract]
    public class WebSetting : ILorbeTraFile<WebSetting>
    {
        #region プロパティ
        [DataMember]
        public int WebApiTimeOut { get; set; }

        [DataMember]
        public int DownloadTimeOut { get; set; }
        #endregion

        #region フィールド
        private string fileName = @"WebSetting.dat";
        #endregion

        #region コンストラクタ
        public WebSetting(string fileName)
        {
            this.fileName = fileName;
            // The defaults are set before Load so that values from the file, when one is read,
            // replace them.
            this.WebApiTimeOut = 10000;
            this.DownloadTimeOut = 60000;
            this.Load();
        }
        #endregion

        #region デストラクタ
        /// <summary>
        /// Saving from the finalizer writes the file only when the object is collected, at no
        /// predictable time; call Save directly to write at a known point.
        /// </summary>
        ~WebSetting()
        {
            this.Save();
        }
        #endregion

        #region メソッド

        public void Load()
        {
            var configFilePath = this.GetConfigFilePath();
            try
            {
                this.Load(configFilePath);
            }
            catch (System.Exception) { }

        }
        public void Save()
        {
            var configFilePath = this.GetConfigFilePath();
            try
            {
                this.Save(configFilePath, true);
            }
            catch (System.Exception ex)
            {
                string.IsNullOrEmpty(ex.Message);
            }
        }

        void ILorbeTraFile<WebSetting>.CopyTo(WebSetting target)
        {
            target.WebApiTimeOut = this.WebApiTimeOut;
            // A stored download timeout of 0 is skipped so the target keeps its current value; for
            // example, a file holding 0 leaves the 60000 default. WebApiTimeOut has no such check
            // and is copied even when it is 0.
            if (this.DownloadTimeOut != 0)
            {
                target.DownloadTimeOut = this.DownloadTimeOut;
            }
        }

        /// <summary>
        /// 構成ファイルのフルパスを取得する</summary>
        /// <returns></returns>
        private string GetConfigFilePath()
        {
            // The folder is created when absent so that Save can write into it;
            // Directory.CreateDirectory also creates any missing parent folders.
            var appDir = string.Format(@"{0}\Lormedor\LorbeTra\Settings", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
            if (!Directory.Exists(appDir))
            {
                Directory.CreateDirectory(appDir);
            }

            // fileName is treated as a name relative to the settings folder.
            return string.Format(@"{0}\{1}", appDir, this.fileName);
        }

        #endregion
    }
}
