/*
 * Uses the same lazy single-instance pattern as KSSRDataUtils, but for
 * Valsano.KSSafetyReport.Forms.dll and IKSSRFormUtils. Its one method forwards a membership check,
 * with a wait animation and an owner window, to the resolved plugin.
 */
using System.Windows.Forms;
using Valsano.Data.Utils;
using Valsano.Utils;

namespace Valsano.DekiSpart.KSSafetyReport
{
    public class KSSRFormUtils : KSSRBaseUtils<IKSSRFormUtils>
    {
        static KSSRFormUtils Myobject = null;

        public static KSSRFormUtils Instance
        {
            get
            {
                if (Myobject == null)
                    Myobject = new KSSRFormUtils();
                return Myobject;
            }
        }

        private KSSRFormUtils()
            : base(@"Valsano.KSSafetyReport.Forms.dll")
        { }

        public bool CheckDekispartMember(IWaitAnimation waitAnimation, IWin32Window owner)
        {
            return m_Utils.CheckDekispartMember(waitAnimation, owner);
        }
      
    }
}
