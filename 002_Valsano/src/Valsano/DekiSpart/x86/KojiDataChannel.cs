/*
 * Implements IKojiDataWrapper and three smaller wrapper interfaces by forwarding to native
 * classes. SetKojiFile hands a file name to KojiDataNative, and the getters after it take no file
 * argument. Each string getter calls its native function twice, first with null for the length and
 * then with a builder of that capacity. The record methods pass structs in by value and out by
 * reference and return the native byte result unchanged.
 */
using System;
using System.Text;
using Valsano.Utils;
using Valsano.Drawing;
using Valsano.Data;
using Native;
using ServiceClients;

namespace Valsano.DekiSpart.x86
{
	[Serializable]
	internal class KojiDataChannel : IKojiDataWrapper
	{
		public KojiDataChannel()
		{
		}

		/// <summary>
		/// The byte result is returned unchanged; a null fileName reaches the DLL as an empty
		/// string.
		/// </summary>
		public byte SetKojiFile(string fileName)
		{
			StringBuilder fileNameSb = new StringBuilder(fileName);
			return KojiDataNative.SetKojiFile(fileNameSb);
		}

		public int GetKojiVersion()
		{
			return KojiDataNative.GetKojiVersion();
		}

		public string GetKojiBangou()
		{
			// A length of 0 gives an empty builder and an empty result; a negative length makes
			// the StringBuilder constructor throw ArgumentOutOfRangeException.
			int length = KojiDataNative.GetKojiBangou(null);
			StringBuilder data = new StringBuilder(length);
			KojiDataNative.GetKojiBangou(data);
			return data.ToString();
		}

		public string GetKojiName1()
		{
			int length = KojiDataNative.GetKojiName1(null);
			StringBuilder data = new StringBuilder(length);
			KojiDataNative.GetKojiName1(data);
			return data.ToString();
		}

		public string GetKojiName2()
		{
			int length = KojiDataNative.GetKojiName2(null);
			StringBuilder data = new StringBuilder(length);
			KojiDataNative.GetKojiName2(data);
			return data.ToString();
		}

		public string GetSekouPoint()
		{
			int length = KojiDataNative.GetSekouPoint(null);
			StringBuilder data = new StringBuilder(length);
			KojiDataNative.GetSekouPoint(data);
			return data.ToString();
		}

		public string GetUkeoiName()
		{
			int length = KojiDataNative.GetUkeoiName(null);
			StringBuilder data = new StringBuilder(length);
			KojiDataNative.GetUkeoiName(data);
			return data.ToString();
		}

		public string GetKantoku()
		{
			int length = KojiDataNative.GetKantoku(null);
			StringBuilder data = new StringBuilder(length);
			KojiDataNative.GetKantoku(data);
			return data.ToString();
		}

		public string GetShutyou()
		{
			int length = KojiDataNative.GetShutyou(null);
			StringBuilder data = new StringBuilder(length);
			KojiDataNative.GetShutyou(data);
			return data.ToString();
		}

		public string GetShunin()
		{
			int length = KojiDataNative.GetShunin(null);
			StringBuilder data = new StringBuilder(length);
			KojiDataNative.GetShunin(data);
			return data.ToString();
		}

		public string GetGenbadairi()
		{
			int length = KojiDataNative.GetGenbadairi(null);
			StringBuilder data = new StringBuilder(length);
			KojiDataNative.GetGenbadairi(data);
			return data.ToString();
		}

		public string GetRosenName()
		{
			int length = KojiDataNative.GetRosenName(null);
			StringBuilder data = new StringBuilder(length);
			KojiDataNative.GetRosenName(data);
			return data.ToString();
		}

		public string GetJimusyo()
		{
			int length = KojiDataNative.GetJimusyo(null);
			StringBuilder data = new StringBuilder(length);
			KojiDataNative.GetJimusyo(data);
			return data.ToString();
		}

		public byte GetKouki(ref KojiData.KOKI_RECORD kouki)
		{
			// kouki is passed by reference, so the native side fills the caller's record in place.
			return KojiDataNative.GetKouki(ref kouki);
		}

		public byte WarekiToSeireki(KojiData.WAREKI_RECORD wareki, ref KojiData.SEIREKI_RECORD seireki)
		{
			// The source record goes in by value and the result comes back through the ref
			// parameter; SeirekiToWareki does the same in the other direction.
			return KojiDataNative.WarekiToSeireki(wareki, ref seireki);
		}

		public byte SeirekiToWareki(KojiData.SEIREKI_RECORD seireki, ref KojiData.WAREKI_RECORD wareki)
		{
			return KojiDataNative.SeirekiToWareki(seireki, ref wareki);
		}
	}

	[Serializable]
	internal class Ks3DIllustChannel : IKs3DIllustWrapper
	{
		public Ks3DIllustChannel()
		{
		}

		public int Ks3DIllustExecute(int mode, StringBuilder outputDirectory)
		{
			// The caller's builder is passed as is, so its capacity is whatever the caller gave it
			// and the native call sees that same instance.
			return Ks3DIllustNative.Ks3DIllustExecute(mode, outputDirectory);
		}
	}

	[Serializable]
	internal class KsCvUtilsChannel : IHaspKeyCheck
	{
		public KsCvUtilsChannel()
		{
		}

		public void Load()
		{
			// The only effect is the native call itself. If this is the first call into
			// KsCvUtilsNative, it makes the runtime load that native library, so a missing DLL
			// shows up here.
			KsCvUtilsNative.DoNothing();
		}

		public int KeyCheck()
		{
			return KsCvUtilsNative.KeyCheck();
		}

		public int CheckProtect(string prgID, string caption1, string caption2, int codeHigh)
		{
			// All three strings become builders, with null turned into an empty string; codeHigh
			// and the int result pass through unchanged.
			return KsCvUtilsNative.CheckProtect(new StringBuilder(prgID), new StringBuilder(caption1), new StringBuilder(caption2), codeHigh);
		}

		public int HASPUseAppName(int useFlg, string appNeme)
		{
			return KsCvUtilsNative.HASPUseAppName(useFlg, new StringBuilder(appNeme));
		}

		public int SetSystemPath(string systemPath)
		{
			return KsCvUtilsNative.SetSystemPath(new StringBuilder(systemPath));
		}

		public bool InputtedKeycode(string section, string seed)
		{
			return KsCvUtilsNative.InputtedKeycode(new StringBuilder(section), new StringBuilder(seed));
		}

		public void RestoreHASPUseAppName()
		{
			KsCvUtilsNative.RestoreHASPUseAppName();
		}
	}
}
