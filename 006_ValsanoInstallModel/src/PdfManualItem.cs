/*
 * Represents a category of PDF manuals offered as one installable item; its downloads are built by
 * PdfManualSubItems from the XML elements in UsingProps. Name is the category, the soft code comes
 * from the caller, the version is the fixed text "---", and the precondition is read from
 * UpdateServerInfo with index 0. After download, CopyTo copies a folder tree into the install
 * directory, clearing read-only attributes. CreateShortCut then places a link to installDir joined
 * with the category name on the common desktop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Valsano.Install.Dss.DLLImport;
using Valsano.Install.Utils.Common;
using Valsano.Install.Utils.DssUtils;

namespace Valsano.Install.Model {
    public class PdfManualItem : PdfManualSubItems, IInstallItem {
        /// <summary>
        /// Carries the download URL, the category, the manual elements and a function mapping a
        /// soft code to an install folder, which each manual downloader receives.
        /// </summary>
        public class UsingProps {
            public string Url { get; private set; }

            public string Category { get; private set; }

            public XElement[] Elms { get; private set; }

            public delegate string InstallFolderFunc(string softCode);

            public Func<string, string> GetInstallFolderFunc { get; set; }

            public UsingProps(string url, string category, XElement[] elms, Func<string, string> getInstallFolder) {
                Url = url;
                Category = category;
                Elms = elms;
                GetInstallFolderFunc = getInstallFolder.Invoke;
            }
        }

        private string sizeMB = null;
        private string preconditionID = null;
        private string addText = string.Empty;

        public PdfManualItem(PdfManualItem.UsingProps prpps, string softCd) : base(prpps, 0) {
            Name = prpps.Category;
            SoftCode = softCd;
        }

        public int Index {
            get { return _udIndex; }
        }
        public bool Check { get; set; }
        public bool DefaultCheck { get; set; }
        public string SoftCode {get; private set; }
        public string Name {get; private set; }
        public string DisplayName {
            get { return Name + addText; }
        }
        public string AddText {
            get { return addText; }
            // The setter prefixes a full-width colon, so setting "Extra" turns a category
            // "Manuals" into the display name "Manuals：Extra"; the initial empty text adds
            // nothing.
            set { addText = "：" + value; }
        }
        public string Version {
            get { return "---"; }
        }
        public string SizeMB {
            get { return sizeMB ?? (sizeMB = Math.Round(Size / Math.Pow(1024, 2), 0).ToString() + " MB"); }
        }
        public string PreconditionID {
            get { return preconditionID ?? (preconditionID = UpdateServerInfo.GetPreconditionID(_udIndex)); }
        }

        /// <summary>
        /// Copies fromDir as a subfolder of toDir. For a fromDir named "Pdf", its files land in
        /// toDir\Pdf, and its subfolder "A" recurses with toDir\Pdf as the target, becoming
        /// toDir\Pdf\A. The method stops at the first subfolder that fails; on an exception it logs
        /// it and returns false with the exception message.
        /// </summary>
        public bool CopyTo(string toDir, string fromDir, out string errorMessage) {
            try {
                errorMessage = string.Empty;
                var dirFrom = new DirectoryInfo(fromDir);
                var dirTo = new DirectoryInfo(Path.Combine(toDir, dirFrom.Name));
                if (!dirTo.Exists) {
                    dirTo.Create();
                }
                foreach (var fi in dirFrom.GetFiles()) {
                    var to = Path.Combine(dirTo.FullName, fi.Name);
                    // An existing target is deleted first, with its read-only flag cleared so the
                    // delete can succeed. The copy's read-only flag is cleared afterwards, because
                    // FileInfo.CopyTo keeps the source attributes.
                    DelFile(to);
                    fi.CopyTo(to, true);
                    SetAttributesNormal(to);
                }
                foreach (var di in dirFrom.GetDirectories()) {
                    if (!CopyTo(dirTo.FullName, di.FullName, out errorMessage)) {
                        return false;
                    }
                }
                return true;
            } catch (Exception e) {
                errorMessage = e.Message;
                ErrorUtil.Instance.Log("PdfManualItem - CopyTo", e);
                return false;
            }
        }

        // ファイルがあったら消す。
        private void DelFile(string file) {
            if (File.Exists(file)) {
                var fi = new FileInfo(file);
                if ((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
                    fi.Attributes = FileAttributes.Normal;
                }
                File.Delete(file);
            }
        }
        // 読み込み専用オプション解除
        private void SetAttributesNormal(string file) {
            if (File.Exists(file)) {
                var attributes = File.GetAttributes(file);
                if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) {
                    attributes &= ~FileAttributes.ReadOnly;
                    File.SetAttributes(file, attributes);
                }
            }
        }

        public bool CreateShortCut(string installDir) {
            // The shortcut targets installDir joined with the category name and is named after the
            // category in the all-users desktop folder.
            return ShortCutUtil.CreateShortCut(Path.Combine(installDir, Name), Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory), Name));
        }
    }
}
