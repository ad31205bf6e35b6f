/*
 * Holds a name and telephone number as public strings that start empty, not null.
 */
using System;
using Valsano.Utils;
using Valsano.Utils.Text;
using Valsano.Utils.Configuration;

namespace Valsano.DekiSpart.KojiBasalAttr
{
    /// <summary>
    /// インスティテューション
    /// </summary>
    public class Institution
    {
        public String Name = "";
        public String TelephoneNumber = "";
    }
}
