/*
 * Lets Load copy a deserialized instance into an existing T.
 */
namespace LorbeTra.Models.Interfase
{
    /// <summary>
    /// Fileから作られた設定情報クラスのインタフェース定義
    /// </summary>
    public interface ILorbeTraFile<T>
    {
        void CopyTo(T target);
    }
}
