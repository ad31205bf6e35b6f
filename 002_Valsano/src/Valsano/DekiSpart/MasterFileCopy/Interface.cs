namespace Valsano.DekiSpart.MasterFileCopy {
    using System;

    /// <summary>
    /// Masterフォルダ内のファイルの複写を行う IMasterFileCopyのインターフェース
    /// </summary>
    public interface IMasterFileCopy {

        /// <summary>
        /// 管理項目が選択できるのならTrue。
        /// </summary>
        bool IsValidClass(string key);

        /// <summary>
        /// 管理項目を複写する。
        /// </summary>
        void CopyItems(string lormedorPath);
        /// <summary>
        /// update or 新規作成できる数量を取得
        /// </summary>
        MASTERFILECOPY_COUNT GetCounterInfo(string lormedorPath);
    }

    /// <summary>
    /// Plain Int32 fields; GetCounterInfo returns this by value, so a caller's changes do not
    /// affect the source.
    /// </summary>
    public struct MASTERFILECOPY_COUNT {
        public Int32 SourceCount;
        public Int32 DestinedCount;
        public Int32 SumCount;
    }

}
