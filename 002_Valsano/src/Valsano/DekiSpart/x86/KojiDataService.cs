/*
 * Runs inside the service host and exposes a native data library as strings, bytes and records.
 * Each string getter calls its native function twice: once with a null buffer to learn the size,
 * then again to fill a buffer of that capacity. The private `*Values` helpers pack loose arguments
 * into the record structs, call the matching public method and copy the record fields back out, so
 * both call styles share one native path.
 */
namespace Valsano.DekiSpart.x86
{
    using System;
    using System.ComponentModel.Composition;
    using System.ServiceModel;
    using System.Text;
    using Native;

    [Serializable]
    internal class KojiDataService : IKojiDataService
    {
        // 工事管理DLL
        public int GetKojiVersion()
        {
            // Returns the native version number unchanged.
            return KojiDataNative.GetKojiVersion();
        }

        public byte SetKojiFile(string fileName)
        {
            System.Text.StringBuilder fileNameSB = new StringBuilder(fileName);
            // The file name is copied into a builder; the native byte result is returned as is.
            return KojiDataNative.SetKojiFile(fileNameSB);
        }

        public string GetKojiBangou()
        {
            // The first call with a null buffer only returns a size. For example, if it returns
            // 12, the builder gets capacity 12 and the second call writes the text into it.
            int count = KojiDataNative.GetKojiBangou(null);
            System.Text.StringBuilder value = new StringBuilder(count);
            KojiDataNative.GetKojiBangou(value);
            return value.ToString();
        }

        public string GetKojiName1()
        {
            // Same two-call sizing as `GetKojiBangou`; if the text changes between the two calls,
            // the buffer size comes from the first call.
            int count = KojiDataNative.GetKojiName1(null);
            System.Text.StringBuilder value = new StringBuilder(count);
            KojiDataNative.GetKojiName1(value);
            return value.ToString();
        }

        public string GetKojiName2()
        {
            int count = KojiDataNative.GetKojiName2(null);
            System.Text.StringBuilder value = new StringBuilder(count);
            KojiDataNative.GetKojiName2(value);
            return value.ToString();
        }

        public string GetSekouPoint()
        {
            // Same null-then-fill pattern; the returned string is whatever the second call wrote.
            int count = KojiDataNative.GetSekouPoint(null);
            System.Text.StringBuilder value = new StringBuilder(count);
            KojiDataNative.GetSekouPoint(value);
            return value.ToString();
        }

        public string GetUkeoiName()
        {
            int count = KojiDataNative.GetUkeoiName(null);
            System.Text.StringBuilder value = new StringBuilder(count);
            KojiDataNative.GetUkeoiName(value);
            return value.ToString();
        }

        public string GetKantoku()
        {
            // Same two-call sizing. A size of 0 from the first call gives an empty-capacity
            // builder, which `StringBuilder` allows.
            int count = KojiDataNative.GetKantoku(null);
            System.Text.StringBuilder value = new StringBuilder(count);
            KojiDataNative.GetKantoku(value);
            return value.ToString();
        }

        public string GetShutyou()
        {
            int count = KojiDataNative.GetShutyou(null);
            System.Text.StringBuilder value = new StringBuilder(count);
            KojiDataNative.GetShutyou(value);
            return value.ToString();
        }

        public string GetShunin()
        {
            int count = KojiDataNative.GetShunin(null);
            System.Text.StringBuilder value = new StringBuilder(count);
            KojiDataNative.GetShunin(value);
            return value.ToString();
        }

        public string GetGenbadairi()
        {
            int count = KojiDataNative.GetGenbadairi(null);
            System.Text.StringBuilder value = new StringBuilder(count);
            KojiDataNative.GetGenbadairi(value);
            return value.ToString();
        }

        public string GetRosenName()
        {
            int count = KojiDataNative.GetRosenName(null);
            System.Text.StringBuilder value = new StringBuilder(count);
            KojiDataNative.GetRosenName(value);
            return value.ToString();
        }

        public string GetJimusyo()
        {
            // The last of the string getters, using the same two-call pattern.
            int count = KojiDataNative.GetJimusyo(null);
            System.Text.StringBuilder value = new StringBuilder(count);
            KojiDataNative.GetJimusyo(value);
            return value.ToString();
        }

        /// <summary>
        /// Copies the eight ref arguments into a `KOKI_RECORD`, lets `GetKouki` fill it, then
        /// writes the record back. The two `StringBuilder` arguments are appended to, not cleared,
        /// so any text they already held stays in front of the returned value, and their current
        /// text is also what the record starts with.
        /// </summary>
        private byte GetKoukiValues(ref StringBuilder AKouki1, ref int AKouki2, ref int AKouki3, ref int AKouki4, ref StringBuilder AKouki5, ref int AKouki6, ref int AKouki7, ref int AKouki8)
        {
            // 引数を構造体に
            KojiData.KOKI_RECORD kouki;
            // A new struct starts with every field at its default, and the assignments below then
            // fill in the caller's values.
            kouki = new KojiData.KOKI_RECORD();

            kouki.Start.Gengou = AKouki1.ToString();
            kouki.Start.Year = AKouki2;
            kouki.Start.Month = AKouki3;
            kouki.Start.Day = AKouki4;
            kouki.End.Gengou = AKouki5.ToString();
            kouki.End.Year = AKouki6;
            kouki.End.Month = AKouki7;
            kouki.End.Day = AKouki8;

            // Goes through the public `GetKouki` so both call styles reach the native routine the
            // same way.
            byte Result = this.GetKouki(ref kouki);

            // Fields are copied back whatever `Result` is, so on failure the outputs hold whatever
            // the record contains after the call.
            AKouki1.Append(kouki.Start.Gengou);
            AKouki2 = kouki.Start.Year;
            AKouki3 = kouki.Start.Month;
            AKouki4 = kouki.Start.Day;
            AKouki5.Append(kouki.End.Gengou);
            AKouki6 = kouki.End.Year;
            AKouki7 = kouki.End.Month;
            AKouki8 = kouki.End.Day;

            return Result;
        }

        /// <summary>
        /// 工期を返す。
        /// </summary>
        /// <param name="kouki">工期</param>
        /// <returns>TRUE： 成功</returns>
        public byte GetKouki(ref KojiData.KOKI_RECORD kouki)
        {
            // `kouki` is passed by reference so the native routine can fill it in place; the byte
            // is the native result.
            return KojiDataNative.GetKouki(ref kouki);
        }

        /// <summary>
        /// Builds a `WAREKI_RECORD` from the four inputs and converts it through `WarekiToSeireki`.
        /// The year, month and day of the filled `SEIREKI_RECORD` are copied into the ref outputs.
        /// </summary>
        private byte WarekiToSeirekiValues(String AWareki1, int AWareki2, int AWareki3, int AWareki4, ref int ASeireki1, ref int ASeireki2, ref int ASeireki3)
        {
            KojiData.WAREKI_RECORD wareki1 = new KojiData.WAREKI_RECORD();
            wareki1.Gengou = AWareki1;
            wareki1.Year = AWareki2;
            wareki1.Month = AWareki3;
            wareki1.Day = AWareki4;

            // Starts zeroed; it holds real values only if the native call writes them.
            KojiData.SEIREKI_RECORD seireki1 = new KojiData.SEIREKI_RECORD();

            byte Result = this.WarekiToSeireki(wareki1, ref seireki1);

            // Copied regardless of `Result`, so a failed conversion can hand back zeros.
            ASeireki1 = seireki1.Year;
            ASeireki2 = seireki1.Month;
            ASeireki3 = seireki1.Day;
            return Result;
        }

        /// <summary>
        /// 和暦を西暦に変換する。
        /// </summary>
        /// <param name="wareki">和暦</param>
        /// <param name="seireki">西暦</param>
        /// <returns>TRUE： 成功</returns>
        public byte WarekiToSeireki(KojiData.WAREKI_RECORD wareki, ref KojiData.SEIREKI_RECORD seireki)
        {
            // `wareki` goes in by value and only `seireki` is passed by reference, so the output
            // is the `seireki` record alone.
            return KojiDataNative.WarekiToSeireki(wareki, ref seireki);
        }

        /// <summary>
        /// The reverse of `WarekiToSeirekiValues`: three ints go in as a `SEIREKI_RECORD`, and the
        /// converted record's fields come back. The returned text is appended to `AWareki1` rather
        /// than replacing its contents.
        /// </summary>
        private byte SeirekiToWarekiValues(int ASeireki1, int ASeireki2, int ASeireki3, ref StringBuilder AWareki1, ref int AWareki2, ref int AWareki3, ref int AWareki4)
        {
            KojiData.WAREKI_RECORD wareki1 = new KojiData.WAREKI_RECORD();
            KojiData.SEIREKI_RECORD seireki1 = new KojiData.SEIREKI_RECORD();
            seireki1.Year = ASeireki1;
            seireki1.Month = ASeireki2;
            seireki1.Day = ASeireki3;

            // Calls the public `SeirekiToWareki` so the native path is shared.
            byte Result = this.SeirekiToWareki(seireki1, ref wareki1);

            AWareki1.Append(wareki1.Gengou);
            AWareki2 = wareki1.Year;
            AWareki3 = wareki1.Month;
            AWareki4 = wareki1.Day;

            return Result;
        }

        /// <summary>
        /// 西暦を和暦に変換する。
        /// </summary>
        /// <param name="seireki">西暦</param>
        /// <param name="wareki">和暦</param>
        /// <returns>TRUE： 成功</returns>
        public byte SeirekiToWareki(KojiData.SEIREKI_RECORD seireki, ref KojiData.WAREKI_RECORD wareki)
        {
            // `seireki` goes in by value and `wareki` receives the result by reference.
            return KojiDataNative.SeirekiToWareki(seireki, ref wareki);
        }
    }
}
