/*
 * Wraps a file-system path string with case-insensitive equality, ordering and hashing. It also
 * provides helpers that split the path into folder, file name and extension and rebuild it. Folder
 * forms carry a trailing backslash: GetPath returns the parent with one, FolderString adds it and
 * FileString removes it. SetPath, SetFileName, SetExt and CutDir combine these to rewrite the
 * single stored string in place, and the remaining members test or change the file system at that
 * path.
 */
using System;
using System.Collections.Generic;
using FileSystemInterop;
using System.IO;

namespace Valsano.Utils
{
	public class PathString : IComparable, IComparable<PathString>, ICloneable ,IEquatable<PathString>
	{
        /// <summary>
        /// Holds the path as given. Nothing normalises it, and the string constructor or the setter
        /// may store null.
        /// </summary>
        private string			wz;						// パス文字列

		public PathString()
		{
            wz = "";
		}
        public PathString( string path)
		{
            wz = path;                   // コンストラクタ
		}
        public PathString( PathString kspath)
		{
            wz = kspath.Path;				// コンストラクタ
		}
        // プロパティ

        // Path メンバ
        public string Path
        {
            get { return this.wz; }
            set { this.wz = value; }
        }

        // 等号オーバーロード
        // IComparableと同じComapreToと値を返すが文字列の大文字小文字を区別しない
        public override bool Equals(Object obj)
        {
            // obj must be a PathString; any other type throws on this cast.
            PathString val = (PathString)obj;
            return Equals( val);
        }
        public bool Equals(PathString value)
        {
            return CompareTo(value) == 0;
        }
        /// <summary>
        /// Hashes the upper-cased text, so paths that are equal under CompareTo, such as "C:\Temp"
        /// and "c:\TEMP", hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            if( this.wz == null)
                return 0;

            return this.wz.ToUpper().GetHashCode();
        }

        public static bool operator != (PathString a, PathString b)
        {
            // A null operand on either side is compared by reference.
            return !(a == b);
        }

        public static bool operator == (PathString a, PathString b)
        {
            if ((object)a == null || (object)b == null)
                return (object)a == (object)b;
            return a.Equals(b);
        }

        // String キャスト
        public static implicit operator string (PathString path)
        {
            return path.Path;
        }
        public static implicit operator PathString (string path)
        {
            return new PathString(path);
        }
		// IComparable.CompareToの実装 
		public int CompareTo(Object value)
		{
			PathString val = (PathString)value;
			return CompareTo(val);
		} 
		// IComparable<PathString>.CompareToの実装
		public int CompareTo(PathString strB)
		{
            // Both sides are upper-cased and compared with String.CompareTo, which is
            // culture-sensitive. The sign gives this instance's position relative to strB.
            string a = strB.Path.ToUpper();
            string b = this.Path.ToUpper();

            return b.CompareTo(a);
		}

        // ICloneable メソッド

        // 複製する
        public object Clone()
        {
            // The copy shares the same immutable string, so a later Path assignment on either
            // instance does not affect the other.
            PathString Dest = new PathString(this);
            return Dest;
        }

        // 親パスを得る
        public string GetPath()
        {
            if( this.Path == "")
                return "";

            // For "C:\a\b.txt", GetDirectoryName gives "C:\a", and a trailing backslash is
            // appended so the result is "C:\a\".
            string sPath = System.IO.Path.GetDirectoryName( Path);

            // GetDirectoryName yields nothing for a root or a bare name. The text up to the last
            // backslash or colon is kept instead, so "C:\" stays "C:\", and a bare "b.txt" comes
            // back whole.
            if( string.IsNullOrEmpty( sPath))
            {
                sPath = this.Path;
                int pos = sPath.LastIndexOfAny( new char[]{'\\', ':'});
                if( pos < 0)
                    return Path;

                return sPath.Substring( 0, pos + 1);
            }
            else
            {
                var p = new PathString( sPath);
                p.FolderString();                           // 最後に \\を付けて返す
                return p;
            }
        }

        /// <summary>
        /// GetPath, or "" when the path has no folder part (GetPath then returns the whole path).
        /// </summary>
        string GetFolder()
        {
            return (this.Path.IndexOfAny(new char[]{'\\', '/', ':'}) < 0) ? "" : this.GetPath();
        }

        /// <summary>
        /// Replaces the folder and keeps the file name: "C:\a\b.txt" with "D:\x" becomes
        /// "D:\x\b.txt".
        /// </summary>
        public void SetPath( string path)
        {
            var name = this.GetFileName( true);
            
            var p = new PathString( path);
            p.FolderString();

            this.Path = p + name;
        }

        public string GetDirName()
        {
            // Takes the parent folder, strips its backslash, then returns its last segment, so
            // "C:\a\b.txt" gives "a".
            PathString wk = (PathString)GetPath();
            wk.FileString();
            return wk.GetFileName( true);
        }

        public bool CutDir()
        {
            // The trailing backslash is removed first and stays removed even when false is
            // returned. For example, "C:\" becomes "C:", whose file-name part is empty.
            FileString();
            var s = this.GetFileName(true);
            if( s == "")
                return false;

            // Replaces the path with its parent, so "C:\a\b\" becomes "C:\a\". Returns false when
            // GetPath would leave the path unchanged.
            string path = GetPath();
            if( path == Path)
                return false;

            Path = path;
            return true;
        }

        // ファイル名のみ得る
        public string GetFileName( bool bExt)
        {
            if( bExt)
                return System.IO.Path.GetFileName( (string)this);

            return System.IO.Path.GetFileNameWithoutExtension( (string)this);
        }

        // ファイル名関連機能
        // ファイル名を置き換え拡張子があれば維持する
        public void SetFileName( string Fname, bool bExt)
        {
            string path = this.GetFolder();

            string F = Fname;
            // Without bExt the current extension is carried over, so "C:\a\b.txt" with "c" becomes
            // "C:\a\c.txt".
            if (!bExt)
                F = F + this.GetExt();

            this.Path = path + F;
        }

        // 拡張子のみ得る
        public string GetExt()
        {
            return System.IO.Path.GetExtension((string)this);
        }
        
        // 拡張子指定
        public void SetExt( string Ext)					// 拡張子を差し替える
        {
            // Ext replaces the extension including its dot, in the form GetExtension returns it.
            // Pass ".csv" to turn b.txt into b.csv.
            this.Path = this.GetFolder() + this.GetFileName( false ) + Ext;
        }

        public bool IsSameExt(string sExt)
        {
            // sExt must also include its leading dot, because GetExt returns one. The comparison
            // ignores case.
            if (StringUtility.CompareNoCase(this.GetExt(), sExt) != 0)
                return false;

            return true;
        }

        // フォルダーマネージャ
		public void FolderString()	{
			int size = this.Path.Length;
			if( 0 == size ) return;
			if( 0 < size ) {
				// Only a backslash counts as a separator, so a path ending in "/" still gets "\"
				// appended. An empty path stays empty.
				if( '\\' == Path[size-1] ) return;
			}
			Path = Path + "\\";
		}
		public void FileString()	{
			int size = this.Path.Length;
			if( 0 == size ) return;
			if( 0 < size ) {
				// At most one trailing backslash is removed.
				if( '\\' == Path[size-1] ) {
                    Path = this.Path.Remove(size - 1);
				}
			}
		}

        //------------------------------------------
        // path	ファイルパス
        public static bool FileExistsStatic( string path)
        {
            NativeFileMethods.FindData data = new NativeFileMethods.FindData();
            char[] CHAR_TRIM = {System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar};

            // Trailing separators of either kind are trimmed before the search. A handle of -1
            // means nothing was found, and a found handle is closed right away.
            path = path.TrimEnd(CHAR_TRIM);
            IntPtr handle = NativeFileMethods.FindFirstFile(path, data);
            if (handle != new IntPtr(-1))
            {
                NativeFileMethods.FindClose(handle);
                return true;
            }

            return false;
        }

        public bool IsFileExists()
        {
            var b = PathString.FileExistsStatic( this.wz);
            return b;
        }

        public bool IsDirectryExists()
        {
            return Directory.Exists(this.wz);
        }

        public void DeleteFile()
        {
            File.Delete( this.wz);            
        }
        
        public void DeleteDirectry( bool recursive)
        {
            Directory.Delete( this.wz, recursive);
        }

        public bool CreateDirectry()
        {
            // An existing folder returns true without being touched. Otherwise the result is the
            // Exists flag of the DirectoryInfo that CreateDirectory returns.
            if( this.IsDirectryExists())
                return true;

            DirectoryInfo d = System.IO.Directory.CreateDirectory((string)this);
            return d.Exists;
        }

        public bool IsFullAccessDirectry()
        {
            return FileUtility.CheckFullAccessFolder(this.wz);
        }
    }
}
