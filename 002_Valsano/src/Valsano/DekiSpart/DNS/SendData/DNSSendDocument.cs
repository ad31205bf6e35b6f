/*
 * Represents one document file inside a binder, together with its DocInfoFile side file of picture
 * IDs. Creating a document reads the side file at once. AddPctID adds IDs and saves only when
 * something changed. Remove deletes both files from disk and takes the document out of its
 * parent's list.
 */
using System.Collections.Generic;
using DnsSendInternal;
using System.IO;

namespace Valsano.DekiSpart.DNS.SendData
{
    /// <summary>
    /// ビルダーが保持している土工フォルダ情報を格納するデータ構造クラスの書類情報
    /// </summary>
    public class DNSSendDocument
    {
        private DNSSendBinder m_parentFolder;

        private string m_docName;

        private string m_fileName;

        /// <summary>
        /// Created in the constructor, which also reads any existing side file.
        /// </summary>
        internal DocInfoFile docInfoFile;

        /// <summary>
        /// DNSSendDocument
        /// </summary>
        /// <param name="parentFolder">親フォルダ情報（書類はだれかに格納されている）</param>
        /// <param name="docName">書類の名前</param>
        /// <param name="fileName">書類が格納されているフォルダの絶対パス名</param>
        internal DNSSendDocument(DNSSendBinder parentFolder, string docName, string fileName)
        {
            m_parentFolder = parentFolder;
            m_docName = docName;
            m_fileName = fileName;
            docInfoFile = new DocInfoFile(this);
        }

        #region プロパティ
        /// <summary>
        /// 書類名
        /// </summary>
        public string DocumentName
        {
            get
            {
                return m_docName;
            }
        }

        /// <summary>
        /// 書類ファイルの絶対パス名
        /// </summary>
        public string FileName
        {
            get
            {
                return m_fileName;
            }
        }

        #endregion
        #region 関数
        public void AddPctID(string[] uniqueIDs)
        {
            bool isChanged = false;
            foreach(var item in uniqueIDs)
            {
                // The ternary keeps isChanged true once any ID has been new. For IDs {"a","b"}
                // where only "b" is new, the result is true and the side file is saved once.
                isChanged = docInfoFile.TryAddPctId(item) ? true : isChanged;
            }
            if (isChanged)
            {
                docInfoFile.Save();
            }
        }

        public void Remove()
        {
            // The side file is deleted before the document file. Missing files are skipped, and
            // the document is removed from the binder's list in either case.
            string infoFileName = docInfoFile.FileName;
            
            if (File.Exists(infoFileName))
            {
                File.Delete(infoFileName);
            }
            //本体のファイルを消去
            string fileName = this.FileName;
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
            m_parentFolder.documents.Remove(this);
        }
        #endregion
    }

}
