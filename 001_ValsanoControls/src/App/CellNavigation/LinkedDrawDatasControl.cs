/*
 * Adds DrawDatas_WithLinkDraw entries to the base collection and, in PropagateLinks, hands one
 * LinkedDrawDatas array to every entry of that type.
 */
using System.Windows.Forms;
using Valsano.Drawing;
using Valsano.Controls.DrawEntities;

namespace App.CellNavigation
{
    /// <summary>
    /// DrawDatasのコレクションクラス
    /// </summary>
    class LinkedDrawDatasControl : DrawDatasControl
    {
        /// <summary>
        /// コレクションに DrawDatas を追加します。
        /// </summary>
        /// <param name="datas">追加する DrawDatas</param>
        public void Add(DrawDatas_WithLinkDraw datas)
        {
            base.Add(datas);
        }

        /// <summary>
        /// プロパティとの紐付け
        /// </summary>
        /// <param name="linkedDatas">紐付けるデータ</param>
        internal void PropagateLinks(LinkedDrawDatas[] linkedDatas)
        {
            // Walks the base collection's own enumeration, so entries added by any route are
            // visited.
            foreach (DrawDatas data in this)
            {
                // Entries of other DrawDatas types are skipped silently, and the same array is
                // passed to each matching entry.
                if (data is DrawDatas_WithLinkDraw)
                {
                    ((DrawDatas_WithLinkDraw)data).SetLinkedDatas(linkedDatas);
                }
            }
        }
    }
}
