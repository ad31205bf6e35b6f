using System;
using System.IO;
using System.Xml;
using Valsano.Data;
using Valsano.Utils;
using Valsano.Utils.Drawing;
using Valsano.Utils.KPD;
using Valsano.Utils.TreeIni;
using Valsano.Utils.UndoRedo;
using Xunit;

namespace Valsano.Tests.Utils
{
    /// <summary>Rules the file jobs rest on: node tree, dates, TreeIni paths, file helpers, kana, undo.</summary>
    public class DataModelTests
    {
        [Fact]
        public void KsNodeDataItem_LinksChildrenInOrderAndUnlinks()
        {
            var root = new KPDRootTaskItem("root", 0);
            KPDTaskItem a = new KPDTaskItem("a", 1, 0), b = new KPDTaskItem("b", 2, 0), c = new KPDTaskItem("c", 3, 0);
            root.AddLast(a);
            root.AddLast(b);
            root.AddLast(c);
            Assert.Same(a, root.Child);
            Assert.Same(c, root.Last);
            Assert.Same(a, b.Prev);
            Assert.Same(root, b.Parent);

            b.InitializeLink();
            Assert.Same(c, a.Next);
            Assert.Same(a, c.Prev);
            Assert.Null(b.Parent);

            c.Name = "find";
            a.AddLast(b);
            b.Name = "find";
            Assert.Same(b, root.FindItem("find"));
            Assert.Same(c, root.FindItem("find", b));

            Assert.Throws<ArgumentException>(() => root.AddLast(new KPDRootTaskItem()));
            root.RemoveAllChild();
            Assert.Null(root.Child);
            Assert.Null(a.Parent);
        }

        [Fact]
        public void KsDateData_ComparesCountsAndDetectsDuplicateHolidays()
        {
            KsDateData d1 = new KsDateData(2024, 4, 1), d10 = new DateTime(2024, 4, 10, 13, 0, 0);
            Assert.Equal(9, d10 - d1);
            Assert.Equal(new KsDateData(2024, 3, 31), d1 - 1);
            Assert.True(d1 < d10 && d10 >= d1 && (d1 + 9) == d10);
            Assert.True(new KsDateData(2024, 4, 5).InRenge(d1, d10));
            Assert.False(new KsDateData(2024, 4, 11).InRenge(d1, d10));

            var bar = new KPDBarItem(d1, d10);
            bar.休日リスト.Add(new KsDateData(2024, 4, 7));
            Assert.Throws<InvalidOperationException>(() => bar.休日リスト.Add(new DateTime(2024, 4, 7)));
            Assert.Equal(9, bar.WorkCount);
            Assert.Throws<InvalidOperationException>(() => new KPDBarItem(d10, d1));
        }

        [Fact]
        public void TreeIniFile_ReadsNestedSectionsAsNodesAndItems()
        {
            using (var tmp = new TempFolder())
            {
                string file = tmp.File("result.ini");
                File.WriteAllLines(file, new[] { "[SelectFiles\\Count]", "FileCount=2", "[SelectFiles\\File1]", "FileName = C:\\データ\\a.xls" },
                    System.Text.Encoding.GetEncoding("shift_jis"));
                var ini = new TreeIniFile();
                Assert.True(ini.LoadFromFile(file));
                var node = (TreeIniNode)ini.GetChild("SelectFiles\\File1\\");
                var item = (TreeIniItem)node.GetChild("FileName");
                Assert.Equal("C:\\データ\\a.xls", item.GetData());
                Assert.Equal("SelectFiles\\File1\\FileName", item.GetPath());
                Assert.Equal(3, item.GetLevel());
                Assert.Equal("2", ini.ReadString("SelectFiles\\Count", "FileCount", ""));
                Assert.Equal("x", ini.ReadString("SelectFiles\\File2", "FileName", "x"));
                Assert.Null(ini.GetChild("SelectFiles\\File2\\"));
                Assert.False(new TreeIniFile().LoadFromFile(tmp.File("none.ini")));
            }
        }

        [Fact]
        public void FileUtility_UniqueNamesGzipXmlLockAndPeHeader()
        {
            using (var tmp = new TempFolder())
            {
                string a = tmp.File("a.txt");
                Assert.Equal(a, FileUtility.GetUniqueFileName(a));
                File.WriteAllText(a, "");
                Assert.Equal(tmp.File("a(1).txt"), FileUtility.GetUniqueFileName(a));

                var doc = new XmlDocument();
                doc.LoadXml("<工事 名称=\"道路\"/>");
                string gz = tmp.File("info.gz");
                FileUtility.CompressGZipXMLFile(doc, gz, tmp.Path);
                var back = new XmlDocument();
                FileUtility.DecompressGZipXMLFile(gz, back, tmp.Path);
                Assert.Equal("道路", back.DocumentElement.GetAttribute("名称"));
                Assert.Equal(2, Directory.GetFiles(tmp.Path).Length);

                FileStream lck = FileUtility.CreateLockFile(a);
                Assert.Throws<IOException>(() => new FileStream(a + ".lock", FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
                FileUtility.UnLockFile(a, lck);
                Assert.False(File.Exists(a + ".lock"));

                Assert.True(FileUtility.Is32BitApplication(typeof(FileUtility).Assembly.Location));
                Assert.True(FileUtility.CheckFullAccessFolder(tmp.Path));
                Assert.True(FileUtility.DeleteFile(tmp.File("none")));
            }
        }

        [Theory]
        [InlineData("ｶﾞｽｺﾝﾛ", "ガスコンロ")]
        [InlineData("ﾊﾟﾋﾟﾌﾟﾍﾟﾎﾟ", "パピプペポ")]
        [InlineData("ｳﾞｧｲｵﾘﾝ｡", "ヴァイオリン。")]
        [InlineData("A1ｱ全角", "A1ア全角")]
        public void ChgZenKana_WidensHalfWidthKanaOnly(string text, string expected)
        {
            Assert.Equal(expected, 電子納品StringUtility.ChgZenKana(text));
        }

        [Fact]
        public void UROObjectProperty_ChangesUndoesAndRedoesPropertyValues()
        {
            var items = new[] { new KPDResourceItem("a", KPDResourceGroup.労務), new KPDResourceItem("b", KPDResourceGroup.機械) };
            UROObjectProperty op = UROObjectProperty.変更(items, "単位", "人");
            Assert.Equal(new[] { "人", "人" }, new[] { items[0].単位, items[1].単位 });
            op.Undo();
            Assert.Equal(new[] { "", "" }, new[] { items[0].単位, items[1].単位 });
            op.Redo();
            Assert.Equal("人", items[1].単位);
        }

        [Fact]
        public void GDICommentUtils_ConvertsParamsAndDropsUnconvertible()
        {
            const string comment = "<params><Til>T</Til><W>12</W><Pt0>3</Pt0><Pt1>x</Pt1><Pt2>5</Pt2></params>";
            Assert.Equal(12, GDICommentUtils.GetParamValue<int>(comment, "W"));
            Assert.Null(GDICommentUtils.GetParamValue<int>(comment, "H"));
            Assert.Equal(new[] { 3, 5 }, GDICommentUtils.GetParamArray<int>(comment, "Pt"));
        }
    }
}
