/*
 * Holds one static list of IPlugInKojiBasalAttr plug-ins, shared by the whole process.
 */
using System.Collections.Generic;

namespace Valsano.DekiSpart.KojiBasalAttr
{
    public static class KojiBasalAttrPlugInManager
    {
        public static List<IPlugInKojiBasalAttr> PlugInKojiBasalAttrList = new List<IPlugInKojiBasalAttr>();
    }
}
