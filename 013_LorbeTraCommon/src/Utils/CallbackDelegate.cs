/*
 * Declares a download callback delegate that takes an int and returns bool, and an empty class.
 */
namespace LorbeTra.Common.Utils
{
	public delegate bool DownloadCallbackDelegate(int AReceveSize);

	public class CallbackDelegate
	{
	}
}
