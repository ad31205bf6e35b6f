/*
 * Holds the shared string constants for CKD data: the project task list, root and task items, task
 * fields, task attributes and resource entries.
 */
using System;

namespace Valsano.Utils.CKD
{
    /// <summary>
    /// CKD共通 定数クラス
    /// </summary>
    public static class CSTConsts
    {
        //  工事
        public const string CST_DATALIST = "工事工種データList";

        //  ルート工種情報
        public const string CST_ROOTDATA_ITEM = "ルート工種データ";

        //  工種情報
        public const string CST_TASKDATA_LIST = "工種データList";
        public const string CST_TASKDATA_ITEM = "工種データ";

        //  工種データ
        public const string CST_DATA_ID = "工種ID";
        /// <summary>
        /// These two values are ASCII while the other task field values are Japanese; the values
        /// themselves are what consumers compare against.
        /// </summary>
        public const string CST_DATA_PARENTID = "ParentID";
        public const string CST_DATA_TYPE = "Type";
        public const string CST_DATA_NAME = "名称";
        public const string CST_DATA_SUMMARY = "摘要";

        //  工種属性データ(工種に属する属性)
        public const string CST_ATTRIBUTE = "工種属性データ";
        /// <summary>
        /// Same string as CST_RESOURCE_STANDARD. CST_ATTRIBUTE_UNIT and CST_ATTRIBUTE_QUANTITY
        /// likewise equal their resource counterparts, so the value alone can't tell an attribute
        /// from a resource field.
        /// </summary>
        public const string CST_ATTRIBUTE_STANDARD = "規格";
        public const string CST_ATTRIBUTE_UNIT = "単位";
        public const string CST_ATTRIBUTE_QUANTITY = "数量";
        public const string CST_ATTRIBUTE_UNITPRICE = "単価";
        public const string CST_ATTRIBUTE_PRICE = "金額";
        public const string CST_ATTRIBUTE_DAYQUANTITY = "日当たり施工量";
        public const string CST_ATTRIBUTE_UNITQUANTITY = "単位当たり数量";

        // 資源リスト(歩掛情報)
        public const string CST_RESOURCE_LIST = "歩掛りList";
        public const string CST_RESOURCE_DATA = "歩掛りデータ";	// 歩掛りデータ
        public const string CST_RESOURCE_KIND = "分類コード";	// 分類コード
        public const string CST_RESOURCE_STANDARD = "規格";	// 規格
        public const string CST_RESOURCE_UNIT = "単位";	// 単位
        public const string CST_RESOURCE_QUANTITY = "数量";	// 数量
        /// <summary>
        /// Same string as CST_DATA_SUMMARY, so only the enclosing context separates a task summary
        /// from a resource summary.
        /// </summary>
        public const string CST_RESOURCE_SUMMARY = "摘要";	// 摘要

    }
}
