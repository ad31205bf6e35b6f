/*
 * Keeps the list of linked picture IDs for one DNSSendDocument in an XML side file, named after
 * the document's file name plus ".docinfo". The constructor reads any existing file into pctIds.
 * Callers change the list through TryAddPctId and ClearPctIds. Save writes the list back as Link
 * children of the DocumentInfo/Photo element and keeps the rest of an existing file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;

namespace DnsSendInternal
{
    /// <summary>
    /// 帳票出力用情報を記録する為のアドインクラス
    /// </summary>
    internal class DocInfoFile
    {
        private const string XTAG_DOCINFO = "DocumentInfo";
        private const string XTAG_PHOTO = "Photo";
        private const string XTAG_LINK = "Link";

        /// <summary>
        /// Picture IDs in file order. TryAddPctId keeps out duplicates, but Read takes the loaded
        /// entries as they are.
        /// </summary>
        internal List<string> pctIds = new List<string>();
        /// <summary>
        /// 書類が変更された場合アドインクラス生成時に書類へのリンクを変更すること
        /// </summary>
        internal DocInfoFile(Valsano.DekiSpart.DNS.SendData.DNSSendDocument doc)
        {
            m_doc = doc;
            Read();
        }
        #region PublicProperties
        internal string FileName
        {
            get
            {
                // The suffix is appended to the full file name, so "plan.xls" gets
                // "plan.xls.docinfo" beside it.
                return m_doc.FileName + ".docinfo";
            }
        }

        internal string[] PctIDItems
        {
            get
            {
                // Returns a copy, so changes to the array do not reach the list.
                return pctIds.ToArray();
            }
        }
        #endregion
        #region PublicFunctions
        internal void ClearPctIds()
        {
            pctIds.Clear();
        }

        internal bool TryAddPctId(string idItem)
        {
            // A duplicate is rejected with false, and DNSSendDocument.AddPctID uses that result to
            // decide whether to save.
            if (pctIds.Contains(idItem))
            {
                return false;
            }
            pctIds.Add(idItem);
            return true;
        }
        #endregion
        #region PrivateProperties
        private Valsano.DekiSpart.DNS.SendData.DNSSendDocument m_doc;
        #endregion
        #region PrivateFunctions
        private void Read()
        {
            string fileName = FileName;
            if (!File.Exists(fileName))
            {
                // When there is no side file, the list stays empty.
                return;
            }
            System.Xml.XmlDocument xmlD = new System.Xml.XmlDocument();
            // With no resolver set, external DTDs and entities referenced by the file are not
            // fetched.
            xmlD.XmlResolver = null;
            xmlD.Load(fileName);

            pctIds.Clear();
            XmlElement eDoc = xmlD[XTAG_DOCINFO];
            XmlElement ePhoto = eDoc[XTAG_PHOTO];
            if (ePhoto == null)
            {
                return;
            }
            // Only direct children named Link are taken, and their inner text is added in document
            // order.
            foreach (XmlElement e in ePhoto)
            {
                if (e.Name == XTAG_LINK)
                {
                    String value = e.InnerText;
                    pctIds.Add(value);
                }
            }
        }

        internal void Save()
        {
            XmlDocument xmlD = new XmlDocument();
            xmlD.XmlResolver = null;
            string fileName = FileName;
            XmlElement xELink;
            XmlElement xEltDocInfo;
            XmlElement xEltPhoto;
            // An existing file is loaded and reused, so elements other than Photo survive the
            // save; a missing Photo element is added.
            if (File.Exists(fileName))
            {
                xmlD.Load(fileName);
                xEltDocInfo = xmlD[XTAG_DOCINFO];
                xEltPhoto = xEltDocInfo[XTAG_PHOTO];
                if (xEltPhoto == null)
                {
                    xEltPhoto = xmlD.CreateElement(XTAG_PHOTO);
                    xEltDocInfo.AppendChild(xEltPhoto);
                }
            }
            else
            {
                XmlDeclaration xmlD1;
                // A new file is declared as Shift_JIS, and XmlDocument.Save writes it in that
                // encoding.
                xmlD1 = xmlD.CreateXmlDeclaration("1.0", "Shift_JIS", null);
                xmlD.AppendChild(xmlD1);

                //ルートノード
                xEltDocInfo = xmlD.CreateElement(XTAG_DOCINFO);
                xmlD.AppendChild(xEltDocInfo);

                xEltPhoto = xmlD.CreateElement(XTAG_PHOTO);
                xEltDocInfo.AppendChild(xEltPhoto);
            }

            // Old Link elements are cleared first, so after saving the file holds exactly the
            // current pctIds, in list order.
            DeletePhotoTag(xEltPhoto);

            foreach (String oneRef in pctIds)
            {
                xELink = xmlD.CreateElement(XTAG_LINK);
                xELink.AppendChild(xmlD.CreateTextNode(oneRef));


                xEltPhoto.AppendChild(xELink);
            }
            xmlD.Save(fileName);
        }

        private void DeletePhotoTag(XmlElement xEltPhoto)
        {
            // Removes the first Link child until none is left; other children of Photo are kept.
            while (xEltPhoto[XTAG_LINK] != null)
            {
                xEltPhoto.RemoveChild(xEltPhoto[XTAG_LINK]);
            }
        }
        #endregion
    }
}
