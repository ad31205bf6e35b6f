namespace Valsano.DekiSpart.ConstructionPlan {
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    #region enum

    /// <summary>
    /// 検索方法.
    /// </summary>
    public enum FindMode {
        /// <summary>AND検索.</summary>
        And,
        /// <summary>OR検索.</summary>
        Or, 
    }

    #endregion
    #region interface
    /// <summary>
    /// One construction method entry as listed in the method-file selection control: a display
    /// name, its file, a description and a system flag.
    /// </summary>
    public interface IConstructionMethod {
        /// <summary>
        /// プロパティ：工法名.
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// プロパティ：ファイル名.
        /// </summary>
        string FileName { get; set; }
        /// <summary>
        /// プロパティ：説明.
        /// </summary>
        string Description { get; set; }
        /// <summary>
        /// プロパティ：工番工法用フラグ.
        /// </summary>
        bool IsSystem { get; set; }

        /// <summary>
        /// キーワード検索.
        /// </summary>
        /// <param name="keys">キーワード群.</param>
        /// <param name="mode">検索方法.</param>
        /// <returns><c>true</c>：一致する情報が存在した <c>false</c>：その他.</returns>
        bool Contains(string[] keys, FindMode mode = FindMode.And);
        /// <summary>
        /// オブジェクトの比較.
        /// </summary>
        /// <param name="target">比較対象オブジェクト</param>
        /// <returns><c>true</c>：一致した　<c>false</c>：その他.</returns>
        bool Equals(IConstructionMethod target);
        /// <summary>
        /// ファイル情報の比較.
        /// </summary>
        /// <param name="target">比較対象オブジェクト.</param>
        /// <returns><c>true</c>：ファイル情報の一致 <c>false</c>：その他.</returns>
        bool EqualsFileInfo(IConstructionMethod target);
    }
    /// <summary>
    /// [工法ファイルの選択]コントロールのインタフェース.
    /// </summary>
    public interface ISelectConstructionMethodControl {
        /// <summary>
        /// 検索表示／非表示の設定.
        /// </summary>
        /// <param name="isVisible"><c>true</c>：表示 <c>false</c>：非表示.</param>
        void SetFindVisible(bool isVisible);

        /// <summary>
        /// 検索対象をキーワードで比較し　一致するリストビューの項目を選択する.
        /// </summary>
        /// <param name="keys">キーワード群.</param>
        /// <returns><c>true</c>：一致した文字列があった　<c>false</c>：その他.</returns>
        bool Find(IEnumerable<string> keys);

        /// <summary>
        /// 検索方法の設定.
        /// </summary>
        /// <param name="mode">検索方法.</param>
        void SetFindMode(FindMode mode);

        /// <summary>
        /// 選択されている工法を返す.
        /// </summary>
        IConstructionMethod SelectedMethod { get; }

        /// <summary>
        /// チェックされている工法を返す.
        /// </summary>
        /// <returns>チェックされている工法</returns>
        List<IConstructionMethod> GetCheckedMethods();

        /// <summary>
        /// コントロールのEnabledが変更された時発生.
        /// </summary>
        event EventHandler OnChangeEnabled;
    }
    #endregion
}
