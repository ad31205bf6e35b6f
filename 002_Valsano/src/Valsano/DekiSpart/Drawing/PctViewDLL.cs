/*
 * Holds a process-wide flag for whether the native PctView library should use BDE, and passes
 * no-BDE setup and DLL unloading through to the library. FigSelectDialog reads the flag and calls
 * SetNoBDE when it is false.
 */
using Valsano.DekiSpart;

namespace Valsano.DekiSpart.Drawing
{
    // 名前空間 PctView/PctLoad より先に x86Wrapper のプロパティを見つけるため、名前空間内に置く
    using static Valsano.DekiSpart.x86.x86Wrapper;

    public class PctViewDLL
    {
        public static bool UseBDE
        {
            get
            {
                return m_UseBDE;
            }
            set
            {
                m_UseBDE = value;
            }
        }
        /// <summary>
        /// Defaults to true, so SetNoBDE is called only after a caller sets UseBDE to false.
        /// </summary>
        private static bool m_UseBDE = true;

        /// <summary>
        /// BDEを使用しないように起動する
        /// </summary>
        public static void SetNoBDE()
        {
            PctView.SetNoBDE();
        }

        /// <summary>
        /// DLLをアンロードする
        /// </summary>
        public static void UnloadDLL()
        {
            PctView.UnloadDLL();
        }

    }
}
