namespace Valsano.Utils.Office.Excel.Interface
{
    using System;

    /// <summary>
    /// Command availability checks that the add-in uses to enable or disable UI commands.
    /// </summary>
    public interface IExcelUICondition : IDisposable
    {
        /// <summary>
        /// Application object 
        /// </summary>
        IExcelApplication Application { get; }

        /// <summary>
        /// 是否可以使用打开文件命令
        /// </summary>
        bool CanOpenFile();


         

        #region 插入元素
         /// <summary>
        /// 是否可以插入 单元格
        /// </summary>
        bool CanInsertCell();

        #endregion

        /// <summary>
        /// 是否可以添加新工作表
        /// </summary>
        bool CanAddNewSheet();

        /// <summary>
        /// 是否可以拷贝工作表
        /// </summary>
        bool CanCopySheet();

        /// <summary>
        /// 是否可以插入图片
        /// </summary>
        bool CanAddPicture();

        /// <summary>
        /// 是否可以插入名字范围
        /// </summary>
        bool CanAddNameRange();

        /// <summary>
        /// 是否可以读取选定区域
        /// </summary>
        bool CanReadSelectCell();

        /// <summary>
        /// 是否可以覆写当前工作簿
        /// </summary>
        bool CanOverWriteBook();

        /// <summary>
        /// 设置
        /// </summary>
        bool CanUserSetting();

        /// <summary>
        /// 是否可以进行单一的工作表选择
        /// </summary>
        bool IsSingleWorkSheetSelect();
    }
}
