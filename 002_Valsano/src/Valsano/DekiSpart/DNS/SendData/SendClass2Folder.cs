/*
 * Defines the tree nodes for delivery folders, with the tree links coming from KsNodeDataItem.
 * DNSSendFolder carries the name, sort Index, DocType, IconType and full path read from
 * BinderInfo.dat, and DNSSendBinder adds document storage. The setters are internal, so these
 * values are filled in from inside the assembly. A binder's documents come either from the loader
 * through AddDocument or from callers through AddNewDocument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Valsano.Data;
using Valsano.Utils;

namespace Valsano.DekiSpart.DNS.SendData
{
    /// <summary>
    /// ビルダーが保持している土工フォルダ情報を格納するデータ構造クラスのフォルダ情報
    /// </summary>
    public class DNSSendFolder : KsNodeDataItem
    {
        private string m_fullPath;

        private string m_folderName;

        private int m_index;

        private DNSDocumentType m_docType;

        /// <summary>
        /// Default used when BinderInfo.dat has no IconType line.
        /// </summary>
        private DNSSENDFolderIconType m_iconType = DNSSENDFolderIconType.バインダ;

        /// <summary>
        /// DNSSendFolder
        /// </summary>
        /// <param name="folderName">フォルダの名前</param>
        /// <param name="fullPath">フォルダの絶対パス名</param>
        internal DNSSendFolder(string folderName, string fullPath)
        {
            m_fullPath = fullPath;
            m_folderName = folderName;
        }

        #region プロパティ
        /// <summary>
        /// フォルダ名
        /// </summary>
        public string FolderName
        {
            get
            {
                return m_folderName;
            }
            internal set
            {
                m_folderName = value;
            }
        }

        /// <summary>
        /// フォルダの並び順
        /// </summary>
        public int Index
        {
            get
            {
                return m_index;
            }
            internal set
            {
                m_index = value;
            }
        }

        /// <summary>
        /// 書類の種類
        /// </summary>
        public DNSDocumentType DocType
        {
            get
            {
                return m_docType;
            }
            internal set
            {
                m_docType = value;
            }
        }

        /// <summary>
        /// アイコンの種類
        /// </summary>
        public DNSSENDFolderIconType IconType
        {
            get
            {
                return m_iconType;
            }
            internal set
            {
                m_iconType = value;
            }
        }

        /// <summary>
        /// 書類を格納できるかどうか
        /// </summary>
        public virtual bool CanHasDocument
        {
            get
            {
                // The base folder never holds documents: the getter always returns false and the
                // setter discards its value, so only a DNSSendBinder can change this.
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// フォルダの絶対パス名
        /// </summary>
        internal string FullPath
        {
            get
            {
                // FullPath is used directly as a prefix for file names, as in AddNewDocument, so
                // it must end with a directory separator.
                return m_fullPath;
            }
            set
            {
                m_fullPath = value;
            }
        }
        #endregion
    }

    /// <summary>
    /// 書類を格納するバインダ情報
    /// </summary>
    public class DNSSendBinder : DNSSendFolder
    {
        /// <summary>
        /// Internal so that DNSSendDocument.Remove can take itself out; outside the assembly the
        /// list is seen only through the copy returned by Documents.
        /// </summary>
        internal List<DNSSendDocument> documents = new List<DNSSendDocument>();

        /// <summary>
        /// True by default, so a binder whose BinderInfo.dat has no CanRegist line accepts
        /// documents.
        /// </summary>
        private bool m_canHasDocument = true;

        internal DNSSendBinder(string folderName, string fullPath)
            : base(folderName, fullPath)
        {
        }

        #region プロパティ
        /// <summary>
        /// 書類を格納できるかどうか
        /// </summary>
        public override bool CanHasDocument
        {
            get
            {
                return m_canHasDocument;
            }
            set
            {
                m_canHasDocument = value;
            }
        }

        /// <summary>
        /// 格納されている書類
        /// </summary>
        public DNSSendDocument[] Documents
        {
            get
            {
                // Builds a new array on each call; changing it does not change the binder.
                return documents.ToArray();
            }
        }
        #endregion

        #region 関数
        internal void AddDocument(DNSSendDocument doc)
        {
            documents.Add(doc);
        }

        /// <summary>
        /// ファイルをバインダにコピーして書類として追加する
        /// </summary>
        /// <param name="fileName">追加するファイルの絶対パス名</param>
        /// <returns>追加した書類</returns>
        public DNSSendDocument AddNewDocument(string fileName)
        {
            // The document name comes from the source file, not from the name chosen by
            // GetUniqueFileName.
            string docName = Path.GetFileNameWithoutExtension(fileName);
            string newFileName = FullPath + Path.GetFileName(fileName);
            newFileName = FileUtility.GetUniqueFileName(newFileName);
            // With overwrite set to false, File.Copy throws if the target file already exists.
            File.Copy(fileName, newFileName, false);
            // The new document reads its side file at once, so an existing file with the matching
            // ".docinfo" name is picked up.
            DNSSendDocument doc = new DNSSendDocument(this, docName, newFileName);
            documents.Add(doc);
            return doc;
        }

        /// <summary>
        /// 同じ名前の書類が存在するかどうか（大文字小文字は区別しない）
        /// </summary>
        public bool ExistDocumentFromName(string docName)
        {
            // Linear search over the binder's documents, comparing DocumentName with
            // StringUtility.CompareNoCase.
            foreach (DNSSendDocument doc in documents)
            {
                if (StringUtility.CompareNoCase(docName, doc.DocumentName) == 0)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
