/*
 * Represents an installable package built from an array of attachment descriptions, each becoming
 * one download in the inherited DssWebInsSubItems list. The package name is taken from the first
 * entry, its index is always 0, and its soft code and version are empty. GetOptionDictionary turns
 * a pipe-separated option string into installer options.
 */
using System;
using System.Collections.Generic;
using LorbeTra.Common.Utils;

namespace Valsano.Install.Model {
    public class DssWebInsItem : DssWebInsSubItems, IInstallItem {
        /// <summary>
        /// Describes one attachment; Url, Hash, Size, Path, FileName and Options are handed to
        /// DssWebInsDownloader when the sub item is built.
        /// </summary>
        public class UsingProps {
            public string Url {
                get;
                set;
            }

            /// <summary>
            /// 添付ファイルのHashCode。
            /// </summary>
            public string Hash {
                get;
                set;
            }

            /// <summary>
            /// ハブサーバに登録されている添付ファイルの名称。
            /// </summary>
            public string Name {
                get;
                set;
            }

            /// <summary>
            /// 添付ファイルをダウンロードするパス。
            /// </summary>
            public string Path {
                get;
                set;
            }

            /// <summary>
            /// 添付ファイルのファイル名。
            /// </summary>
            public string FileName {
                get;
                set;
            }

            /// <summary>
            /// 添付ファイルのサイズ。
            /// </summary>
            public string Size {
                get;
                set;
            }

            /// <summary>
            /// インストーラに渡すオプション。
            /// </summary>
            public Dictionary<string, string> Options {
                get;
                set;
            }
        }

        private string sizeMB = null;
        private string preconditionID = null;
        private string addText = string.Empty;

        /// <summary>
        /// prop must hold at least one entry, since the base constructor builds the sub item for
        /// prop[0] before Name is read from it.
        /// </summary>
        public DssWebInsItem(UsingProps[] prop) : base(prop, 0) {
            Name = prop[0].Name;
        }

        public int Index {
            get { return _udIndex; }
        }
        public bool Check { get; set; }
        public bool DefaultCheck { get; set; }
        public string SoftCode {
            get { return ""; }
        }
        public string Name { get; private set; }
        public string DisplayName {
            get { return Name + addText; }
        }
        public string AddText {
            get { return addText; }
            set { addText = value; }
        }
        public string Version {
            get { return ""; }
        }
        public string SizeMB {
            get { return sizeMB ?? (sizeMB = Math.Round(Size / Math.Pow(1024, 2), 0).ToString() + " MB"); }
        }
        public string PreconditionID {
            get { return preconditionID ?? (preconditionID = string.Empty); }
        }
        /// <summary>
        /// Pairs alternate tokens as key then value: "a|1|b|2" gives a=1 and b=2, because i moves
        /// past the value inside the loop. An unpaired last token is dropped, so "a|1|b" gives only
        /// a=1. An empty string gives an empty dictionary, and a repeated key makes Dictionary.Add
        /// throw.
        /// </summary>
        public static Dictionary<string, string> GetOptionDictionary(string option) {
            var dict = new Dictionary<string, string>();
            var args = option.Split('|');
            for (var i = 0; i < args.Length - 1; i++) {
                dict.Add(args[i], args[++i]);
            }
            return dict;
        }
    }
}
