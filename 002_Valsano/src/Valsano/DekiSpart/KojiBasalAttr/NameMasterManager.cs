/*
 * Returns the lines of Sokutei.mst from a user folder, decoded as Shift_JIS, or an empty array
 * when the file does not exist.
 */
using System.IO;
using System.Text;

namespace Valsano.DekiSpart.KojiBasalAttr
{
    public class NameMasterManager
    {
        const string FILE_NAME = "Sokutei.mst";

        private string userPath;

        public NameMasterManager() : this(KsEnvironment.GetLormedorPath() + @"\User" + @"\")
           
        { }

        public NameMasterManager(string userPath)
        {
            this.userPath = userPath;
        }

        /// <summary>
        /// Joins folder and file name with no separator, so userPath must end with one.
        /// </summary>
        private string GetUserPath()
        {
            return this.userPath + FILE_NAME;
        }

        public string[] GetNameMst()
        {
            string path = GetUserPath();

            if( File.Exists( path ) )
            {
                return File.ReadAllLines( path, Encoding.GetEncoding( "shift_jis" ) );
            }

            return new string[0];
        }
    }
}
