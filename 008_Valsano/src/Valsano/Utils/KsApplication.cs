/*
 * Static holder for settings shared across the application: the icon, the default help file and
 * the help handlers. The static constructor takes the icon from the entry assembly and gives the
 * current thread a copy of its culture whose calendar is a localized Gregorian calendar.
 * DoShowHelp fills in the default help file, passes the request to each subscribed handler in
 * order until one sets Handled, and otherwise opens the topic itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;

namespace Valsano.Utils
{
    // System.Windows.Forms.Applicationクラスのデリゲートに互換性を持たせるために、
    // 同じものを定義
    /// <summary>
    /// このデリゲートは、参照するメソッドがヘルプ トピック
    /// に関連付けられている場合に発生します。
    /// </summary>
    public delegate void Event_ShowHelp(object sender, HelpTopicEventArgs hlpevent);

    /// <summary>
    /// アプリケーション全体で共通の設定を管理します
    /// </summary>
    public static class KsApplication
    {
        /// <summary>
        /// Stays null when there is no entry assembly, for example when the process was not started
        /// from a managed executable.
        /// </summary>
        private static Icon _icon;
        private static Event_ShowHelp _onShowHelp;
        private static string _helpFile;

        static KsApplication()
        {
            _icon = null;
            _onShowHelp = null;
            _helpFile = "";

            //アイコンの初期化
            Assembly entryasm = Assembly.GetEntryAssembly();
            if (entryasm != null)
            {
                _icon = SystemEnvironmentUtility.GetAssemblyIcon(entryasm);
            }

            // Only the thread that first touches KsApplication gets this culture; other threads
            // keep their own.
            System.Threading.Thread.CurrentThread.CurrentCulture = CreateCultureInfo();
        }

        /// <summary>
        /// アプリケーションのアイコンを取得または設定します
        /// </summary>
        public static Icon Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                _icon = value;
            }
        }

        /// <summary>
        /// ショートカットキー（F1）を押されたとき、このアプリケーションが利用するヘルプファイルを設定
        /// します
        /// </summary>
        public static string HelpFile
        {
            get
            {
                return _helpFile;
            }
            set
            {
                _helpFile = value;
            }
        }

        /// <summary>
        /// ヘルプを表示したい場合に発生する
        /// </summary>
        public static Event_ShowHelp OnShowHelp
        {
            get
            {
                return _onShowHelp;
            }
            set
            {
                _onShowHelp = value;
            }
        }

        /// <summary>
        /// ヘルプを表示したい場合に発生する
        /// </summary>
        public static void DoShowHelp(object sender, HelpTopicEventArgs hlpevent)
        {
            // Only an empty string is replaced with the default; a null HelpFile is left as it is.
            if (hlpevent.HelpFile == "")
            {
                hlpevent.HelpFile = _helpFile;
            }

            if (_onShowHelp != null)
            {
                // Calling each handler from the invocation list lets the loop stop once one sets
                // Handled. Example: with three handlers, if the second sets Handled, the third is
                // never called.
                Delegate[] list = _onShowHelp.GetInvocationList();
                for (int i = 0; !hlpevent.Handled && i < list.Length; i++)
                {
                    ((Event_ShowHelp)list[i])(sender, hlpevent);
                }
            }

            // The fallback needs both a help file and a topic ID, and marks the request handled
            // after showing it.
            if (!hlpevent.Handled && hlpevent.HelpFile != "" && hlpevent.TopicID != "")
            {
                HelpUtility.ShowHelpTopicID(hlpevent.HelpFile, hlpevent.TopicID);
                hlpevent.Handled = true;
            }
        }

        /// <summary>
        /// 流星ESシリーズで使用するCultureInfoにて規定される
        /// 和暦のテキストボックスへの取り扱いを指定値に変更します。
        /// </summary>
        /// <returns></returns>
        private static System.Globalization.CultureInfo CreateCultureInfo()
        {
            //グレゴリオ暦に設定しておくとテキストボックスで
            //表示されるのは和暦、こちら側で表示される数値は西暦値に
            //なります。
            //YearMonthクラスで「YearMonth(2012, 10 )」とした場合、
            //2012年の10についてなるようにしたい為。
            System.Globalization.CultureInfo culture = (System.Globalization.CultureInfo)System.Threading.Thread.CurrentThread.CurrentCulture.Clone();

            System.Globalization.GregorianCalendar greGorianCalendar = new System.Globalization.GregorianCalendar();
            greGorianCalendar.CalendarType = System.Globalization.GregorianCalendarTypes.Localized; //http://support.microsoft.com/kb/839992/ja
            // Only the calendar changes; the copy keeps every other formatting setting of the
            // thread's culture.
            culture.DateTimeFormat.Calendar = greGorianCalendar;

            return culture;
        }
    }
}
