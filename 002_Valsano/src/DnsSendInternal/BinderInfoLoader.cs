/*
 * Builds the binder tree of a DNSSendData from a folder on disk. ScanRoot reads the root folder's
 * BinderInfo.dat. Only if that file exists does ScanSubFolders walk the subdirectories
 * depth-first. A subdirectory becomes a DNSSendBinder only when it has its own BinderInfo.dat, and
 * each folder's children are sorted by Index before they are attached. In a binder that can hold
 * documents, the remaining files become DNSSendDocument entries. LoadBinderInfo turns the
 * "Key=Value" lines of BinderInfo.dat into folder properties, using GetString and GetItem to split
 * each line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Valsano.DekiSpart.DNS;
using Valsano.DekiSpart.DNS.SendData;
using Valsano.Utils.Enumerable.Extentions;
using System.IO;
using Valsano.Utils;

namespace DnsSendInternal
{
    internal class BinderInfoLoader
    {
        /// <summary>
        /// Owner whose RootFolder is filled in, and whose DNSOptionType decides how DocType lines
        /// are handled.
        /// </summary>
        private DNSSendData m_sendData;

        /// <summary>
        /// Folder that holds the temporary copies of BinderInfo.dat; the constructor creates it so
        /// that later copies into it have a target.
        /// </summary>
        private string TempPath;

        public BinderInfoLoader(DNSSendData sendData)
        {
            TempPath = Valsano.DekiSpart.KsEnvironment.GetLormedorAssemblyPath() + @"Work\";
            if (!Directory.Exists(TempPath))
            {
                Directory.CreateDirectory(TempPath);
            }
            m_sendData = sendData;
        }

        //データの読み込み処理
        internal void ScanRoot(string targetPath)
        {
            // FolderString is applied before the path is used, because LoadBinderInfo appends
            // "BinderInfo.dat" directly to it. The root keeps this FullPath even when it has no
            // BinderInfo.dat, but it then gets no children.
            PathString pathS = new PathString(targetPath);
            pathS.FolderString();
            m_sendData.RootFolder.FullPath = pathS;
            if (LoadBinderInfo(pathS.Path, m_sendData.RootFolder))
            {
                ScanSubFolders(pathS.Path, m_sendData.RootFolder, 1);
            }
        }
        //格納フォルダを読み込む処理
        internal bool LoadBinderInfo(string targetdir, DNSSendFolder pSendF)
        {
            int iBuf = 0;
            // The method returns true when BinderInfo.dat exists and was read, and false when it
            // is absent; callers use false to leave the folder out of the tree.
            string fName = targetdir + "BinderInfo.dat";
            if (File.Exists(fName))
            {
                // The file is parsed from a randomly named copy under TempPath rather than from
                // the original. The finally block closes the reader and deletes the copy even when
                // parsing throws.
                string tmpFname = TempPath + Path.GetRandomFileName();
                FileUtility.CopyFileWait(fName, tmpFname, true);
                // On .NET Framework, Encoding.Default is the system ANSI code page, so
                // BinderInfo.dat is read in that encoding.
                StreamReader reader = new StreamReader(tmpFname, System.Text.Encoding.Default);
                try
                {
                    while (!reader.EndOfStream)
                    {
                        string buufer = reader.ReadLine();
                        // A line without "=" gives an empty key and is skipped. Keys are not
                        // trimmed around the "=", so "FolderNumber = 3" yields the key
                        // "FolderNumber " and matches no case; unknown keys are ignored as well.
                        string nameType = GetString(buufer);
                        if (nameType != "")
                        {
                            switch (nameType)
                            {
                                case "BinderName":
                                    pSendF.FolderName = GetItem(buufer);
                                    break;
                                case "DocType":
                                    string ptype = GetItem(buufer);
                                    // A DocType value that is not an integer is skipped; continue
                                    // moves on to the next line, just as break would.
                                    if (StringUtility.StringToInt(ptype, out iBuf) == false)
                                    {
                                        continue;
                                    }
                                    // An integer DocType is accepted only for the KeyChecker
                                    // option type; with any other DNSOptionType the whole load
                                    // ends in an exception.
                                    if (m_sendData.DNSOptionType == DNSOptionType.KeyChecker)
                                    {
                                        pSendF.DocType = (DNSDocumentType)iBuf;
                                        break;
                                    }
                                    throw new Exception("未知の型");
                                case "FolderNumber":
                                    // FolderNumber sets Index, which later drives the sibling
                                    // sort. A non-numeric value leaves Index as it was, which is 0
                                    // for a new folder.
                                    if (StringUtility.StringToInt(GetItem(buufer), out iBuf) == false)
                                    {
                                        continue;
                                    }
                                    pSendF.Index = iBuf;
                                    break;
                                case "CanRegist":
                                    // The root is a plain DNSSendFolder, so CanRegist is ignored
                                    // there. For a binder, "false" in any letter case turns
                                    // document storage off, and every other value, even an empty
                                    // one, turns it on.
                                    if (pSendF as DNSSendBinder == null)
                                    {
                                        continue;
                                    }
                                    if (GetItem(buufer).ToUpper() == "FALSE")
                                    {
                                        (pSendF as DNSSendBinder).CanHasDocument = false;
                                    }
                                    else
                                    {
                                        (pSendF as DNSSendBinder).CanHasDocument = true;
                                    }
                                    break;
                                case "IconType":
                                    // For example, "IconType=0" gives 工事フォルダ, "IconType=1" gives
                                    // フォルダ, and anything else, including an empty value, gives
                                    // バインダ.
                                    switch (GetItem(buufer))
                                    {
                                        case "0":
                                            pSendF.IconType = DNSSENDFolderIconType.工事フォルダ;
                                            break;
                                        case "1":
                                            pSendF.IconType = DNSSENDFolderIconType.フォルダ;
                                            break;
                                        default:
                                            pSendF.IconType = DNSSENDFolderIconType.バインダ;
                                            break;
                                    }
                                    break;
                            }
                        }
                    }
                }
                finally
                {
                    reader.Close();
                    File.Delete(tmpFname);
                }
                return true;
            }
            return false;
        }

        //  格納フォルダ内の格納フォルダを持ってきてやるSubルーチン
        internal void ScanSubFolders(string targetdir, DNSSendFolder pSendF, int iClass)
        {
            //子フォルダのみをリストに格納している
            List<DNSSendFolder> folders = new List<DNSSendFolder>();
            // Each subdirectory starts as a binder with an empty name and its own path. It is kept
            // and scanned further only when LoadBinderInfo finds its BinderInfo.dat, so a folder
            // without that file hides its whole subtree.
            string[] dirs = Directory.GetDirectories(targetdir);
            foreach (string oneDir in dirs)
            {
                PathString tmpPath = new PathString(oneDir);
                tmpPath.FolderString();
                string fileName = tmpPath;
                DNSSendFolder buufer = new DNSSendBinder("", fileName);

                if (LoadBinderInfo(fileName, buufer))
                {
                    folders.Add(buufer);
                    // Recursion runs before sorting, so each child's own subtree is complete
                    // before the child is attached to its parent.
                    ScanSubFolders(fileName, buufer, iClass + 1);
                }
            }

            //子フォルダのデータをツリーに登録する
            if (folders.Count > 0)
            {
                // List.Sort is not stable, so siblings with the same Index may come out in any
                // order.
                folders.Sort(new FolderSortComparer());
                foreach (var item in folders)
                {
                    pSendF.AddLast(item);
                }
            }

            //子書類のみをリストに格納する
            //再利用を考えてあえてTreeに突っ込んでいない。
            if (pSendF.CanHasDocument)
            {
                // The base DNSSendFolder always reports CanHasDocument as false, so only a
                // DNSSendBinder reaches this point and the cast yields a binder.
                DNSSendBinder pB = pSendF as DNSSendBinder;
                string[] files = Directory.GetFiles(targetdir);
                foreach (string oneFile in files)
                {
                    String fileName = Path.GetFileName(oneFile);
                    String ext = Path.GetExtension(oneFile);
                    //納品ヘルパーのファイル以外
                    if (fileName.ToUpper() != "BINDERINFO.DAT" && StringUtility.CompareNoCase(ext, DNSSendData.DOCINFO_EXT) != 0)
                    {
                        string docName = Path.GetFileNameWithoutExtension(oneFile);
                        DNSSendDocument buufer = new DNSSendDocument(pB, docName, oneFile);
                        pB.AddDocument(buufer);
                    }
                }
            }
        }
        #region Private クラス
        /// <summary>
        /// Returns the text before the first "=" of the trimmed line, or "" when there is none; for
        /// "  BinderName=Roads " it returns "BinderName".
        /// </summary>
        private string GetString(string str)
        {
            string buufer = str;
            buufer = buufer.TrimStart();
            buufer = buufer.TrimEnd();
            int iWB = buufer.IndexOf("=");
            if (iWB >= 0)
            {
                return buufer.Substring(0, iWB);
            }
            return "";
        }
        /// <summary>
        /// Returns everything after the first "=", so a value may itself contain "="; for "
        /// BinderName=Roads " it returns "Roads", and for "Key=" it returns "".
        /// </summary>
        private string GetItem(string str)
        {
            string buufer = str;
            buufer = buufer.TrimStart();//left
            buufer = buufer.TrimEnd();//right;
            int iWB = buufer.IndexOf("=");
            if (iWB >= 0)
            {
                return buufer.Substring(iWB + 1, buufer.Length - iWB - 1);
            }
            return "";//そこはBlank
        }

        //sortの為の比較クラスを作製しました
        private class FolderSortComparer : IComparer<DNSSendFolder>
        {
            /// <summary>
            /// Orders folders by ascending Index, so Index 2 comes before Index 5; a null on either
            /// side counts as equal.
            /// </summary>
            public int Compare(DNSSendFolder x, DNSSendFolder y)
            {
                DNSSendFolder win = x as DNSSendFolder;
                if (win == null)
                {
                    return 0;
                }
                DNSSendFolder lose = y as DNSSendFolder;
                if (lose == null)
                {
                    return 0;
                }
                if (win.Index < lose.Index)
                {
                    return -1;
                }
                else if (win.Index > lose.Index)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }
        #endregion
    }
}
