/*
 * Runs queued WaitCallback items as Tasks, with at most multiStartCount running at once, and
 * supports pause, resume and clear. Each enqueue adds a WorkItem to positionQueue and calls
 * startManager. startManager starts a single manager task that pulls items from the front of the
 * queue and launches one Task per item. Each task stays in taskList until its continuation runs
 * OnFinished and removes it. Stop cancels the manager's token, and Start launches a fresh manager.
 * The positionQueue lock guards both the queue and the manager field; taskList has its own lock.
 */
using System.Collections.Generic;
using System.Threading;
using System.Collections;
using System.Threading.Tasks;
using System.Linq;

namespace Valsano.Utils
{
  /// <summary>
  /// スレッドプールの処理(キャンセル可能)
  /// </summary>
  public class CancellableTaskPool
  {
    /// <summary>
    /// 処理クラス
    /// </summary>
    private class WorkItem
    {
      public WaitCallback Callback;
      public object State;
      /// <summary>
      /// May be null. It runs after the task ends whether Callback ran, threw, or the item was put
      /// back on cancellation, so a requeued item can trigger it twice.
      /// </summary>
      public WaitCallback OnFinished;
      public object FinishedState;

      public WorkItem(WaitCallback wait, object state, WaitCallback onFinished, object finishState)
      {
        this.Callback = wait;
        this.State = state;
        this.OnFinished = onFinished;
        this.FinishedState = finishState;
      }

    }

    #region メンバフィールド

    /// <summary>
    /// 現在停止中かどうか
    /// </summary>
    private bool _stop = false;

    /// <summary>
    /// positionManagerTask の参照
    /// </summary>
    private Task positionManagerTask;

    /// <summary>
    /// 動時マルチスレッド数の設定
    /// </summary>
    private int multiStartCount = 5;

    /// <summary>
    /// 処理待ちの処理のリスト
    /// </summary>
    private ArrayList positionQueue = new ArrayList();

    /// <summary>
    /// 実行中のタスクのリスト
    /// </summary>
    private List<Task> taskList = new List<Task>();

    /// <summary>
    /// positionManagerTask 対する Cancell
    /// </summary>
    private CancellationTokenSource cancelTokenSource;

    #endregion

    #region コンストラクタ

    public CancellableTaskPool(int multiStartCount)
    {
      // No lower bound is checked. With 0 or less, the manager's capacity check is always true, so
      // it sleeps in 100 ms steps until Stop and runs nothing.
      this.multiStartCount = multiStartCount;
    }

    /// <summary>
    /// CancellableTaskPool オブジェクトを初期化
    /// </summary>
    public CancellableTaskPool()
      : this(5)
    {
    }

    #endregion

    #region QueueWorkItem

    /// <summary>
    /// パラメーター付きのコールバック関数のメソッドを実行するスレッドプールの処理をキューに登録
    /// </summary>
    /// <param name="callback">スレッドプールの処理により呼び出される WaitCallback デリゲート</param>
    /// <param name="state">デリゲートが呼び出されるときに使用するデータへの参照が含まれるオブジェクト</param>
    public CancellableTaskPool QueueWorkItem(WaitCallback callback, object state)
    {
      return this.QueueWorkItem(callback, state, null, null);
    }

    /// <summary>
    /// パラメーター付きのコールバック関数のメソッドを実行するスレッドプールの処理をキューに登録
    /// </summary>
    /// <param name="callback">スレッドプールの処理により呼び出される WaitCallback デリゲート</param>
    /// <param name="state">デリゲートが呼び出されるときに使用するデータへの参照が含まれるオブジェクト</param>
    /// <param name="onFinished">終了時の処理</param>
    /// <param name="finishState">終了時の処理メソッドが呼び出されるときに使用するデータへの参照が含まれるオブジェクト</param>
    public CancellableTaskPool QueueWorkItem(WaitCallback callback, object state, WaitCallback onFinished, object finishState)
    {
      lock (this.positionQueue)
      {
        this.positionQueue.Add(new WorkItem(callback, state, onFinished, finishState));
      }

      // Starts a manager only if none exists and the pool isn't stopped; otherwise the item waits
      // for the running manager or for Start.
      this.startManager();

      return this;
    }

    /// <summary>
    /// パラメーター付きのコールバック関数のメソッドを実行するスレッドプールの処理をキューの先頭に登録
    /// </summary>
    /// <param name="callback">スレッドプールの処理により呼び出される WaitCallback デリゲート</param>
    /// <param name="state">デリゲートが呼び出されるときに使用するデータへの参照が含まれるオブジェクト</param>
    public CancellableTaskPool StackWorkItem(WaitCallback callback, object state)
    {
      return this.StackWorkItem(callback, state, null, null);
    }

    /// <summary>
    /// パラメーター付きのコールバック関数のメソッドを実行するスレッドプールの処理をキューの先頭に登録
    /// </summary>
    /// <param name="callback">スレッドプールの処理により呼び出される WaitCallback デリゲート</param>
    /// <param name="state">デリゲートが呼び出されるときに使用するデータへの参照が含まれるオブジェクト</param>
    /// <param name="onFinished">終了時の処理</param>
    /// <param name="finishState">終了時の処理メソッドが呼び出されるときに使用するデータへの参照が含まれるオブジェクト</param>
    public CancellableTaskPool StackWorkItem(WaitCallback callback, object state, WaitCallback onFinished, object finishState)
    {
      lock (this.positionQueue)
      {                
        // Front insertion makes the newest stacked item run next, so repeated StackWorkItem calls
        // run last-in first-out, ahead of queued items.
        this.positionQueue.Insert(0, new WorkItem(callback, state, onFinished, finishState));
      }

      this.startManager();

      return this;
    }

    public void RemoveWorkItem(object[] states)
    {
      lock (this.positionQueue)
      {
        // A null states array throws here; a state listed twice removes up to two matching items.
        foreach (var state in states)
        {
          // ToArray yields an object[] so LINQ can run over the non-generic ArrayList. Matching
          // uses reference equality, so each entry removes only the first queued item with that
          // state; items the manager already took are unaffected.
          object item = this.positionQueue.ToArray().FirstOrDefault(q => ((WorkItem)q).State == state);

          if (item != null)
          {
            this.positionQueue.Remove(item);
          }
        }
      }
    }

    #endregion StackWorkItem

    #region プロパティ

    public int TaskCount
    {
      get
      {
        // Read without the taskList lock. It counts tasks started but not yet through their
        // continuation.
        return this.taskList.Count;
      }
    }

    /// <summary>
    /// 現在停止しているかどうか
    /// </summary>
    public bool IsStop
    {
      get { return this._stop; }
    }

    #endregion

    #region 制御用メソッド

    /// <summary>
    /// 処理を停止する。
    /// </summary>
    public void Stop()
    {
      this._stop = true;

      if (cancelTokenSource != null)
      {
        cancelTokenSource.Cancel();
        // The manager keeps its own copy of the token, so dropping the source here doesn't hide
        // the cancel from it; the next startManager creates a fresh source.
        cancelTokenSource = null;
      }
    }

    /// <summary>
    /// 処理を再開する。
    /// </summary>
    public void Start()
    {
      if (this._stop == true)
      {
        this._stop = false;
        // Restarts the manager so that items left in the queue, or requeued by cancelled tasks,
        // get run.
        startManager();
      }
    }

    public void Clear()
    {
      this.Stop();
      lock (this.positionQueue)
      {
        this.positionQueue.Clear();
      }
      // Leaves the pool unstopped but starts no manager; the next enqueue or Start does that.
      this._stop = false;
    }

    public int GetTaskItemsCount()
    {
      return this.positionQueue.Count;
    }

    #endregion

    /// <summary>
    /// positionManagerTask が実行中なら true
    /// </summary>
    public bool IsTaskManagerProcessing
    {
      get
      {
        // The manager's continuation nulls this field, so it stays true after the loop ends until
        // that continuation runs.
        return !(this.positionManagerTask == null);
      }
    }

    private void startManager()
    {
      lock (this.positionQueue)
      {
      if (this._stop == true)
      {
        return;
      }
      // At most one manager runs at a time. This check and the assignment below are under the
      // queue lock.
      if (this.positionManagerTask != null)
      {
        return;
      }

      this.cancelTokenSource = new CancellationTokenSource();
      // Captured locally because Stop nulls the field; the loop and every item task keep checking
      // this token.
      CancellationToken cancellationTokenRef = this.cancelTokenSource.Token;
                  
      // スレッドが無ければ新しく作る positionManagerTask は実際の2重実行を防止する
      this.positionManagerTask = Task.Factory.StartNew(() =>
      {
        while (true)
        {
          if (cancellationTokenRef.IsCancellationRequested)
          {
            break;
          }

          int taskCount;
          //現在のスレッド数を取得
          lock (this.taskList)
          {
            taskCount = this.taskList.Count;
          }

          // 開始しているマルチスレッド数がプロパティ設定値を越えていたら sleep
          if (taskCount >= this.multiStartCount)
          {
            // Polls until a continuation frees a slot. For example, with multiStartCount 5 and
            // five tasks listed, nothing new starts until one is removed.
            Thread.Sleep(100);
            continue;
          }

          WorkItem runInfo;
          //キューの中から一つスレッドを取出す
          lock (this.positionQueue)
          {
            if (this.positionQueue.Count > 0)
            {
              // Takes the front item, so stacked items and items requeued after cancellation run
              // first.
              runInfo = (WorkItem)this.positionQueue[0];
              this.positionQueue.Remove(runInfo);
            }
            else
            {
              runInfo = null;
            }
          }

          // An enqueue made just before this exit sees the manager still set and starts none; the
          // continuation below re-checks the queue for that case.
          if (runInfo == null)
          {
            // 作業はもう残ってないのでループ終了
            break;
          }
          else
          {
            // スレッドプールにAction登録
            Task task = Task.Factory.StartNew(() => {
              // ここが各要素の処理
              // WaitCallback
              if (cancellationTokenRef.IsCancellationRequested)
              {
                // キャンセル要求が来ているときはキューに戻す
                lock (this.positionQueue)
                {
                  // An item picked up after cancellation goes back to the front of the queue, so
                  // Start runs it first. This also holds when the token was already cancelled
                  // before this task began.
                  this.positionQueue.Insert(0, runInfo);
                }
              }
              else
              {
                // An exception from Callback faults this task; the continuation still runs
                // OnFinished and removes the task.
                runInfo.Callback(runInfo.State);
              }
            });

            lock (this.taskList)
            {
              // The task is added before its continuation is attached, so the removal below always
              // follows this add.
              this.taskList.Add(task);
            }

            task.ContinueWith((taskRef) => {
              try
              {
                if (runInfo.OnFinished != null)
                {
                  runInfo.OnFinished(runInfo.FinishedState);
                }
              }
              finally
              {
                lock (this.taskList)
                {
                  // Frees the slot the manager loop waits for.
                  this.taskList.Remove(taskRef);
                }
              }
            });
          }
        }

      }, cancellationTokenRef);

      // Also runs when the manager was cancelled before it started, because this continuation has
      // no completion-state condition.
      this.positionManagerTask.ContinueWith((taskRef) => {
        lock (this.positionQueue)
        {
          // The field still holds this manager, because startManager replaces it only once it is
          // null.
          this.positionManagerTask.Dispose();
          this.positionManagerTask = null;
          if (this.positionQueue.Count > 0)
          {
            // Monitor locks are reentrant, so this nested call under the queue lock proceeds; it
            // returns at once if the pool is stopped.
            this.startManager();
          }
        }
      }, TaskContinuationOptions.ExecuteSynchronously);
      }
    }
  }
}
