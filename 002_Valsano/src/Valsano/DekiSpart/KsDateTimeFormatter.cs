/*
 * Formats a DateTime with a .NET custom format string, then post-processes the text. Leading zeros
 * of numbers become spaces, and the markers 和元号, 英元号 and ?? are replaced with the Japanese era
 * name, its converted short name, or the era year. Each marker conversion fills a Western-date
 * record and calls the native SeirekiToWareki through the x86 wrapper to get the era values.
 */
using System;
using System.Collections.Generic;
using static Valsano.DekiSpart.x86.x86Wrapper;
using Valsano.Utils;

namespace Valsano.DekiSpart
{
    public static class KsDateTimeFormatter
    {
        /// <summary>
        /// 簡単書式
        /// 0始まりの整数は、空白を入れて変換
        /// "和元号"と入力すると、和暦に自動切り替え
        /// "??"と入力すると、和暦の年に
        /// 
        /// STrFormatが英文字までしか受け付けないため(" "や"0"がうごかない)
        /// </summary>
        public static string GetStr(DateTime date, string ksFormat)
        {
            // ksFormat sits inside a composite format item, so it must not contain unescaped
            // braces. Characters that are not date specifiers, such as the markers handled below,
            // pass through unchanged.
            string datestr = string.Format("{0:" + ksFormat + "}", date);

            //始まりが0の数値は、半角スペースに変換
            //"10月 5日"とかで欲しい
            int idx = -1;
            while (true)
            {
                // The search resumes one past the previous hit, and a replacement keeps the
                // length, so idx stays valid. A '0' at the start or after a non-digit becomes a
                // space: "10月05日" becomes "10月 5日", while the 0 in "10" is kept because a digit
                // precedes it.
                idx = datestr.IndexOf('0', idx + 1);
                if (idx < 0) break;
                if (idx != 0)
                {
                    if (char.IsNumber(datestr[idx - 1]))
                    {
                        continue;
                    }
                }
                datestr = datestr.Remove(idx, 1);
                datestr = datestr.Insert(idx, " ");
            }

            //【和】【元】を、和元号に切り替える(漢字六文字だと無理だから)
            idx = datestr.IndexOf("和元号");
            // Only the first occurrence is replaced; the marker is three characters long, hence
            // idx + 3 for the tail.
            if (idx > -1)
            {
                KojiData.SEIREKI_RECORD rec1;
                rec1.Year = date.Year;
                rec1.Month = date.Month;
                rec1.Day = date.Day;

                KojiData.WAREKI_RECORD rec2;
                rec2.Gengou = "";
                rec2.Year = 0;
                rec2.Month = 0;
                rec2.Day = 0;
                x86.x86Wrapper.KojiData.SeirekiToWareki(rec1, ref rec2);
                string gengouStr = rec2.Gengou.ToString();

                string head = datestr.Remove(idx);
                string tail = datestr.Substring(idx + 3);
                datestr = head + gengouStr + tail;
            }

            //【英】【元】を、英元号に切り替える(漢字六文字だと無理だから)
            idx = datestr.IndexOf("英元号");
            if (idx > -1)
            {
                KojiData.SEIREKI_RECORD rec1;
                rec1.Year = date.Year;
                rec1.Month = date.Month;
                rec1.Day = date.Day;

                KojiData.WAREKI_RECORD rec2;
                rec2.Gengou = "";
                rec2.Year = 0;
                rec2.Month = 0;
                rec2.Day = 0;
                x86.x86Wrapper.KojiData.SeirekiToWareki(rec1, ref rec2);
                string gengouStr = rec2.Gengou.ToString();
                // If ConvertName returns nothing, the era name from SeirekiToWareki is used as is.
                string eshortname = KsWarekiManager.Instance.ConvertName(gengouStr, true);
                if (!string.IsNullOrEmpty(eshortname))
                {
                    gengouStr = eshortname;
                }

                string head = datestr.Remove(idx);
                string tail = datestr.Substring(idx + 3);
                datestr = head + gengouStr + tail;
            }

            //"??"を和暦の年に切り替える
            idx = datestr.IndexOf("??");
            // Only the first ?? is replaced, with the era year written without padding, e.g. year
            // 5 of an era gives "5".
            if (idx > -1)
            {
                KojiData.SEIREKI_RECORD rec1;
                rec1.Year = date.Year;
                rec1.Month = date.Month;
                rec1.Day = date.Day;

                KojiData.WAREKI_RECORD rec2;
                rec2.Gengou = "";
                rec2.Year = 0;
                rec2.Month = 0;
                rec2.Day = 0;
                x86.x86Wrapper.KojiData.SeirekiToWareki(rec1, ref rec2);
                string yearStr = rec2.Year.ToString();

                string head = datestr.Remove(idx);
                string tail = datestr.Substring(idx + 2);
                datestr = head + yearStr + tail;
            }

            return datestr;
        }
    }
}
