/*
 * Edits a drawing through the first registered application that accepts its file type, always
 * working on a copy. A subclass lists the candidate applications in 対応略図. Execute copies the file
 * set, runs the editor on the copy, and compares the copy's last-write time with the original's.
 * An unchanged copy is deleted and the result is false. The Custom略図編集Application base supplies
 * file-set copying and deletion through 略図Utils, and the concrete applications connect sketch,
 * symbol CAD (.mnd) and ANOTE files to their editors.
 */
using System.Collections.Generic;
using System.IO;
using Valsano.Utils;
using Valsano.Utils.Drawing;
using Valsano.DekiSpart.Drawing;

namespace Valsano.DekiSpart.Drawing
{
    public abstract class 略図編集
    {
        abstract protected IEnumerable<I略図編集Application> 対応略図();

        /// <summary>
        /// 作成先ディレクトリを指定して作成する
        /// </summary>
        public bool Execute(string filename, string dstDir, out string newfilename)
        {
            // dstDir is joined to the name directly, so it must end with a separator; "a.rk0" with
            // "D:\tmp\" becomes "D:\tmp\" plus a random base name plus ".rk0".
            newfilename = dstDir + Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + Path.GetExtension(filename);
            return Execute(filename, newfilename);
        }

        /// <summary>
        /// 作成先のファイル名を直接指定して作成する
        /// </summary>
        public bool Execute(string filename, string newfilename)
        {

            // Only the first application whose CanEdit accepts the file is used; the others are
            // not tried.
            foreach (I略図編集Application 略図 in 対応略図())
            {
                if (略図.CanEdit(filename))
                {
                    if (略図.IsInstalled())
                    {
                        // File.Copy keeps the source's last-write time, so before editing the copy
                        // has the same time as the original, and the later comparison sees a
                        // change only if the editor saved.
                        略図.CopyFile(filename, newfilename);
                        略図.Execute(newfilename);

                        // When the times are still equal, the copy is deleted and false is
                        // returned, so a true result means newfilename exists and was edited.
                        if (更新日比較(filename, newfilename))
                        {
                            略図.DeleteFile(newfilename);
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        略図.ShowNotInstalledMessage();
                        return false;
                    }
                }
            }
            // Also reached when 対応略図 yields nothing.
            return false;//どれにも該当しない
        }
        /// <summary>
        /// A missing file is never editable, even when an application accepts its extension.
        /// </summary>
        public bool CanEdit(string filename)
        {
            if (File.Exists(filename))
            {
                foreach (I略図編集Application 略図 in 対応略図())
                {
                    if (略図.CanEdit(filename))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 編集して、ファイルが更新されたかどうか
        /// trueならば更新されていない
        /// </summary>
        static bool 更新日比較(string filename, string newfilename)
        {
            var t1 = File.GetLastWriteTime(filename);
            var t2 = File.GetLastWriteTime(newfilename);
            // The times must match exactly, so any save by the editor counts as an update.
            return t2.CompareTo(t1) == 0;
        }
    }
    public abstract class Custom略図編集Application : I略図編集Application
    {
        public abstract bool CanEdit(string filename);
        public abstract bool Execute(string filename);

        /// <summary>
        /// 略図の編集ソフトのインストールを確認する。
        /// </summary>
        public virtual bool IsInstalled()
        {
            // By default an application counts as installed, so the missing-install message is
            // never shown.
            return true;
        }
        /// <summary>
        /// Copies every file of the set by position; a destination that already exists makes
        /// File.Copy throw.
        /// </summary>
        public virtual void CopyFile(string src, string dst)
        {
            List<string> SrcFilenames = new List<string>(略図Utils.Get関連FileNames(src));
            List<string> dstFilenames = new List<string>(略図Utils.Get関連FileNames(dst));

            for (int i = 0; i <= SrcFilenames.Count - 1; i++)
            {
                System.IO.File.Copy(SrcFilenames[i], dstFilenames[i]);
            }
        }
        /// <summary>
        /// Deletes each file of the set, whether or not it was copied.
        /// </summary>
        public virtual void DeleteFile(string filename)
        {
            foreach (string fileName in 略図Utils.Get関連FileNames(filename))
            {
                FileUtility.DeleteFile(fileName);
            }
        }
        public virtual void ShowNotInstalledMessage()
        {

        }
    }
    public class 略図編集Application : Custom略図編集Application
    {
        public override bool CanEdit(string filename)
        {
            return KsRzCad.KsRzCadUtils.CanEditFile(filename);
        }

        public override bool Execute(string filename)
        {
            return KsRzCad.KsRzCadUtils.ExecuteWait(filename);
        }
    }
    public class 修飾CAD編集Application : Custom略図編集Application
    {
        public override bool CanEdit(string filename)
        {
            // Extension match ignores case, so ".MND" is accepted too.
            return Path.GetExtension(filename).ToLower() == ".mnd";
        }
        public override bool Execute(string filename)
        {
            return KsCad.KsCadUtils.ExecuteWait(filename);
        }
    }

    public class A納図編集Application : Custom略図編集Application
    {
        public override bool CanEdit(string filename)
        {
            return ANOTE.ANOTEUtils.CanEditFile(filename);
        }

        public override bool Execute(string filename)
        {
            return ANOTE.ANOTEUtils.ExecuteWait(filename);
        }
        /// <summary>
        /// The only application here that checks its install and shows a message when missing.
        /// </summary>
        public override bool IsInstalled()
        {
            return ANOTE.ANOTEUtils.IsInstalled();
        }
        public override void ShowNotInstalledMessage()
        {
            ANOTE.ANOTEUtils.MessageBoxNoInstall();
        }
    }
}
