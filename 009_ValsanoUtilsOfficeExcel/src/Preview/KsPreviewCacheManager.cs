/*
 * Keeps a disk cache of preview images for files. The cache is indexed by a PreviewCache.sqlite3
 * database in the cache directory, which maps each file name to a checksum and a thumbnail path
 * relative to that directory. GetPreviewFileName finds or adds the file's entry, regenerates the
 * image when the stored checksum differs, and returns the full image path. Images are spread over
 * thumb1, thumb2 and further subfolders, and each folder is filled to 256 files before the next is
 * used. The database controller is opened on first use, Save writes it under a lock file, and
 * Dispose releases it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Valsano.SQL.Base;
using Valsano.SQL.Thumbnail;
using Valsano.Utils;
namespace Valsano.Utils.Office.Excel.Preview
{
    public class KsPreviewCacheManager : IDisposable
    {
        private const string DataBaseName = "PreviewCache.sqlite3";
        /// <summary>
        /// Static, so lookups are serialised across every instance of this class, not just within
        /// one.
        /// </summary>
        private static object _syncObj = new object();

        private string m_strDirectoryName;

        private KsThumbSQLControllerEx m_Controller;
        private string m_Database = string.Empty;

        /// <summary>
        /// Opens the database once and caches the controller. If Load returns false or throws the
        /// future-version exception, the database file and every thumb* folder below the path from
        /// GetPath are deleted. That controller is then kept and returned without another Load
        /// call.
        /// </summary>
        private KsThumbSQLControllerEx Controller
        {
            get
            {
                if (m_Controller == null)
                {
                    m_Controller = new KsThumbSQLControllerEx();
                    // DBを再生成
                    bool bretry;
                    try
                    {
                        bretry = !m_Controller.Load(m_Database);
                    }
                    catch (KsThumbSQLController_FutureVersionException)
                    {
                        bretry = true;
                    }
                    if (bretry)
                    {
                        // DB破損を再生成
                        File.Delete(m_Database);

                        PathString psdirectory = (PathString)m_Database;
                        string[] directories = Directory.GetDirectories(psdirectory.GetPath(), "thumb*", SearchOption.AllDirectories);
                        foreach (string directory in directories)
                        {
                            FileUtility.DeleteDirectory(directory);
                        }

                    }
                }
                return m_Controller;
            }
        }


        public KsPreviewCacheManager(string directoryName)
        {
            // Only the directory is prepared here; the database is not opened until Controller is
            // first read.
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }

            this.m_strDirectoryName = directoryName;
            m_Database = Path.Combine(directoryName, DataBaseName);
        }
        ~KsPreviewCacheManager()
        {
            this.Dispose(false);
        }

        #region IDisposable メソッド

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Both Dispose() and the finalizer come here. Nulling the field makes a second call do
        /// nothing, and a later read of Controller would open a new controller.
        /// </summary>
        public virtual void Dispose(bool isDisposing)
        {
            if (m_Controller != null)
            {
                m_Controller.Dispose();
                m_Controller = null;
            }
        }

        #endregion


        /// <summary>
        /// プレビュー画面
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public string GetPreviewFileName(string fileName)
        {
            // プレビュー画面の取得
            return GetPreviewFileName(GetSQLThumbNailInfo(fileName));
        }

        /// <summary>
        /// SQLのサムネール画像取得
        /// </summary>
        /// <param name="strFileName"></param>
        /// <returns></returns>
        private KsThumbSQLEntityEx GetSQLThumbNailInfo(string strFileName)
        {
            KsThumbSQLEntityEx entry = null;
            // The lock covers lookup, image creation and index update, so two concurrent calls for
            // the same file cannot both add an entry for it.
            lock (_syncObj)
            {
                // md5 checksum
                byte[] bt = System.Text.Encoding.UTF8.GetBytes(strFileName);
                string hashValue = MD5Utils.ComputeHash(bt);

                // The checksum is derived from the file name string and the file's
                // contents.
                string fileChecksume = hashValue + MD5Utils.ComputeHash(strFileName);

                entry = Controller.Find(strFileName);
                // A new file gets an entry, which is added to the index only if an image exists or
                // could be created; the entry is returned either way.
                if (entry == null)
                {
                    // エントリ登録
                    entry = new KsThumbSQLEntityEx(fileChecksume, strFileName, KsSQLItemState.Add);

                    if (CreateThumbnailImage(strFileName, entry))
                    {
                        Controller.Add(entry);
                    }
                }
                else if (entry.MD5 != fileChecksume)
                {
                    // エントリ更新
                    string strThumbnail = GetPreviewFileName(entry);
                    // The entry already has a ThumbnailName, so the new image is written at the
                    // same path after the old file is removed.
                    if (File.Exists(strThumbnail))
                    {
                        File.Delete(strThumbnail);
                    }

                    entry.MD5 = fileChecksume;
                    // If regeneration fails, the entry is dropped from the index and null is
                    // returned, so the public GetPreviewFileName returns null too.
                    if (!CreateThumbnailImage(strFileName, entry))
                    {
                        // キャッシュファイルの作成に失敗したので、登録解除
                        Controller.Remove(strFileName);
                        entry = null;
                    }
                }
            }
            return entry;
        }

        /// <summary>
        /// サムネールの取得もしくは生成
        /// サムネール生成ライブラリが追加されたら、ここを修正すればOK
        /// </summary>
        /// <param name="strFileName"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        private bool CreateThumbnailImage(string strFileName, KsThumbSQLEntityEx entry)
        {
            String strThumbnail = GetPreviewFileName(entry);
            // An image already on disk counts as success without regenerating; otherwise the
            // result of ExcelUtils.CreatePreviewImage decides.
            return File.Exists(strThumbnail) || ExcelUtils.CreatePreviewImage(strFileName, strThumbnail);
        }

        /// <summary>
        /// プレビュー名の生成
        /// </summary>
        /// <param name="entry"></param>
        /// <returns></returns>
        private string GetPreviewFileName(KsThumbSQLEntityEx entry)
        {
            if (entry == null)
            {
                return null;
            }
            // The relative name is fixed the first time it is needed and stored on the entry, so
            // later calls reuse it.
            if (string.IsNullOrWhiteSpace(entry.ThumbnailName))
            {
                entry.ThumbnailName = CreatePreviewRelativeName(entry.MD5);
            }
            // プレビューファイルの相対パスと既存のキャッシュ取得用フォルダを統合
            return Path.Combine(m_strDirectoryName, entry.ThumbnailName);
        }

        /// <summary>
        /// プレビュー名の生成
        /// </summary>
        /// <param name="strChecksume"></param>
        /// <returns></returns>
        private string CreatePreviewRelativeName(string strChecksume)
        {
            // 拡張子付きファイル名を取得
            string fName = Path.GetFileName(strChecksume);

            // キャッシュするフォルダを決定。
            string strRootWork = m_strDirectoryName;
            string strDirName;
            int numWorkCount = 1;
            while (true)
            {
                // thumb"1~"の文字列を作成
                strDirName = "thumb" + numWorkCount;

                // Picks the first thumbN folder that is either missing, in which case it is
                // created, or holds fewer than 256 files. For example, with thumb1 full and no
                // thumb2, thumb2 is created and used.
                if (!Directory.Exists(Path.Combine(strRootWork, strDirName)))
                {
                    Directory.CreateDirectory(Path.Combine(strRootWork, strDirName));
                    break;
                }
                else
                {
                    if (Directory.GetFiles(Path.Combine(strRootWork, strDirName)).Length < 256)
                    {
                        break;
                    }
                }
                numWorkCount++;
            }
            // No extension is added; the file name is derived from the checksum alone.
            return Path.Combine(strDirName, fName);
        }

        public void RemoveCache(string fileName)
        {
            // Any exception is swallowed, so a failed removal gives no signal to the caller.
            try
            {
                KsThumbSQLEntityEx entry = Controller.Find(fileName);
                if (entry != null)
                {
                    string strPath = GetPreviewFileName(entry);
                    if (System.IO.File.Exists(strPath))
                    {
                        File.Delete(strPath);
                    }
                    Controller.Remove(fileName);
                }
            }
            catch
            {
            }
        }

        public void Save()
        {
            // The lock file is released in finally, so it is freed even when Save throws.
            System.IO.FileStream lockFile = FileUtility.CreateLockFile(m_Database);
            try
            {
                Controller.Save(m_Database);
            }
            finally
            {
                FileUtility.UnLockFile(m_Database, lockFile);
            }
        }
    }
}
