using System.Text;
using Valsano.Win32;

namespace LorbeTra.Common
{
	/// <summary>
	/// INIファイルの値にアクセスするためのユーティリティ
	/// </summary>
	public class IniFIle
	{

		/// <summary>
		/// INIファイルから文字列を読み込む
		/// </summary>
		/// <param name="fileName">INIファイルのパス</param>
		/// <param name="appName">セクション名</param>
		/// <param name="keyName">キー名</param>
		/// <param name="defaultValue">キーが空またはセクションが存在しないときのデフォルト値</param>
		/// <param name="size">読み込み時のバッファサイズ</param>
		public static string GetString(string fileName, string appName, string keyName, string defaultValue = null, int size = 1024)
		{
			// The buffer holds size characters including the terminating null, so a value longer
			// than size-1 comes back cut short with no error.
			var sb = new StringBuilder( size );
			// The return count is ignored, so a missing key with a null default yields an empty
			// string rather than null.
			Kernel32DLL.GetPrivateProfileString(appName, keyName, defaultValue, sb, ( uint )size, fileName );
			return sb.ToString();
		}

		/// <summary>
		/// INIファイルから整数を読み込む
		/// </summary>
		/// <param name="fileName">INIファイルのパス</param>
		/// <param name="appName">セクション名</param>
		/// <param name="keyName">キー名</param>
		/// <param name="defaultValue">キーが空またはセクションが存在しないときのデフォルト値</param>
		public static int GetInt( string fileName, string appName, string keyName, int defaultValue = int.MinValue )
		{
			int result;
			// No default is passed down, so a missing key reads as empty, fails to parse and gives
			// defaultValue, as does any non-numeric text.
			return int.TryParse( GetString( fileName, appName, keyName ), out result ) ? result : defaultValue;
		}
	}
}
