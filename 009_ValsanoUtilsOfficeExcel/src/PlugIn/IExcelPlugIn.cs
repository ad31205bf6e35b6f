namespace Valsano.Utils.Office.Excel.PlugIn
{
    using System.Drawing;
    using System.Xml;    

    using Valsano.Utils.Office.Excel;
    using Valsano.Utils.Office.Excel.Interface;
    using Valsano.Utils.Office.Excel.Command;

    /// <summary>
    /// 插件接口
    /// </summary>
    public interface IExcelPlugIn
    {
        /// <summary>
        /// 开始 PlugIn
        /// </summary>
        bool StartUp(IExcelApplication application);


        /// <summary>
        /// 关闭PlugIn
        /// </summary>
        void Shutdown();

        /// <summary>
        /// Load commands
        /// </summary>
        /// <param name="commandManager"></param>
        ///<returns>
        ///如果调用成功，返回true
        ///如果出错，返回false
        ///</returns>
        bool LoadCommands(ExcelCommandManager commandManager);


        /// <summary>
        /// 定义用户的Ribbon按钮布局
        /// </summary>
        /// <returns></returns>
        XmlDocument GetCustomUIXML();
        
        /// <summary>
        /// 当前Excel环境中，是否可以调用此插件
        /// </summary>
        /// <returns></returns>
        bool IsActivePlugIn();

        /// <summary>
        /// 检查注册码
        /// </summary>
        /// <returns></returns>
        bool CheckKeyCode();

        /// <summary>
        ///  帮助 响应事件
        /// </summary>
        void OnHelp(object sender, Valsano.Utils.HelpTopicEventArgs hlpevent);


        /// <summary>
        /// 插件的图标
        /// </summary>
        Icon PlugInIcon { get; }
    }
}
