/*
 * Holds three server settings read from a data-contract file beside the running executable. It
 * exposes two of them as the domains that the web API helpers build their URLs from. The
 * constructor loads at once, and Load catches any exception from reading, so construction does not
 * throw on a read failure. Domain maps to WebServiceUrl and Domain_Maintenance maps to
 * MaintenanceUrl.
 */
using LorbeTra.Models;
using LorbeTra.Models.Interfase;
using LorbeTra.Utils;
using System;
using System.IO;
using System.Runtime.Serialization;
namespace LorbeTra
{
    [DataContract]
    public class AzureConfig :
        ILorbeTraFile<AzureConfig>,
        ILorbeTraDomains
    {
        #region コンストラクタ
        public AzureConfig()
        {
            this.Load();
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
            catch (Exception ex)
            {
                string.IsNullOrEmpty(ex.Message);
            }
        }
		/// <summary>
        /// 構成ファイルのフルパスを取得する</summary>
        /// <returns></returns>
        private string GetConfigFilePath()
        {
            var exeDir = Path.GetDirectoryName(FolderUtils.GetProcessFileName());
            // The path is joined with a backslash, so the settings file is looked up in the folder
            // of the process executable using Windows path syntax.
            return string.Format(@"{0}\LorbeTraConfig.dat", exeDir);
        }
        #endregion

        #region プロパティ

        //文字列１　メンテナンスサーバ
        [DataMember(Order = 0)]
        public string MaintenanceUrl { get; private set; }

        //文字列２　ユーザ情報サーバ
        [DataMember(Order = 1)]
        public string WebServiceUrl { get; private set; }

        [DataMember(Order = 2)]
        public string WebSettingFileName { get; private set; }
        #endregion
        #region メソッド
        public string Domain
        {
            get
            {
                return this.WebServiceUrl;
            }
        }
        /// <summary>
        /// This explicit interface member copies all three serialized values into target, which the
        /// private setters otherwise allow only from inside this class.
        /// </summary>
        void ILorbeTraFile<AzureConfig>.CopyTo(AzureConfig target)
        {
            target.MaintenanceUrl = this.MaintenanceUrl;
            target.WebServiceUrl = this.WebServiceUrl;
            target.WebSettingFileName = this.WebSettingFileName;
        }

        public string Domain_Maintenance
        {
            get
            {
                return this.MaintenanceUrl;
            }
        }

        #endregion
    }
}
