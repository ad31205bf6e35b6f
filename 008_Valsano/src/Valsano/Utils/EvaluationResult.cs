namespace Valsano.Utils
{
    /// <summary>
    /// イベントの作業待ち記録数
    /// </summary>
    public enum EvaluationReason
    {
        /// <summary>
        /// 一つ作業アイテムを追加
        /// </summary>
        NewWorkItemQueued = 0,

        /// <summary>
        /// 一つの作業アイテムが完了
        /// </summary>
        WorkItemCompleted = 1,

        /// <summary>
        /// スレッドが完了し、キューに作業アイテムが追加されて、スレッドもう一度 を起動する
        /// </summary>
        QueueRestart = 2,
    }

    /// <summary>
    /// イベントの結果
    /// </summary>
    public enum EvaluationResult
    {
        /// <summary>
        /// 新しいスレッドを開始する
        /// </summary>
        StartNewThread = 0,

        /// <summary>
        /// 何もしない
        /// </summary>
        NoOperation = 1,

        /// <summary>
        /// 完了時にスレッドが終了する
        /// </summary>
        FinishCurrentThreadWhenWorkItemCompleted = 2
    }
}
