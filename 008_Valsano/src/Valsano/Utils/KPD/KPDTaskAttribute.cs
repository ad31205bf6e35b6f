/*
 * Holds the attribute values of one task: unit, quantity, unit price, amount, daily output rate,
 * planned and actual start and end dates, and a flag that says whether the task counts in progress
 * totals. The numbers are kept as nullable doubles so that "not set" differs from zero; the Has
 * properties report which values are set. Clone relies on those checks to copy only the values
 * that are set.
 */
using Valsano.Data;

namespace Valsano.Utils.KPD
{
    /// <summary>
    /// KPD（Access版工種データ）における１工種データの属性値を定義するクラスです
    /// </summary>
    public class KPDTaskAttribute
    {
        private string _unit;
        /// <summary>
        /// The public getters for these four values cast to double, which throws
        /// InvalidOperationException while the value is null, so read them only after the matching
        /// Has property returns true.
        /// </summary>
        private double? _size;
        private double? _unitcost;
        private double? _cost;
        private double? _rate;
        /// <summary>
        /// The dates are a reference type; null means the date is not set.
        /// </summary>
        private KsDateData _startdate;
        private KsDateData _finishdate;
        private KsDateData _realstartdate;
        private KsDateData _realfinishdate;
        /// <summary>
        /// Initialize sets this to true, so a new attribute is counted in progress totals unless a
        /// caller turns it off.
        /// </summary>
        private bool _calcRate;

        /// <summary>
        /// KPDTaskAttributeオブジェクトを初期化します
        /// </summary>
        public KPDTaskAttribute()
        {
            Initialize();
        }
        /// <summary>
        /// データメンバーを全て無効な情報で初期化します
        /// </summary>
        public void Initialize()
        {
            // The unit is reset to an empty string rather than null, so readers of 単位 never get
            // null from a fresh object.
            _unit = "";
            _size = null;
            _unitcost = null;
            _cost = null;
            _rate = null;
            _startdate = null;
            _finishdate = null;
            _realstartdate = null;
            _realfinishdate = null;
            // Every other value above is reset to null, marking it as not set.
            _calcRate = true;
        }
        #region プロパティ

        /// <summary>
        /// 単位を取得または設定します
        /// </summary>
        public string 単位 { get { return _unit; } set { _unit = value; } }
        /// <summary>
        /// 数量を取得または設定します
        /// </summary>
        public double 数量 { get { return (double)_size; } set { _size = value; } }
        /// <summary>
        /// 単価を取得または設定します
        /// </summary>
        public double 単価 { get { return (double)_unitcost; } set { _unitcost = value; } }
        /// <summary>
        /// 金額を取得または設定します
        /// </summary>
        public double 金額 { get { return (double)_cost; } set { _cost = value; } }
        /// <summary>
        /// 日当り量を取得または設定します
        /// </summary>
        public double 日当たり施工量 { get { return (double)_rate; } set { _rate = value; } }
        /// <summary>
        /// 開始予定日を取得または設定します
        /// </summary>
        public KsDateData 計画開始日 { get { return _startdate; } set { _startdate = value; } }
        /// <summary>
        /// 終了予定日を取得または設定します
        /// </summary>
        public KsDateData 計画終了日 { get { return _finishdate; } set { _finishdate = value; } }
        /// <summary>
        /// 実開始日を取得または設定します
        /// </summary>
        public KsDateData 実施開始日 { get { return _realstartdate; } set { _realstartdate = value; } }
        /// <summary>
        /// 実終了日を取得または設定します
        /// </summary>
        public KsDateData 実施終了日 { get { return _realfinishdate; } set { _realfinishdate = value; } }
        /// <summary>
        /// 出来高集計時に含める場合はtrue、含めない場合はfalse
        /// </summary>
        public bool 出来高計算に含めるか { get { return _calcRate; } set { _calcRate = value; } }
        /// <summary>
        /// 数量が有効かを返します
        /// </summary>
        public bool Has数量 { get { return _size != null; } }
        /// <summary>
        /// 単価が有効かを返します
        /// </summary>
        public bool Has単価 { get { return _unitcost != null; } }
        /// <summary>
        /// 金額が有効かを返します
        /// </summary>
        public bool Has金額 { get { return _cost != null; } }
        /// <summary>
        /// 日当たり施工量が有効かを返します
        /// </summary>
        public bool Has日当たり施工量 { get { return _rate != null; } }
        /// <summary>
        /// 日当たり施工量を無効化します
        /// </summary>
        public void 日当たり施工量を無効化() { _rate = null; }

        #endregion


        /// <summary>
        /// KPDTaskAttributeの複製を作ります
        /// </summary>
        public KPDTaskAttribute Clone()
        {
            KPDTaskAttribute obj = new KPDTaskAttribute();
            obj.単位 = this.単位;
            // Each numeric copy is guarded because reading an unset value throws; unset values
            // stay null in the copy because the new object starts from Initialize.
            if (this.Has数量) obj.数量 = this.数量;
            if (this.Has単価) obj.単価 = this.単価;
            if (this.Has金額) obj.金額 = this.金額;
            if (this.Has日当たり施工量) obj.日当たり施工量 = this.日当たり施工量;
            // The date objects are assigned by reference, so the original and the copy share the
            // same KsDateData instances.
            obj.計画開始日 = this.計画開始日;
            obj.計画終了日 = this.計画終了日;
            obj.実施開始日 = this.実施開始日;
            obj.実施終了日 = this.実施終了日;
            obj.出来高計算に含めるか = this.出来高計算に含めるか;
            return obj;
        }
    }
}
