/*
 * Combo box that remembers entered texts, newest first. When the handle is created it loads its
 * list from a per-user XML file, and when the handle is destroyed it writes the list back. Each
 * combo box stores its list under an element keyed by form name and control name. Leaving the
 * control with non-blank text moves that text to the top and trims the list to MaxHistories.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml;
using System.IO;

namespace Valsano.Controls {
    public class HistoryComboBox : ComboBox {
        private const string HISTORIES = "histories";
        private const string COMBOBOX = "combobox";
        private const string VERSION = "version";
        private const string NAME = "name";
        /// <summary>
        /// Written as the version attribute only when the file is first created; loading never
        /// checks it.
        /// </summary>
        private const string C1 = "1.0.0.0";
        private const string ENTRY = "Entry";
        private IContainer components;
        public HistoryComboBox() {
            InitializeComponent();
        }

        public string HistoriesFilename {
            get {
                string path = Application.ExecutablePath;
                string execFilename = System.IO.Path.GetFileName(path);
                string execFilenameWoExt = System.IO.Path.ChangeExtension(execFilename, null);
                // Path is ApplicationData\Lormedor\<exe name without extension>\histories.xml, so
                // every HistoryComboBox in the process shares one file.
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Lormedor\" + execFilenameWoExt + @"\histories.xml";
            }
        }

        /// <summary>
        /// Adding itself to the container lets the container's disposal dispose this control too.
        /// </summary>
        public HistoryComboBox(IContainer container) {
            ///
            /// Windows.Forms クラス コンポーネント デザイナ サポートに必要です。
            ///
            container.Add(this);

            InitializeComponent();
        }

        protected override void OnHandleCreated(EventArgs e) {
            base.OnHandleCreated(e);

            // Loading waits for the handle, and FullName needs the control to sit on a form by
            // then.
            if (File.Exists(HistoriesFilename)) {
                LoadFromFile();
            }
        }

        protected override void OnHandleDestroyed(EventArgs e) {
            // Saving happens on every handle destruction, not only on dispose, so a recreated
            // handle saves and then reloads the list.
            SaveToFile();

            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// No range check is made when the maximum is set.
        /// </summary>
        private int _MaxHistories = 20;

        [Description("履歴の最大数を設定します。")]
        [DefaultValue(20)]
        [Category("動作")]
        public int MaxHistories {
            get {
                return _MaxHistories;
            }
            set {
                _MaxHistories = value;
            }
        }
        protected override void OnLeave(EventArgs e) {
            base.OnLeave(e);

            if (Text.Trim().Equals("")) {
                return;
            }

            string target = this.Text;
            // An exact earlier copy is removed before inserting at the top, so duplicates don't
            // build up. Leaving with b turns [a, b, c] into [b, a, c], and with a maximum of 3,
            // leaving with d gives [d, a, b].
            int idx = this.Items.IndexOf(target);
            this.BeginUpdate();
            try {
                if (idx >= 0) {
                    Items.RemoveAt(idx);
                }
                Items.Insert(0, target);
                while (Items.Count > this.MaxHistories) {
                    Items.RemoveAt(Items.Count - 1);
                }
                SelectedIndex = 0;
            } finally {
                this.EndUpdate();
            }
        }

        /// <summary>
        /// Returns the first direct child of the root whose name attribute equals this control's
        /// FullName, or null.
        /// </summary>
        protected XmlElement FindComboboxElement(XmlElement root) {
            string fullName = this.FullName;
            foreach (XmlNode n in root.ChildNodes) {
                XmlElement el = n as XmlElement;
                string nm = el.GetAttribute(NAME);
                if (fullName.Equals(nm)) {
                    return el;
                }
            }
            return null;
        }

        /// <summary>
        /// Replaces the items with the text of each child element in file order; if no element
        /// matches, the current items are kept. The resolver is cleared so the document loads no
        /// external resources.
        /// </summary>
        protected virtual void LoadFromFile() {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(HistoriesFilename);
            XmlElement root = doc.DocumentElement;
            XmlElement comboBoxElement = FindComboboxElement(root);
            if (comboBoxElement != null) {
                BeginUpdate();
                try {
                    this.Items.Clear();
                    for (int i = 0; i < comboBoxElement.ChildNodes.Count; i++) {
                        this.Items.Add(comboBoxElement.ChildNodes.Item(i).InnerText);
                    }
                } finally {
                    EndUpdate();
                }
            }
        }

        /// <summary>
        /// Form name and control name joined by a dot, e.g. Form1.comboBox1.
        /// </summary>
        private string FullName {
            get {
                return string.Format("{0}.{1}", FindForm().Name, this.Name);
            }
        }

        /// <summary>
        /// Reloads an existing file so other combo boxes' entries survive, then rebuilds only this
        /// control's element and rewrites the whole file.
        /// </summary>
        protected virtual void SaveToFile() {
            string dir = System.IO.Path.GetDirectoryName(HistoriesFilename);
            if (!Directory.Exists(dir)) {
                Directory.CreateDirectory(dir);
            }
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            XmlElement historiesElement = null;
            XmlElement comboboxElement = null;
            if (File.Exists(HistoriesFilename)) {
                doc.Load(HistoriesFilename);
                historiesElement = doc.DocumentElement;
                comboboxElement = FindComboboxElement(historiesElement);
            } else {
                historiesElement = doc.CreateElement(HISTORIES);
                historiesElement.SetAttribute(VERSION, C1);
                doc.AppendChild(historiesElement);
            }
            if (comboboxElement == null) {
                comboboxElement = historiesElement.OwnerDocument.CreateElement(COMBOBOX);
                historiesElement.AppendChild(comboboxElement);
            }
            comboboxElement.RemoveAll();

            // RemoveAll also drops attributes, so the name must be set again after clearing.
            comboboxElement.SetAttribute(NAME, this.FullName);

            foreach (string hist in this.Items) {
                XmlElement ent = comboboxElement.OwnerDocument.CreateElement(ENTRY);
                ent.InnerText = hist;
                comboboxElement.AppendChild(ent);
            }
            doc.Save(HistoriesFilename);
        }

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary> 
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
