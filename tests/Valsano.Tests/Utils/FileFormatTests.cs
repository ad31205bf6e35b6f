/*
 * Round-trips the schedule, cost, CSV and SIMA file formats through temporary folders. Each test
 * writes input with the library or with literal lines, reads it back through the matching reader,
 * and checks the rebuilt tree or fields. Cost files place each row in the tree by which of the
 * first four columns holds its name. Quoted numbers with thousands separators are parsed as
 * numbers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using Valsano.Utils;
using Valsano.Utils.CSV;
using Valsano.Utils.KPD;
using Valsano.Utils.KSD;
using Valsano.Utils.KSDX;
using Valsano.Utils.SIMA;
using Xunit;

namespace Valsano.Tests.Utils
{
    /// <summary>Jobs 3 to 6: KPD, KSD, KSDX, CSV and SIMA files.</summary>
    public class FileFormatTests
    {
        [Fact]
        public void Kpd_SaveThenLoad_KeepsTreeAttributesResourcesAndBars()
        {
            using (var tmp = new TempFolder())
            {
                var kpd = new KPDFile();
                kpd.RootTask.工種名 = "工事";
                kpd.Is金額で出来高計算 = true;
                // The tree is root, then 土工 with one resource and one bar, then its child 掘削.
                // Attributes are set before the nodes are attached.
                var work = new KPDTaskItem("土工", 0, 0);
                work.TaskAttribute.単位 = "m3";
                work.TaskAttribute.数量 = 12.5;
                work.TaskAttribute.計画開始日 = new DateTime(2024, 4, 1);
                work.TaskAttribute.計画終了日 = new DateTime(2024, 4, 10);
                work.ResourceItems.Add(new KPDResourceItem("バックホウ", KPDResourceGroup.機械) { 計画数量 = 3 });
                // April 1 to 5 inclusive gives a WorkCount of 5 after reloading.
                work.計画バーデータリスト.Add(new KPDBarItem(new DateTime(2024, 4, 1), new DateTime(2024, 4, 5)));
                kpd.RootTask.AddLast(work);
                work.AddLast(new KPDTaskItem("掘削", 0, 0));

                string file = tmp.File("積算.xml");
                Assert.True(kpd.SaveToFile(file));

                var back = new KPDFile();
                Assert.True(back.LoadFromFile(file));
                Assert.True(back.Is金額で出来高計算);
                Assert.Equal("工事", back.RootTask.工種名);
                KPDTaskItem w = back.RootTask.Child;
                Assert.Equal("土工", w.工種名);
                Assert.Equal(12.5, w.TaskAttribute.数量);
                Assert.Equal(new DateTime(2024, 4, 10), (DateTime)w.TaskAttribute.計画終了日);
                Assert.Equal("バックホウ", w.ResourceItems[0].名称);
                Assert.Equal(3, w.ResourceItems[0].計画数量);
                Assert.Equal(5, w.計画バーデータリスト[0].WorkCount);
                Assert.Equal("掘削", w.Child.工種名);
                // Only one task was added under the root, so it has no next sibling.
                Assert.Null(w.Next);
            }
        }

        [Fact]
        public void Ksd_Load_BuildsTaskTreeFromLevelColumns()
        {
            using (var tmp = new TempFolder())
            {
                string src = tmp.File("a.ksd");
                // After the header, a row's name column sets its level: 費目, 工種, 種別 or 細別. The 人工
                // row fills the 山積山崩項目 column, and "短い行,," has fewer columns than the header.
                File.WriteAllLines(src, new[]
                {
                    "費目,工種,種別,細別,業者名,山積山崩項目,要素,単位,数量,単価,金額,摘要1,摘要2,日進量,工数",
                    "現場A,本工事,,,,,,式,1,,\"1,000\",,,,",
                    "直接工事費,,,,,,,,,,,,,,",
                    ",土工,,,,,,,,,,,,,",
                    ",,,掘削,山田建設,,1,m3,\"1,234.5\",800,\"987,600\",メモ,,50,24.69",
                    ",,,,,人工,2,人,3,,,,,,",
                    "短い行,,",
                }, Encoding.Default);

                var ksd = new KSDFile();
                Assert.True(ksd.LoadFromFile(src));
                Task root = ksd.Root;
                Assert.Equal("現場A", root.Name);
                // "1,000" is read as 1000 despite the comma.
                Assert.Equal(1000, root.AnAmount);
                // root[0] is the 直接工事費 row, and its first child 土工 is a Work.
                Task work = root[0][0];
                Assert.Equal(TaskTypes.Work, work.Type);
                // 掘削 sits in the 細別 column with the 種別 column empty, so its parent is an empty
                // task.
                Task cut = work[0][0];
                Assert.True(cut.Parent.IsEmpty);
                Assert.Equal(TaskTypes.SubDivision, cut.Type);
                Assert.Equal("掘削", cut.Name);
                Assert.Equal(1234.5, cut.Quantity);
                Assert.Equal(987600, cut.AnAmount);
                // The 人工 row becomes a Mount child of 掘削.
                Assert.Equal(TaskTypes.Mount, cut[0].Type);
                Assert.Equal("人工", cut[0].Name);
                // The root still has one child after loading every row.
                Assert.Equal(1, root.Count);
            }
        }

        [Fact]
        public void Ksd_Save_ReplacesAnExistingFileAndLoadsBack()
        {
            // SaveToFile は既存ファイルを PathString.IsFileExists（kernel32 FindFirstFile のスタンドイン）で見て消してから書く
            using (var tmp = new TempFolder())
            {
                var name = new PathString("b.txt");
                name.SetExt(".ksd");   // フォルダのない名前でも拡張子だけ差し替わる
                Assert.Equal("b.ksd", name.Path);
                string src = tmp.File("a.ksd"), saved = tmp.File("b.ksd");
                File.WriteAllLines(src, new[]
                {
                    "費目,工種,種別,細別,業者名,山積山崩項目,要素,単位,数量,単価,金額,摘要1,摘要2,日進量,工数",
                    "現場A,本工事,,,,,,式,1,\"1,000\",\"1,000\",,,,",
                    "直接工事費,,,,,,,,,,,,,,",
                    ",土工,,,,,,,,,,,,,",
                    ",,,掘削,山田建設,,1,m3,\"1,234.5\",800,\"987,600\",メモ,,50,24.69",
                    ",,,盛土,佐藤組,,1,m3,3600,,,,,1200,",
                }, Encoding.Default);
                // The 5000 x's fill the target first, so the final check proves the file was fully
                // replaced and not partly overwritten.
                File.WriteAllText(saved, new string('x', 5000));
                var ksd = new KSDFile();
                Assert.True(ksd.LoadFromFile(src));
                Assert.True(ksd.SaveToFile(saved));
                var back = new KSDFile();
                Assert.True(back.LoadFromFile(saved));
                Assert.Equal("現場A", back.Root.Name);
                Assert.Equal(1000, back.Root.UnitPrice);
                // The path is root, 直接工事費, 土工, the empty 種別 task, then 掘削; the next sibling is 盛土.
                Assert.Equal(1234.5, back.Root[0][0][0][0].Quantity);
                // 日進量は "1,200", で保存される（引用符付きの欄の後の空の工数）
                Assert.Equal(1200, back.Root[0][0][0][1].QuantityOfDay);
                Assert.DoesNotContain("xxx", File.ReadAllText(saved, Encoding.Default));
            }
        }

        [Fact]
        public void Ksdx_CsvImportThenSave_WritesEncryptedXmlThatStreamLoadCannotOpenWithoutKeyFile()
        {
            // The environment is set before any KSDX work.
            LormedorEnvironmentWrapper.SetEnvironment(new LormedorEnvironment());
            using (var tmp = new TempFolder())
            {
                string csv = tmp.File("in.csv");
                File.WriteAllLines(csv, new[] { "見出し,,,", "土工,,m3,", ",掘削,m3,\"1,200\"", ",盛土,m3,300" }, Encoding.Default);
                var ksdx = new KSDXFile();
                // The four names map the columns to levels, unit and quantity. Row index 0, the
                // 見出し line, does not become a task.
                Assert.True(ksdx.LoadFromCSVFile(csv, new[] { "階層1", "階層2", "単位", "数量" }, new[] { 0 }));
                KSDXTaskItem earth = ksdx.ルート工種.Child;
                Assert.Equal("土工", earth.工種名);
                Assert.Equal(new[] { "掘削", "盛土" }, new[] { earth.Child.工種名, earth.Child.Next.工種名 });
                // "1,200" parses to 1200, and the 階層2 column gives level 2.
                Assert.Equal(1200, earth.Child.工種属性.数量);
                Assert.Equal(2, earth.Child.工種レベル);

                string file = tmp.File("out.ksdx");
                Assert.True(ksdx.SaveToFile(file, ksdx.ルート工種));
                byte[] written = File.ReadAllBytes(file);
                // The first byte is not '<', so the saved file is not plain XML. Decrypting it
                // with Crypt gives a document whose root element is 工種データ.
                Assert.NotEqual((byte)'<', written[0]);
                byte[] plain;
                KSDXFile.Crypt(written, out plain, "KSDX_FILE_PASSWORD_PLACEHOLDER", true);
                var doc = new XmlDocument();
                doc.Load(new MemoryStream(plain));
                Assert.Equal("工種データ", doc.DocumentElement.Name);

                // 読込の鍵は Common Files\KSDX の鍵ファイルにある（ここには無い）
                using (var stream = File.OpenRead(file))
                    Assert.ThrowsAny<IOException>(() => new KSDXFile().LoadFromStream(stream));
            }
        }

        [Fact]
        public void Csv_WriterAndReader_RoundTripQuotesCommasAndEmptyFields()
        {
            using (var tmp = new TempFolder())
            {
                string file = tmp.File("a.csv");
                // Disposing the writer before the reader opens the file ensures both lines are
                // written.
                using (var w = new CSVWriter(file))
                {
                    w.WriteLine(new[] { "a,b", "say \"hi\"", "", "x" });
                    w.WriteLine(new List<string> { "2行目", "", "3" });
                }
                using (var r = new CSVReader(file))
                {
                    // Commas, quotes and empty fields come back unchanged, whether the row was
                    // written from an array or from a List.
                    Assert.Equal(new[] { "a,b", "say \"hi\"", "", "x" }, r.ReadFields());
                    Assert.Equal(new[] { "2行目", "", "3" }, r.ReadFields());
                    Assert.True(r.EndOfData);
                }
            }
        }

        /// <summary>
        /// A trailing comma yields a final empty field. Doubled quotes inside a quoted field become
        /// one quote.
        /// </summary>
        [Theory]
        [InlineData("a,,b", new[] { "a", "", "b" })]
        [InlineData("\"a\"\"b\",c", new[] { "a\"b", "c" })]
        [InlineData("a,", new[] { "a", "" })]
        public void Csv_ReadCSVLine_SplitsFields(string line, string[] expected)
        {
            Assert.Equal(expected, CSVReader.ReadCSVLine(line));
        }

        [Fact]
        public void Sima_Reader_ReadsRecordsLineByLine()
        {
            using (var tmp = new TempFolder())
            {
                string file = tmp.File("a.sim");
                // Every record ends with a comma, yet G00 reads back as three fields, so the empty
                // last field is dropped, unlike in the CSV reader.
                File.WriteAllLines(file, new[] { "G00,01,測量,", "A01,1,P1,100.000,200.000,10.5,", "A99," }, Encoding.Default);
                using (var sima = new SIMAReader(file))
                {
                    Assert.Equal(new[] { "G00", "01", "測量" }, sima.ReadFields());
                    // The fourth field of the A01 record is the first coordinate, kept as text.
                    Assert.Equal("100.000", sima.ReadFields()[3]);
                    Assert.Equal("A99", sima.ReadFields()[0]);
                    Assert.True(sima.EndOfData);
                    sima.Close();   // using の Dispose が後から呼ばれても例外にならない
                }
            }
        }
    }
}
