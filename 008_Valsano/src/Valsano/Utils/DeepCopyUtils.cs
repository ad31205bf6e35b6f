/*
 * Provides a DeepCopy extension that clones an object graph by a binary serialization round trip
 * through a memory stream. Types that implement IHasShallowCopyMember can then copy further
 * members onto the clone.
 */
#region  using 

using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

#endregion // using

namespace Valsano.Utils
{
	#region インターフェイス

	/// <summary>
	/// オブジェクトの深さコピーを行うインターフェイス。
	/// </summary>
	internal interface IHasShallowCopyMember
	{
	    /// <summary>
    	/// 指定されたオブジェクトに対して、自身の浅いコピーを行う。
    	/// </summary>
    	/// <param name="target">コピー先のオブジェクト</param>
		void ShallowCopyTo( object target );
	}

	#endregion // インターフェイス


	#region 拡張メソッドクラス

	/// <summary>
	/// 深さコピーを行うための拡張メソッド定義クラス。
	/// </summary>
	/// <remarks>
	/// C# 3.0 でないとコンパイル出来ないのでご注意を。
	/// </remarks>
	public static class DeepCopyUtils
	{
		/// <summary>
		/// 自身を深さコピーして返す。
		/// </summary>
		/// <typeparam name="T">自身の型</typeparam>
		/// <param name="target">自身</param>
		/// <returns>深さコピーの結果</returns>
		public static T DeepCopy<T>( this T target ) where T : class
		{
			T clone;
			BinaryFormatter formatter = new BinaryFormatter();
			MemoryStream memStream = new MemoryStream();
			try
			{
				// BinaryFormatter needs every object reachable from target to be serializable.
				// Otherwise Serialize throws and no clone is returned.
				formatter.Serialize( memStream, target );
				// The stream must be rewound before Deserialize reads it back.
				memStream.Position = 0;
				clone = (T)formatter.Deserialize( memStream );
				if ( clone is IHasShallowCopyMember )
				{
					((IHasShallowCopyMember)target).ShallowCopyTo( clone );
				}
			}
			finally
			{
				memStream.Close();
			}
			return clone;
		}
	}

	#endregion // 拡張メソッドクラス
}
