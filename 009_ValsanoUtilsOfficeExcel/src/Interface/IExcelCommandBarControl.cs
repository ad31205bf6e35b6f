/*
 * Declares the base for command bar controls: identity, state, text fields and deletion.
 * HasChildControls marks a menu-like control, and Controls reaches its children.
 */
using System;

namespace Valsano.Utils.Office.Excel.Interface
{
    public interface IExcelCommandBarControl : IDisposable
    {
        IExcelApplication Application { get; }

        int Id { get; }

        bool Enabled { get; set; }

        bool Visible { get; set; }

        bool BeginGroup { get; set; }

        String Tag { get; set; }

        String TooltipText { get; set; }

        String OnAction { get; set; }

        String Caption { get; set; }

        /// <summary>
        /// Takes a temporary flag, unlike the parameterless Delete on IExcelCommandBar.
        /// </summary>
        void Delete(bool temporary);

        /// <summary>
        /// 這個物件是否為Menu
        /// </summary>
        bool HasChildControls { get; }

        IExcelCommandBarControls Controls { get; }
    }
}
