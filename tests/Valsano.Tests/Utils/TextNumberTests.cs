/*
 * Exercises text and number helpers with fixed inputs: expression evaluation in NumString, MathEx
 * rounding modes, survey-station sorting, era lookups, Shift_JIS byte-based string functions, and
 * XML dictionary and configuration round trips. It also covers loading an ini through
 * ApplicationEnvironment and the key-driven CalculatorUtility. File tests work inside a TempFolder
 * disposed by their using block. The calculator test follows the display through its event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Valsano.Utils;
using Valsano.Utils.Configuration;
using Valsano.Utils.XMLDic;
using Xunit;

namespace Valsano.Tests.Utils
{
    /// <summary>Job 9: number and text rules, dictionaries, configuration, TreeIni, calculator.</summary>
    public class TextNumberTests
    {
        [Theory]
        [InlineData("1+2*3", 7)]
        [InlineData("(1+2)*3", 9)]
        [InlineData("2^3+sqrt(16)", 12)]
        [InlineData("0x1F", 31)]
        [InlineData(" 10 / 4 ", 2.5)]
        public void NumString_EvaluatesExpressions(string text, double expected)
        {
            NumStringExpression.Errors err;
            // Results are compared to nine decimal places. The rows cover precedence (1+2*3 is 7),
            // parentheses, power with sqrt, a hex literal, and surrounding spaces.
            Assert.Equal(expected, new NumString(text).GetDouble(out err), 9);
            Assert.Equal(NumStringExpression.Errors.SUCCESS, err);
        }

        [Fact]
        public void NumString_ReportsSyntaxErrorAndToolsStopAtNonNumber()
        {
            NumStringExpression.Errors err;
            // A dangling operator only has to leave err other than SUCCESS; the exact error is not
            // checked.
            new NumString("1+*").GetDouble(out err);
            Assert.NotEqual(NumStringExpression.Errors.SUCCESS, err);
            int pos = 0;
            // StrToD reads 12.5 and stops at 'm', leaving pos at 4, the index of the first unread
            // character.
            Assert.Equal(12.5, NumStringTools.StrToD("12.5m", ref pos));
            Assert.Equal(4, pos);
        }

        [Theory]
        [InlineData(2.5, 3, 2, 2, 3)]
        [InlineData(-2.5, -3, -2, -2, -3)]
        [InlineData(3.5, 4, 4, 3, 4)]
        [InlineData(1.21, 1, 1, 1, 2)]
        public void MathEx_Rounding(double value, double halfAway, double halfEven, double truncate, double roundUp)
        {
            // 2.5 gives 3 away from zero but 2 to even, and -2.5 mirrors that. 3.5 gives 4 both
            // ways. 1.21 truncates to 1 and rounds up to 2, and -2.5 rounds up to -3, so rounding
            // up moves away from zero.
            Assert.Equal(halfAway, MathEx.RoundHalfAway(value, 0));
            Assert.Equal(halfEven, MathEx.RoundHalfEven(value, 0));
            Assert.Equal(truncate, MathEx.TruncateDecimals(value, 0));
            Assert.Equal(roundUp, MathEx.RoundUpDecimals(value, 0));
        }

        [Fact]
        public void SortUtility_SortsSurveyStationsByNumbers()
        {
            var list = new List<string> { "No.10+5", "No.9+20", "No.10", "No.9+3.5", "Ｎｏ．２" };
            // Station numbers compare as numbers (9 before 10), and the part after '+' as a second
            // number (3.5 before 20, none before +5). Full-width "Ｎｏ．２" ranks as 2, and passing
            // false reverses the order.
            list.Sort((a, b) => SortUtility.測点で並べ替え(a, b));
            Assert.Equal(new[] { "Ｎｏ．２", "No.9+3.5", "No.9+20", "No.10", "No.10+5" }, list);
            list.Sort((a, b) => SortUtility.測点で並べ替え(a, b, false));
            Assert.Equal(new[] { "No.10+5", "No.10", "No.9+20", "No.9+3.5", "Ｎｏ．２" }, list);
        }

        [Fact]
        public void KsWarekiManager_GivesEraAndYear()
        {
            // April 2000 is 平成 12. 7 January 1989 is still 昭和, whose range GetStartEnd gives as 25
            // December 1926 to that day.
            和暦年 y = KsWarekiManager.Instance.GetWarekiYear(new DateTime(2000, 4, 1));
            Assert.Equal("平成", y.元号);
            Assert.Equal(12, y.Year);
            Assert.Equal("昭和", KsWarekiManager.Instance.GetWarekiYear(new DateTime(1989, 1, 7)).元号);
            DateTime start, end;
            Assert.True(KsWarekiManager.Instance.GetStartEnd("昭和", out start, out end));
            Assert.Equal(new DateTime(1926, 12, 25), start);
            Assert.Equal(new DateTime(1989, 1, 7), end);
        }

        [Fact]
        public void StringUtility_ShiftJisBytesAndWidth()
        {
            // Lengths count Shift_JIS bytes: あ and い take 2 each and 'a' takes 1, so LenB is 5,
            // and 4 bytes hold exactly two full-width characters.
            Assert.Equal(5, StringUtility.LenB("あいa"));
            Assert.Equal("あい", StringUtility.LeftB("あいう", 4));
            Assert.Equal("いう", StringUtility.RightB("あいう", 4));
            Assert.Equal("ABC1", StringUtility.GetNarrowString("ＡＢＣ１"));
            int n;
            // A comma thousands separator is accepted, and text that isn't a number returns false
            // instead of throwing.
            Assert.True(StringUtility.StringToInt("1,234", out n));
            Assert.Equal(1234, n);
            Assert.False(StringUtility.StringToInt("abc", out n));
            // "m3" becomes the single ㎥ character while "cm3" stays as it is. For あ, byte 0 is a
            // lead byte and byte 1 a trail byte.
            Assert.Equal("㎥", StringUtility.ConvertUnitShift_JISToUniCode("m3"));
            Assert.Equal("cm3", StringUtility.ConvertUnitShift_JISToUniCode("cm3"));
            Assert.Equal(StringUtility._MBC_LEAD, StringUtility.GetNByteType("あa", 0));
            Assert.Equal(StringUtility._MBC_TRAIL, StringUtility.GetNByteType("あa", 1));
        }

        [Fact]
        public void XmlDictionaryAndXmlConfiguration_SaveAndLoad()
        {
            using (var tmp = new TempFolder())
            {
                string dicFile = tmp.File("dic.xml");
                // Half-width katakana keys survive the round trip along with the other entry.
                XMLDictionary.XmlSerialize(dicFile, new Dictionary<string, string> { { "ｷｰ", "値" }, { "k2", "v2" } });
                Dictionary<string, string> dic = XMLDictionary.XmlDeserialize<string, string>(dicFile);
                Assert.Equal("値", dic["ｷｰ"]);
                Assert.Equal(2, dic.Count);

                string confFile = tmp.File("conf.xml");
                var conf = new XmlConfiguration(confFile, "test");
                conf.WriteString("Window/Title", "題名");
                conf.WriteInteger("Window/Width", 640);
                conf.WriteDouble("Scale", 1.5);
                conf.WriteBoolean("Window/Max", true);
                // Values of four types written under slash paths must read back equal from a fresh
                // instance. A missing key returns the given default.
                Assert.True(conf.Save());
                var back = new XmlConfiguration(confFile, "test");
                Assert.True(back.Load());
                Assert.Equal("題名", back.ReadString("Window/Title", ""));
                Assert.Equal(640, back.ReadInteger("Window/Width", 0));
                Assert.Equal(1.5, back.ReadDouble("Scale", 0));
                Assert.True(back.ReadBoolean("Window/Max", false));
                Assert.Equal("none", back.ReadString("Window/Missing", "none"));
                // node 要素のない構成（コメントだけ）は読めないと答え、止まらない
                File.WriteAllText(confFile, "<configuration><!-- 空 --></configuration>");
                // Load runs on a worker with a 10-second limit, so a Load that never returns fails
                // the test instead of hanging the run.
                var load = System.Threading.Tasks.Task.Run(() => new XmlConfiguration(confFile, "test").Load());
                Assert.True(load.Wait(10000));
                Assert.False(load.Result);
            }
        }

        [Fact]
        public void ApplicationEnvironment_LoadsTitleVersionAndDateFromTreeIni()
        {
            using (var tmp = new TempFolder())
            {
                string ini = tmp.File("app.ini");
                // The ini is written in shift_jis with a ';' comment line and an empty
                // DispVersion. Title, Version and Date are read from their sections.
                File.WriteAllLines(ini, new[] { "; アプリ情報", "[Title]", "Title=工事管理", "[Version]", "Version=1.2.3", "DispVersion=", "Date=2024/05/01" },
                    System.Text.Encoding.GetEncoding("shift_jis"));
                var env = new ApplicationEnvironment();
                env.Load(ini);
                Assert.Equal("工事管理", env.Title);
                Assert.Equal("1.2.3", env.Version);
                Assert.Equal("2024/05/01", env.Date);
                Assert.Throws<FileNotFoundException>(() => env.Load(tmp.File("none.ini")));
            }
        }

        [Fact]
        public void CalculatorUtility_KeysGiveResults()
        {
            var calc = new CalculatorUtility();
            string shown = null;
            calc.ビュー描画イベント += v => shown = v;
            // Keys 1 and 2 enter 12. Pressing ÷ after 12 + 3 completes the pending sum and shows
            // 15. Then 4 and = gives 15 / 4 = 3.75.
            calc.actionNumber("1");
            calc.actionNumber("2");
            calc.actionOperator(Operator.Plus);
            calc.actionNumber("3");
            calc.actionOperator(Operator.Devide);
            Assert.Equal("15", shown);
            calc.actionNumber("4");
            calc.actionEqual();
            Assert.Equal("3.75", shown);
            calc.actionC();
            // Trace: 9 + 16, then √ shows 4, then = gives 9 + 4 = 13.
            calc.actionNumber("9");
            calc.actionOperator(Operator.Plus);
            calc.actionNumber("1");
            calc.actionNumber("6");
            calc.actionSqrt();   // √ は入力中の 16 にかかる
            Assert.Equal("4", shown);
            calc.actionEqual();
            Assert.Equal("13", shown);
            calc.actionC();
            // Trace: 5 − 3, then ± makes it 5 − (−3), so = gives 8.
            calc.actionNumber("5");
            calc.actionOperator(Operator.Minus);
            calc.actionNumber("3");
            calc.actionPlusMinus();   // ± も入力中の 3 にかかる
            calc.actionEqual();
            Assert.Equal("8", shown);
            // Calculate returns display text. Dividing by zero gives "0", and the 16-digit product
            // 9899999999999901 gives "E".
            Assert.Equal("0", calc.Calculate("1", "0", Operator.Devide));
            Assert.Equal("E", calc.Calculate("99999999999999", "99", Operator.Multiplication));
        }
    }
}
