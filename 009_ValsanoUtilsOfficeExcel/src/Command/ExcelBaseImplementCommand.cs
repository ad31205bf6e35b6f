/*
 * Base for the factory side of a command pair. Each implement class names its command class by
 * removing "Implement" from its own full type name, creates that command by reflection from its
 * own assembly, and supplies the caption, hint and icons shown for it. Icons are loaded as bitmap
 * resources from the same assembly, with names built from the command class's short name; one size
 * is tried first and the other is used as a fallback. CreateCommand links the new command back to
 * this instance through ImplementCommand.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Valsano.Utils.Office.Excel.Interface;
using System.Reflection;
using Valsano.Utils.Drawing;
using Valsano.Utils;

namespace Valsano.Utils.Office.Excel.Command
{
    /// <summary>
    /// EXCEL用統合コマンドシステム実装のための抽象クラス
    /// </summary>
    public abstract class ExcelBaseImplementCommand : IExcelImplementCommand
    {
        #region フィールド

        /// <summary>
        /// テキスト
        /// </summary>
        protected string caption = "";
        /// <summary>
        /// アイコン
        /// </summary>
        protected Image icon = null;

        #endregion

        /// <summary>
        /// コマンドクラス名取得
        /// </summary>
        public String CommandClassName
        {
            get
            {
                return GetCommandClassName();
            }
        }
        /// <summary>
        /// コマンドクラス名を返す
        /// </summary>
        protected virtual string GetCommandClassName()
        {
            // String.Replace removes every occurrence in the full name, namespace included, e.g.
            // My.ImplementTools.SaveImplement becomes My.Tools.Save.
            return GetType().FullName.Replace("Implement", "");
        }
        /// <summary>
        /// テキスト
        /// </summary>
        public String Caption
        {
            get
            {
                return caption;
            }
        }
        /// <summary>
        /// アイコン
        /// </summary>
        public virtual Image CommandIcon
        {
            get
            {
                if (icon == null)
                {
                    // Tries the large bitmap first and falls back to the small one; once a bitmap
                    // is found it is cached, while a null result makes the next read repeat the
                    // lookup.
                    icon = ImageUtility.GetBitmap(GetType().Assembly, GetLargeImageName());
                    if (icon == null)
                    {
                        icon = ImageUtility.GetBitmap(GetType().Assembly, GetSmallImageName());
                    }
                }
                return icon;
            }
        }
        /// <summary>
        /// 小さいアイコン
        /// </summary>
        public virtual Image CommandSmallIcon
        {
            get
            {
                if (icon == null)
                {
                    icon = ImageUtility.GetBitmap(GetType().Assembly, GetSmallImageName());
                    if (icon == null)
                    {
                        icon = ImageUtility.GetBitmap(GetType().Assembly, GetLargeImageName());
                    }
                }
                return icon;
            }
        }
        /// <summary>
        /// 大きいアイコンファイル名取得
        /// </summary>
        protected virtual string GetLargeImageName()
        {
            String className = GetCommandClassName();
            // LastIndexOf returns -1 when there is no dot, so Remove(0, 0) keeps the whole name;
            // e.g. My.Cmd.Save gives Save_Large.bmp.
            int len = className.LastIndexOf('.');
            className = className.Remove(0, len + 1);
            return className + "_Large.bmp";
        }
        /// <summary>
        /// 小さいアイコンファイル名取得
        /// </summary>
        protected virtual string GetSmallImageName()
        {
            String className = GetCommandClassName();
            int len = className.LastIndexOf('.');
            className = className.Remove(0, len + 1);
            return className + "_Small.bmp";
        }
        /// <summary>
        /// コマンドのヒントを返す topコマンドと関連付けされます
        /// </summary>
        public virtual String GetCommandHint()
        {
            return Caption;
        }
        /// <summary>
        /// コマンドを作成する
        /// </summary>
        public virtual IExcelCommand CreateCommand()
        {
            Assembly assemb = GetType().Assembly;
            // CreateInstance searches only this class's own assembly for the derived name and uses
            // the command's public parameterless constructor; it returns null when no such type
            // exists there.
            IExcelCommand command = (IExcelCommand)assemb.CreateInstance(CommandClassName);
            // Gives the new command a back-reference to the implement object that produced it.
            command.ImplementCommand = this;
            return command;
        }
        /// <summary>
        /// UI状態変更イベント
        /// </summary>
        /// <param name="condition">状態</param>
        public virtual void OnUpdateUI(IExcelUICondition condition,
            ref bool enabled,
            ref bool visible)
        {
        }
        /// <summary>
        /// 名前は等しいか
        /// </summary>
        public virtual Boolean EqualName(String name)
        {
            // Compares against the derived command class name, not this class's own name, so
            // passing a command's full type name matches its implement.
            return CommandClassName.Equals(name);
        }
    }
}
