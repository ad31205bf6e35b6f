using Valsano.DekiSpart;
using Valsano.DekiSpart.x86.x86Wrapper;

namespace Valsano.DekiSpart.Drawing
{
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
        /// True by default, so SetNoBDE runs only after a caller sets UseBDE to false.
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
