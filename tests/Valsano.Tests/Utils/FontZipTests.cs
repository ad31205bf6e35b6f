/*
 * Checks two utilities on real files. TTCUtils splits a TrueType collection into separate TTF
 * files that each load as one font family. ZipFileUtils compresses a folder tree with non-ASCII
 * names and extracts it again, with and without a password. Each test works inside a TempFolder
 * that is deleted when its using block ends.
 */
using System.Drawing;
using System.IO;
using Valsano.Utils;
using Xunit;

namespace Valsano.Tests.Utils
{
    /// <summary>Jobs 7 and 8: TrueType collection split and zip files.</summary>
    public class FontZipTests
    {
        /// <summary>Debian の fonts-wqy-microhei が入れる TrueType コレクション</summary>
        private const string TtcFile = "/usr/share/fonts/truetype/wqy/wqy-microhei.ttc";

        [Fact]
        public void TtcUtils_SplitsCollectionIntoLoadableTtfFiles()
        {
            // The font test depends on a collection at a fixed system path and fails with this
            // message if it is not there.
            Assert.True(File.Exists(TtcFile), "fonts-wqy-microhei is not installed");
            using (var tmp = new TempFolder())
            {
                string[] ttfs = TTCUtils.CreateTTFForTTC(TtcFile, tmp.Path);
                // This collection is expected to hold two fonts, giving one output file per font.
                Assert.Equal(2, ttfs.Length);
                FontFamily[] whole = TTCUtils.GetFontFamilies(TtcFile);
                Assert.NotEmpty(whole);
                foreach (string ttf in ttfs)
                {
                    Assert.True(File.Exists(ttf));
                    FontFamily[] families = TTCUtils.GetFontFamilies(ttf);
                    // Each split file must load as a single family whose name keeps the
                    // collection's family prefix.
                    Assert.Single(families);
                    Assert.StartsWith("WenQuanYi", families[0].Name);
                }
            }
        }

        /// <summary>
        /// The null case runs the plain path and the string case runs the password path.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("秘密pw")]
        public void ZipFileUtils_CompressAndDecompress(string password)
        {
            using (var tmp = new TempFolder())
            {
                string src = Path.Combine(tmp.Path, "src"), dst = Path.Combine(tmp.Path, "dst");
                // A Japanese subfolder and file name check that names and folder structure survive
                // the round trip.
                Directory.CreateDirectory(Path.Combine(src, "サブ"));
                Directory.CreateDirectory(dst);
                File.WriteAllText(Path.Combine(src, "サブ", "日本語.txt"), "内容");
                // File only combines the name with the folder path and creates nothing.
                string zip = tmp.File("a.zip");

                if (password == null)
                {
                    Assert.True(ZipFileUtils.CompressZip(src, zip));
                    Assert.True(ZipFileUtils.IsZipFile(zip));
                    Assert.True(ZipFileUtils.DeCompressZip(zip, dst));
                }
                else
                {
                    Assert.True(ZipFileUtils.CompressZip(src, zip, password));
                    // ZipCrypto の見出し検査は 1 バイトなので、誤ったパスワードが 1/256 で通り、展開で失敗する
                    Assert.Contains(ZipFileUtils.DeCompressZip(zip, dst, "違う"), new[] { ZipFileUtils.ErrorCode.IncorrectPassword, ZipFileUtils.ErrorCode.Failed });
                    // The right password must then report None, and the content check below
                    // confirms the extracted file.
                    Assert.Equal(ZipFileUtils.ErrorCode.None, ZipFileUtils.DeCompressZip(zip, dst, password));
                }
                Assert.Equal("内容", File.ReadAllText(Path.Combine(dst, "サブ", "日本語.txt")));
                // A plain text file must not be taken for a zip.
                Assert.False(ZipFileUtils.IsZipFile(Path.Combine(dst, "サブ", "日本語.txt")));
            }
        }
    }
}
