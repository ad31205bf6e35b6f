/*
 * Reports which construction-info files exist in a project folder, as paths relative to that
 * folder, and exposes the relative paths of the old construction-info file and the data-settings
 * file. The literal paths are the same as the constants in ConstructionInfoFiles.
 */
using System.Collections.Generic;
using System.IO;
using KojiStorage;

namespace Valsano.DekiSpart.KojiBasalAttr
{
    /// <summary>
    /// 工事コンポ関連のユーティリティクラスの機能を提供します。
    /// </summary>
    public static class KojiBasalAttrKojiCompUtils
    {
        /// <summary>
        /// 工事情報リストを取得する。
        /// </summary>
        /// <param name="kojiPath">工事フォルダ。</param>
        /// <param name="dataPath">工事構成ファイルパス。</param>
        public static List<string> Get工事情報ファイルリスト(string kojiPath, string dataPath)
        {
            List<string> list = new List<string>();
            // Files are listed in a fixed order: ConstructionInfo2, then ConstructionInfo, then
            // the old ConstPlan file. Each is added only if it exists.
            if (File.Exists(kojiPath + @"Shared\ConstructionInfo2.xml"))
            {
                list.Add(@"Shared\ConstructionInfo2.xml");
            }
            if (File.Exists(kojiPath + @"Shared\ConstructionInfo.xml"))
            {
                list.Add(@"Shared\ConstructionInfo.xml");
            }
            if (File.Exists(kojiPath + @"ConstPlan\ConstructionInfo.xml"))
            {
                list.Add(@"ConstPlan\ConstructionInfo.xml");
            }
            // The data-settings file is added only when at least one construction-info file was
            // found. Its existence is checked at kojiPath plus dataPath plus the file name, so
            // dataPath is expected to be relative to kojiPath here.
            if ((list.Count > 0) && (File.Exists(kojiPath + DataSettingsStore.GetDataSettingsFilePath(dataPath))))
            {
                list.Add(DataSettingsStore.GetDataSettingsFilePath(dataPath));
            }
            return list;
        }
        /// <summary>
        /// 旧工事情報ファイルのパスを返します。
        /// </summary>
        /// <returns>工事構成ファイルパス。</returns>
        public static string GetConstruintionInfoOldFilePath()
        {
            // Returns the same relative path that ConstructionInfoFiles reads as its old file.
            return @"ConstPlan\ConstructionInfo.xml";
        }
        /// <summary>
        /// 構成設定(データ設定)ファイルのパスを返します。
        /// </summary>   
        /// <param name="dataPath">「工事/データ」フォルダ。</param>   
        /// <returns>工事構成ファイルパス。</returns>
        public static string GetDataSettingsFilePath(string dataPath)
        {
            // Delegates to DataSettingsStore, so the file name is appended to dataPath unchanged.
            return DataSettingsStore.GetDataSettingsFilePath(dataPath);
        }
    }
}
