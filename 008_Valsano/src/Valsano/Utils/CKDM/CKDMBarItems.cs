using Valsano.Data;
namespace Valsano.Utils.CKDM {

	/// <summary>
	/// バーデータ１件分を格納するクラス
	/// </summary>
	public class CKDMBarItem {
		private KsDateData m_開始日;
		private KsDateData m_終了日;
		private CKDMHolidays m_休日 = new CKDMHolidays();

		/// <summary>
		/// バーデータ設定
		/// </summary>
		/// <param name="開始日">バーの開始する日付</param>
		/// <param name="終了日">バーの終了する日付</param>
		/// <exception cref="System.InvalidOperationException">開始日が終了日より後の日付の時に発生する例外</exception>
		public CKDMBarItem(KsDateData 開始日, KsDateData 終了日) {
			//開始日が終了日より後の日付ならエラー
			if(開始日 > 終了日)
				throw new System.InvalidOperationException("バーデータ:開始日より終了日のほうが先です。");

			// The dates are copied, so later changes to the caller's objects do not move this bar.
			this.m_開始日 = new KsDateData(開始日);
			this.m_終了日 = new KsDateData(終了日);
		}
		/// <summary>
		/// 休日リスト付きコンストラクタ
		/// </summary>
		/// <param name="開始日">バーの開始する日付</param>
		/// <param name="終了日">バーの終了する日付</param>
		/// <param name="holidays">休日リスト</param>
		public CKDMBarItem(KsDateData 開始日, KsDateData 終了日, ICKDMHolidays holidays)
			: this(開始日, 終了日) {
			this.SetHorizdays(holidays);
		}

		/// <summary>
		/// 開始日プロパティ
		/// </summary>
		public KsDateData 開始日 {
			get { return this.m_開始日; }
		}

		/// <summary>
		/// 終了日プロパティ
		/// </summary>
		public KsDateData 終了日 {
			get { return this.m_終了日; }
		}

		/// <summary>
		/// 休日リストプロパティ
		/// </summary>
		public ICKDMHolidays 休日リスト {
			get { return this.m_休日; }
		}

		/// <summary>
		///  指定した日がバー日程内の日付か判定する。
		/// </summary>
		/// <param name="targetDate">判定対象日付</param>
		/// <returns>判定結果</returns>
		internal bool ContainsDate(KsDateData targetDate) {
			if(this.m_開始日 == null)
				return (false);
			if(this.m_終了日 == null)
				return (false);
			// Both ends are inclusive: a bar from the 1st to the 3rd contains the 1st and the 3rd.
			return (this.m_開始日 <= targetDate) && (this.m_終了日 >= targetDate);
		}


		/// <summary>
		///  指定した休日リストを当オブジェクトの休日リストに追加する。
		/// </summary>
		/// <param name="holidays">休日リスト</param>
		private void SetHorizdays(ICKDMHolidays holidays) {
			for(int i = 0; i < holidays.Count; i++) {
				// Each holiday is copied into this bar's own list.
				this.m_休日.AddHoliday(new KsDateData(holidays[i]));
			}
		}

		/// <summary>
		/// 指定したバーアイテムが重なっているか比較します
		/// </summary>
		/// <param name="config">比較したい値1</param>
		/// <param name="setConfig">比較したい値2</param>
		/// <returns>重なっていたら true</returns>
		internal static bool Overlaps(CKDMBarItem config, CKDMBarItem setConfig) {
			// Two bars overlap when either end of the second falls inside the first, or when the
			// first lies strictly inside the second. Example: 1st–10th and 3rd–5th overlap by the
			// second test.
			bool duplex = (setConfig.開始日.InRenge(config.開始日, config.終了日)) || (setConfig.終了日.InRenge(config.開始日, config.終了日));
			if(duplex == false)
				duplex = ((config.開始日 > setConfig.開始日) && (config.終了日 < setConfig.終了日));
			return duplex;
		}
	}


	/// <summary>
	/// バー日程リストデータを格納するクラスです
	/// </summary>
	public class CKDMBarItems : System.Collections.IEnumerable {
		private System.Collections.Generic.List<CKDMBarItem> m_Configs;
		/// <summary>
		/// バーリスト初期化
		/// </summary>
		public CKDMBarItems() {
			this.m_Configs = new System.Collections.Generic.List<CKDMBarItem>();
		}

		/// <summary>
		/// バーデータを追加する
		/// </summary>
		/// <param name="config">追加するバーデータ</param>
		/// <returns>true:成功/false:失敗</returns>
		internal bool TryAdd(CKDMBarItem config) {
			// TryAdd rejects a bar when IsDuplex reports an overlap with any stored bar; the list
			// is kept sorted by start date, so the check can stop at the first bar that begins
			// after the new one ends.
			if(!this.IsDuplex(config))
				return (false);
			// The new bar goes in front of the first bar starting after its end date, or at the
			// tail when none does, which keeps the list ordered by date.
			int index = this.Get_IndexOnDate(config);
			if(index >= 0)
				this.m_Configs.Insert(index, config);
			else
				this.m_Configs.Add(config);
			return (true);
		}
		/// <summary>
		/// バーリストの内容をすべてクリアします。
		/// </summary>
		internal void Clear() {
			this.m_Configs.Clear();
		}
		/// <summary>
		/// 第１バーの開始日から第２バーの終了日までのバーに結合し、休日リストもまとめる
		/// </summary>
		/// <param name="config1">元バー</param>
		/// <param name="config2">追加するバー</param>
		/// <returns>true:成功/false:失敗</returns>
		internal bool TryMerge(CKDMBarItem config1, CKDMBarItem config2) {
			// The merged bar spans config1's start to config2's end, and the constructor throws
			// when config2 ends before config1 starts.
			CKDMBarItem config = new CKDMBarItem(config1.開始日, config2.終了日, config1.休日リスト);
			int i;
			for(i = 0; i < config2.休日リスト.Count; i++) {
				(config.休日リスト as CKDMHolidays).AddHoliday(new KsDateData(config2.休日リスト[i]));
			}
			// config1 is removed before the merged bar is added, so the merged range is not
			// rejected as overlapping its own source bar.
			bool result = this.m_Configs.Remove(config1);
			if(result && !this.TryAdd(config)) {
				this.TryAdd(config1);
				result = false;
			}
			return result;
		}

		/// <summary>
		/// インデクサ機能
		/// </summary>
		/// <param name="index">位置</param>
		/// <returns>バーデータ</returns>
		public CKDMBarItem this[int index] {
			get { return this.m_Configs[index]; }
		}

		/// <summary>
		/// バーデータのカウンタプロパティ
		/// </summary>
		public int Count {
			get { return this.m_Configs.Count; }
		}

		/// <summary>
		/// 指定した日付のバーデータを取得する
		/// </summary>
		/// <param name="targetDate">対象日付</param>
		/// <returns>対象日付が日程内なら対象バーデータ、それ以外ならnull</returns>
		public CKDMBarItem GetOnDateバー(KsDateData targetDate) {
			foreach(CKDMBarItem item in this) {
				if(item.ContainsDate(targetDate))
					return (item);
			}
			return (null);
		}
		/// <summary>
		/// 指定されたアイテムの情報から配置する位置を推測します。
		/// </summary>
		/// <param name="config">情報</param>
		/// <returns>挿入位置</returns>
		private int Get_IndexOnDate(CKDMBarItem config) {
			for(int i = 0; i < this.Count; i++) {
				if(config.終了日 < this[i].開始日) {
					return (i);
				}
			}
			return (-1);
		}
		/// <summary>
		/// 日時制限バーデータを重複させないようにチェックする
		/// </summary>
		/// <param name="setConfig">新たに追加する日時制限バーデータ</param>
		/// <returns>true:重複していない / false:重複している</returns>
		private bool IsDuplex(CKDMBarItem setConfig) {
			foreach(CKDMBarItem config in this.m_Configs) {
				// Stored bars are in date order, so once the new bar ends before a stored bar
				// begins, no later bar can overlap it.
				if(setConfig.終了日 < config.開始日) {
					return (true);
				}
				if(CKDMBarItem.Overlaps(config, setConfig)) {
					return (false);
				}
			}
			return (true);
		}

		public System.Collections.IEnumerator GetEnumerator() {
			return this.m_Configs.GetEnumerator();
		}
	}

}
