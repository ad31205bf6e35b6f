/*
 * Defines a grid column for double input. Its minimum, maximum, increment and key mask are exposed
 * to the designer and mirrored onto its DataGridViewDoubleInputCell template. Each setter stores
 * the value in the column's field and then writes it to the template. The template's Clone carries
 * the value into cells the grid creates from it. The column's own Clone copies the four fields, so
 * a copied column reports the same settings.
 */
using System.Windows.Forms;
using System.ComponentModel;
using Valsano.Utils;

namespace Valsano.Controls.Grids
{
    /// <summary>
    /// 数値用Column
    /// </summary>
    public class DataGridViewDoubleInputColumn : DataGridViewColumn
    {
        #region データ定義

        /// <summary>
        /// 最小値デフォルト
        /// </summary>
        private const double DEFAULT_MINVALUE = 0.1;

        /// <summary>
        /// インクリメント既定値
        /// </summary>
        private const double DEFAULT_INCREMENT = 0.1;

        /// <summary>
        /// These defaults equal the DefaultValue attributes below, so the designer writes a
        /// property only when it differs, and they match DataGridViewDoubleInputCell's own
        /// defaults.
        /// </summary>
        private double m_MinValue = DEFAULT_MINVALUE;
        private double m_MaxValue = double.MaxValue;
        private double m_Increment = DEFAULT_INCREMENT;
        private KeyMaskType m_InputKeyMask = KeyMaskType.mkRealPlus;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataGridViewDoubleInputColumn()
        {
            // The template is assigned first so the alignment below lands on this template's
            // style; the column also turns sorting off.
            this.CellTemplate = new DataGridViewDoubleInputCell();
            // Right alignment is set on the template's own style, so each cell cloned from it
            // carries that alignment.
            CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleRight;    //右寄せをデフォルトに
            SortMode = DataGridViewColumnSortMode.NotSortable;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 入力最小値
        /// </summary>
        [DefaultValue(DEFAULT_MINVALUE)]
        [Description("セルの最小値を設定します")]
        [Category("動作")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Localizable(true)]
        public double MinValue
        {
            get { return m_MinValue; }
            set
            {
                m_MinValue = value;
                // Only the template is updated; cells already created from it keep the limits they
                // were cloned with.
                if (CellTemplate != null)
                    (CellTemplate as DataGridViewDoubleInputCell).MinValue = m_MinValue;
            }
        }

        /// <summary>
        /// 入力最大値
        /// </summary>
        [Localizable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("セルの最大値を設定します")]
        [Category("動作")]
        [DefaultValue(double.MaxValue)]
        public double MaxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                if (CellTemplate != null)
                    (CellTemplate as DataGridViewDoubleInputCell).MaxValue = m_MaxValue;
            }
        }

        /// <summary>
        /// インクリメント単位
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Category("動作")]
        [Description("インクリメント単位を設定します")]
        [Localizable(true)]
        [DefaultValue(DEFAULT_INCREMENT)]
        public double Increment
        {
            get { return m_Increment; }
            set
            {
                m_Increment = value;
                if (CellTemplate != null)
                    (CellTemplate as DataGridViewDoubleInputCell).Increment = m_Increment;
            }
        }

        /// <summary>
        /// キーマスク設定
        /// </summary>
        [Description("キーを押した際のマスクを指定します。")]
        [Category("動作")]
        [DefaultValue(KeyMaskType.mkRealPlus)]
        public KeyMaskType InputKeyMask
        {
            get { return m_InputKeyMask; }
            set
            {
                m_InputKeyMask = value;
                if (CellTemplate != null)
                    (CellTemplate as DataGridViewDoubleInputCell).InputKeyMask = m_InputKeyMask;
            }
        }

        #endregion

        public override object Clone()
        {
            // The fields on the copy are filled in directly rather than through the setters, so
            // the copied column's CellTemplate is not rewritten here.
            object baseClone = base.Clone();
            (baseClone as DataGridViewDoubleInputColumn).m_MinValue = m_MinValue;
            (baseClone as DataGridViewDoubleInputColumn).m_MaxValue = m_MaxValue;
            (baseClone as DataGridViewDoubleInputColumn).m_Increment = m_Increment;
            (baseClone as DataGridViewDoubleInputColumn).m_InputKeyMask = m_InputKeyMask;

            return baseClone;
        }
    }
}
