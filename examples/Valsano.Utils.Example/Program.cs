/*
 * Runs the Valsano.Utils file routines over each path given after the output folder. Main sets the
 * process environment once, then sends a folder to Zip, and sends a file, by its lower-cased
 * extension, to one of Kpd, Ksd, Csv, Sima or Ttc. Each routine loads the input and prints what it
 * read. Kpd, Ksd and Csv save results under names that OutFile builds from the input's file name,
 * and Ttc and Zip also write into the output folder; Kpd and Csv read their saved files back. An
 * exception ends only the current path's routine, and Main counts it and moves on to the next
 * path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Valsano.Utils.CSV;
using Valsano.Utils.KPD;
using Valsano.Utils.KSD;
using Valsano.Utils.KSDX;
using Valsano.Utils.SIMA;

namespace Valsano.Utils.Example
{
    /// <summary>
    /// Valsano.Utils のファイル処理（KPD, KSD, KSDX, CSV, SIMA, TTC, Zip）を、コマンドラインで渡したファイルに対して実行する例。
    /// 使い方: Valsano.Utils.Example.exe 出力フォルダ ファイルまたはフォルダ...
    ///   .xml → KPD 読込・保存, .ksd → KSD 読込・保存, .csv → CSV 読込・書出しと KSDX 取込・保存・読込,
    ///   .sim → SIMA 読込, .ttc → TTF 分割, フォルダ → Zip 圧縮・展開（パスワード無し／有り）
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Fewer than two arguments means the output folder or every input is missing, so the
            // usage line is printed and 2 is returned before anything is created.
            if (args.Length < 2)
            {
                Console.WriteLine("usage: Valsano.Utils.Example.exe <output folder> <file or folder>...");
                return 2;
            }
            // ホストと同じく、最初にプロセス環境（一時フォルダ等）を設定する
            LormedorEnvironmentWrapper.SetEnvironment(new LormedorEnvironment());
            string outDir = args[0];
            // Every routine writes into outDir, so it is created before the loop; CreateDirectory
            // also creates missing parent folders and does nothing if the folder already exists.
            Directory.CreateDirectory(outDir);
            int failures = 0;
            // Inputs start at index 1 and each is handled on its own, so a failure on one does not
            // stop the next.
            for (int i = 1; i < args.Length; i++)
            {
                string path = args[i];
                Console.WriteLine("== " + path);
                try
                {
                    // The folder test comes before the extension test, so a folder named data.csv
                    // is zipped, not read as CSV.
                    if (Directory.Exists(path)) Zip(path, outDir);
                    else
                    {
                        // Lower-casing sends both SITE.SIM and site.sim to Sima; a name without an
                        // extension gives an empty string and falls to the default case.
                        switch (Path.GetExtension(path).ToLowerInvariant())
                        {
                            case ".xml": Kpd(path, outDir); break;
                            case ".ksd": Ksd(path, outDir); break;
                            case ".csv": Csv(path, outDir); break;
                            case ".sim": Sima(path); break;
                            case ".ttc": Ttc(path, outDir); break;
                            default: Console.WriteLine("  (unknown kind)"); break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // There is one count per input path: the first exception ends that path's
                    // routine, so its later steps are skipped and are not counted separately.
                    failures++;
                    // メッセージ（パスを含む）は出さず、例外の型と発生箇所だけを示す
                    Console.WriteLine("  stopped: " + ex.GetType().Name + " " + ex.StackTrace.Split('\n')[0].Trim());
                }
            }
            // ここ（Mono）で止まる手順（Windows API・鍵ファイルを要するもの）があっても、例としては最後まで実行して件数を示す
            Console.WriteLine(failures + " step(s) stopped");
            // Returns 0 whatever the failure count, so only the printed count shows how many
            // inputs stopped.
            return 0;
        }

        /// <summary>
        /// Builds an output path from the input's file name without its extension: outDir out, path
        /// in/工程.xml and suffix .saved.xml give out/工程.saved.xml. Inputs with the same file name in
        /// different folders map to the same output path.
        /// </summary>
        private static string OutFile(string outDir, string path, string suffix)
        {
            return Path.Combine(outDir, Path.GetFileNameWithoutExtension(path) + suffix);
        }

        /// <summary>Job 3: KPD (積算.xml) load and save.</summary>
        private static void Kpd(string path, string outDir)
        {
            var kpd = new KPDFile();
            // The load result is printed as returned; the tree is then printed from the root's
            // first child at depth 1, so the root task itself is not listed.
            Console.WriteLine("  load: " + kpd.LoadFromFile(path));
            PrintKpd(kpd.RootTask.Child, 1);
            string saved = OutFile(outDir, path, ".saved.xml");
            Console.WriteLine("  save: " + kpd.SaveToFile(saved) + " -> " + saved);
            // A fresh KPDFile reads the saved file back; its load result is not printed, only the
            // root's 工種名.
            var back = new KPDFile();
            back.LoadFromFile(saved);
            Console.WriteLine("  reloaded root: " + back.RootTask.工種名);
        }

        private static void PrintKpd(KPDTaskItem item, int depth)
        {
            // Walks siblings through Next and descends through Child before moving on, so the
            // output is depth-first; each level adds two spaces after the fixed two, so depth 2
            // gives six spaces.
            for (; item != null; item = item.Next)
            {
                KPDTaskAttribute a = item.TaskAttribute;
                // 数量 is printed only when Has数量 is set and is otherwise blank, and the unit
                // follows it with no space, as in 12m.
                Console.WriteLine("  {0}{1} {2}{3} bars={4} resources={5}", new string(' ', depth * 2), item.工種名,
                    a.Has数量 ? a.数量.ToString() : "", a.単位, item.計画バーデータリスト.Count, item.ResourceItems.Count);
                PrintKpd(item.Child, depth + 1);
            }
        }

        /// <summary>Job 4: KSD load and save.</summary>
        private static void Ksd(string path, string outDir)
        {
            var ksd = new KSDFile();
            Console.WriteLine("  load: " + ksd.LoadFromFile(path) + " root: " + ksd.Root.Name);
            PrintKsd(ksd.Root, 1);
            string saved = OutFile(outDir, path, ".saved.ksd");
            Console.WriteLine("  save: " + ksd.SaveToFile(saved) + " -> " + saved);
        }

        private static void PrintKsd(Task task, int depth)
        {
            // Task is enumerated directly for its children, and the recursion visits every child,
            // including empty ones.
            foreach (Task child in task)
            {
                // Empty tasks are not printed, but their children still are, one level deeper.
                if (!child.IsEmpty)
                    Console.WriteLine("  {0}{1} {2} {3}{4}", new string(' ', depth * 2), child.Type, child.Name, child.Quantity, child.Unit);
                PrintKsd(child, depth + 1);
            }
        }

        /// <summary>Jobs 5 and 6: CSV read/write, then KSDX import from the CSV (first row = field names), save and stream load.</summary>
        private static void Csv(string path, string outDir)
        {
            var rows = new List<List<string>>();
            // All rows are read into memory first, so the copy below is written only after the
            // reader is closed.
            using (var reader = new CSVReader(path))
                while (!reader.EndOfData) rows.Add(reader.ReadFields());
            // rows[0] throws for a file with no rows, and Main counts that as a stopped step.
            Console.WriteLine("  rows: " + rows.Count + ", first: " + string.Join(" | ", rows[0]));
            string copy = OutFile(outDir, path, ".copy.csv");
            using (var writer = new CSVWriter(copy))
                foreach (List<string> row in rows) writer.WriteLine(row);
            // Compares the whole text of the copy with the input; any difference, such as in
            // quoting or line endings, prints False without stopping the routine.
            Console.WriteLine("  written: " + copy + " (same text: " + (File.ReadAllText(copy) == File.ReadAllText(path)) + ")");

            var ksdx = new KSDXFile();
            // KSDX reads the CSV file again from path itself; rows supplies only the first row's
            // fields here.
            Console.WriteLine("  KSDX import: " + ksdx.LoadFromCSVFile(path, rows[0].ToArray(), new[] { 0 }));
            PrintKsdx(ksdx.ルート工種.Child, 1);
            string saved = OutFile(outDir, path, ".ksdx");
            // Saving with the file's own root writes the whole imported tree.
            Console.WriteLine("  KSDX save: " + ksdx.SaveToFile(saved, ksdx.ルート工種) + " -> " + saved);
            // A new KSDXFile loads the saved file from a stream, and the printed result shows
            // whether it reads back; the stream is closed after the load.
            using (var stream = File.OpenRead(saved))
                Console.WriteLine("  KSDX stream load: " + new KSDXFile().LoadFromStream(stream));
        }

        private static void PrintKsdx(KSDXTaskItem item, int depth)
        {
            for (; item != null; item = item.Next)
            {
                // Unlike PrintKpd, 数量 is printed here without checking whether it is set.
                Console.WriteLine("  {0}{1} {2}{3}", new string(' ', depth * 2), item.工種名, item.工種属性.数量, item.工種属性.単位);
                PrintKsdx(item.Child, depth + 1);
            }
        }

        /// <summary>Job 6: SIMA reader.</summary>
        private static void Sima(string path)
        {
            // Each record's fields are printed joined by |; nothing is written, which is why Sima
            // takes no output folder.
            using (var sima = new SIMAReader(path))
                while (!sima.EndOfData)
                    Console.WriteLine("  " + string.Join(" | ", sima.ReadFields()));
        }

        /// <summary>Job 7: split a TrueType collection and list the font families.</summary>
        private static void Ttc(string path, string outDir)
        {
            foreach (var family in TTCUtils.GetFontFamilies(path))
                Console.WriteLine("  collection family: " + family.Name);
            // Split fonts go into a ttf subfolder of the output folder; each returned file is read
            // again for its first family name and its size, so a file with no family would throw
            // at [0].
            foreach (string ttf in TTCUtils.CreateTTFForTTC(path, Path.Combine(outDir, "ttf")))
                Console.WriteLine("  " + ttf + ": " + TTCUtils.GetFontFamilies(ttf)[0].Name + ", " + new FileInfo(ttf).Length + " bytes");
        }

        /// <summary>Job 8: zip a folder without and with a password, and unzip both.</summary>
        private static void Zip(string folder, string outDir)
        {
            // All four paths come from the folder's last name: folder C:\data\site gives site.zip,
            // site.pw.zip, site.unzip and site.pw.unzip in outDir.
            string name = new DirectoryInfo(folder).Name;
            string zip = Path.Combine(outDir, name + ".zip"), zipPw = Path.Combine(outDir, name + ".pw.zip");
            string dst = Path.Combine(outDir, name + ".unzip"), dstPw = Path.Combine(outDir, name + ".pw.unzip");
            // Both extraction folders are created before any DeCompressZip call.
            Directory.CreateDirectory(dst);
            Directory.CreateDirectory(dstPw);
            Console.WriteLine("  zip: " + ZipFileUtils.CompressZip(folder, zip) + ", is zip: " + ZipFileUtils.IsZipFile(zip));
            // The file count includes files in subfolders.
            Console.WriteLine("  unzip: " + ZipFileUtils.DeCompressZip(zip, dst) + ", files: " + Directory.GetFiles(dst, "*", SearchOption.AllDirectories).Length);
            Console.WriteLine("  zip with password: " + ZipFileUtils.CompressZip(folder, zipPw, "secret"));
            // The wrong-password attempt runs first, into the same folder that the correct
            // password then uses.
            Console.WriteLine("  unzip, wrong password: " + ZipFileUtils.DeCompressZip(zipPw, dstPw, "wrong"));
            Console.WriteLine("  unzip, password: " + ZipFileUtils.DeCompressZip(zipPw, dstPw, "secret") + ", files: " + Directory.GetFiles(dstPw, "*", SearchOption.AllDirectories).Length);
        }
    }
}
