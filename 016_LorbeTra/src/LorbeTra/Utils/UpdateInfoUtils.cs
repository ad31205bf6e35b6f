/*
 * Rewrites a downloaded, encoded UpdateInfo file in place, adding a MemberInfo element with the
 * user, the membership limit, the membership state and the mode flags, and returns the plain XML
 * text. The file is read as Shift_JIS, decoded with TextUtility.ToStr and edited with LINQ to XML.
 * It is then re-encoded with TextUtility.GetEncText and written back in the same encoding.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Linq;
using Valsano.Install.Common.Utils;

namespace LorbeTra.Utils
{
    /// <summary>
    /// UpdateInfo.XML の加工
    /// </summary>
    public static class UpdateInfoUtils
    {
        /// <summary>
        /// ダウンロード済み UpdateInfo.XML（暗号化テキスト、Shift_JIS）に会員有効期限と有効状態を書き込み、XML を返す
        /// </summary>
        /// <param name="userId">ユーザーID</param>
        /// <param name="fileName">ファイル名（既定のダウンロード先にある）</param>
        /// <param name="limitDate">会員有効期限</param>
        /// <param name="isPreNetworkConnect">メンテナンス中でない</param>
        /// <param name="isDevmode">社内モード</param>
        public static string GetUpdateInfoXml(string userId, string fileName, DateTime? limitDate, bool isPreNetworkConnect, bool isDevmode)
        {
            var path = FolderUtils.GetDownloadInstallerPath(fileName);
            var enc = Encoding.GetEncoding("Shift_JIS");
            // A missing file, or decoded text that is not well-formed XML, throws to the caller.
            var xml = XElement.Parse(TextUtility.ToStr(File.ReadAllText(path, enc)));

            // 期限なし：NONE、期限日まで：MEMBER、期限切れ：NOTMEMBER
            var days = UserInfoUtils.GetLimitDays(limitDate);
            // A limit of today gives 0 days and MEMBER; yesterday gives -1 and NOTMEMBER.
            var state = !days.HasValue ? "NONE" : days.Value >= 0 ? "MEMBER" : "NOTMEMBER";
            // Removing any existing MemberInfo first keeps a single element when the same file is
            // processed again.
            xml.Element("MemberInfo")?.Remove();
            xml.Add(new XElement("MemberInfo",
                new XAttribute("UserID", userId ?? string.Empty),
                new XAttribute("LimitDate", limitDate.HasValue ? limitDate.Value.ToString("yyyy/MM/dd") : string.Empty),
                new XAttribute("State", state),
                new XAttribute("PreNetworkConnect", isPreNetworkConnect),
                new XAttribute("DevMode", isDevmode)));

            // The returned text is the plain XML on one line, while the file receives the encoded
            // form.
            var text = xml.ToString(SaveOptions.DisableFormatting);
            File.WriteAllText(path, TextUtility.GetEncText(text), enc);
            return text;
        }
    }
}
