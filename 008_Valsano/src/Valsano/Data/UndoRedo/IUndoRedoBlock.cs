namespace Valsano.Data.UndoRedo
{
    /// <summary>
    /// 元に戻す／やり直しのできる一つの操作。
    /// </summary>
    public interface IUndoRedoOperator
    {
        /// <summary>操作を元に戻す。</summary>
        void Undo();

        /// <summary>元に戻した操作をやり直す。</summary>
        void Redo();
    }

    /// <summary>
    /// 一度に元に戻す／やり直す操作のまとまり。
    /// </summary>
    public interface IUndoRedoBlock
    {
        /// <summary>
        /// 実行済みの操作をまとまりに積む。
        /// </summary>
        void PushOperator(IUndoRedoOperator op);
    }
}
