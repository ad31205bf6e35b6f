/*
 * One cache entry whose MD5 or ThumbnailName setters move it from None to Modify, so that the
 * controller's Save knows to write it.
 */
using Valsano.SQL.Base;

namespace Valsano.SQL.Thumbnail
{
    /// <summary>
    /// サムネイルキャッシュの 1 エントリ (元ファイル名, チェックサム, サムネイルの相対パス)
    /// </summary>
    public class KsThumbSQLEntityEx
    {
        private string m_MD5;
        private string m_ThumbnailName;

        /// <summary>
        /// The checksum comes before the file name, the reverse of the column order read in Load.
        /// </summary>
        public KsThumbSQLEntityEx(string md5, string fileName, KsSQLItemState state)
        {
            m_MD5 = md5;
            FileName = fileName;
            State = state;
        }

        /// <summary>
        /// 元ファイル名 (キー)
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// DB との差分の状態
        /// </summary>
        public KsSQLItemState State { get; internal set; }

        /// <summary>
        /// チェックサム
        /// </summary>
        public string MD5
        {
            get { return m_MD5; }
            set { m_MD5 = value; Touch(); }
        }

        /// <summary>
        /// キャッシュフォルダからのサムネイルの相対パス
        /// </summary>
        public string ThumbnailName
        {
            get { return m_ThumbnailName; }
            set { m_ThumbnailName = value; Touch(); }
        }

        /// <summary>
        /// Sets the thumbnail name without calling Touch, so an entry just read from the file stays
        /// in the None state.
        /// </summary>
        internal void Load(string thumbnailName)
        {
            m_ThumbnailName = thumbnailName;
        }

        /// <summary>
        /// Only None becomes Modify. An entry in the Add state that is then edited stays Add, and
        /// Save still writes it.
        /// </summary>
        private void Touch()
        {
            if (State == KsSQLItemState.None)
            {
                State = KsSQLItemState.Modify;
            }
        }
    }
}
