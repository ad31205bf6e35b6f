/*
 * Loads the person list for a user folder as 人名マスタItem entries. The versioned file JinMei.Dat is
 * used when present, and Sokutei.mst, one name per line, only when it is not. Both are read as
 * Shift_JIS; with no file, or an unrecognised version line, the list is empty.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Valsano.DekiSpart.KojiBasalAttr
{
    public class 人名マスタManager
    {
        private string userPath;

        public 人名マスタManager() : this( KsEnvironment.GetLormedorPath() + @"\User" + @"\" )
        { }

        /// <summary>
        /// File names are appended directly to userPath, so it must end with a separator.
        /// </summary>
        public 人名マスタManager( string userPath )
        {
            this.userPath = userPath;
        }

        public List<人名マスタItem> Get人名マスタ()
        {
            List<人名マスタItem> defaultInfo = new List<人名マスタItem>();

            if( File.Exists( userPath + @"JinMei.Dat" ) )
            {
                StreamReader reader = new StreamReader( userPath + @"JinMei.Dat", Encoding.GetEncoding( "Shift_JIS" ) );
                string version = reader.ReadLine();
                // Only a first line equal to ver1.0, in any letter case, is read further; any
                // other first line gives an empty list.
                if( version != null && version.ToLower() == "ver1.0" )
                {
                    // The second line is the record count, parsed with int.Parse, which throws on
                    // non-numeric text. Each record is then nine lines in the order below; reading
                    // past the end leaves fields null.
                    int count = int.Parse( reader.ReadLine() );
                    for( int i = 0 ; i < count ; i++ )
                    {
                        人名マスタItem item = new 人名マスタItem();
                        item.氏名 = reader.ReadLine();
                        item.役職 = reader.ReadLine();
                        item.区分 = reader.ReadLine();
                        item.住所1 = reader.ReadLine();
                        item.住所2 = reader.ReadLine();
                        item.電話番号1 = reader.ReadLine();
                        item.電話番号2 = reader.ReadLine();
                        item.メールアドレス = reader.ReadLine();
                        item.備考 = reader.ReadLine();

                        defaultInfo.Add( item );
                    }
                }
                reader.Close();
            }
            else if( File.Exists( userPath + @"Sokutei.mst" ) )
            {
                StreamReader reader = new StreamReader( userPath + @"Sokutei.mst", Encoding.GetEncoding( "Shift_JIS" ) );
                // Each line becomes one 氏名; the other fields stay null.
                while( !reader.EndOfStream )
                {
                    人名マスタItem item = new 人名マスタItem();
                    item.氏名 = reader.ReadLine();

                    defaultInfo.Add( item );
                }
                reader.Close();
            }
            return defaultInfo;
        }
    }

    /// <summary>
    /// One person record; every field is a string that may be null.
    /// </summary>
    public class 人名マスタItem
    {
        public string 氏名;
        public string 役職;
        public string 区分;
        public string 住所1;
        public string 住所2;
        public string 電話番号1;
        public string 電話番号2;
        public string メールアドレス;
        public string 備考;
    }
}
