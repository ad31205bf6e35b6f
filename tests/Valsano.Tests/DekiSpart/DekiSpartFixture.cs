/*
 * Builds a temporary folder tree with an install folder and a data folder, points the current
 * user's Lormedor registry values at it, and sets the cached install path so the tests in the
 * "DekiSpart" collection share one configured setup. The constructor saves the three registry
 * values before it overwrites them. Dispose writes them back, or deletes those that did not exist,
 * then clears the cached path and removes the tree. Other tests replace the process-wide
 * environment, so each test calls Use first to put this one back.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Valsano.DekiSpart;
using Xunit;

// 企異人環境 (LormedorEnvironmentWrapper) はプロセスで一つの静的な状態で、Utils のテストも差し替える。
// 並行に走ると互いの値を見てしまうため、テストは一つずつ走らせる
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Valsano.Tests.DekiSpart
{
    [CollectionDefinition("DekiSpart")]
    public class DekiSpartCollection : ICollectionFixture<DekiSpartFixture> { }

    /// <summary>
    /// 一時フォルダに企異人フォルダとデータフォルダを作り、HKCU\SoftWare\Lormedor をそこへ向ける（終了時に戻す）
    /// </summary>
    public class DekiSpartFixture : IDisposable
    {
        const string Key = @"SoftWare\Lormedor";
        static readonly string[] Names = { "Install Folder", "DataDir", "DataFile" };
        /// <summary>
        /// Slot i holds the earlier value of Names[i], or null when that name was absent, so
        /// Dispose can restore each name from its own slot.
        /// </summary>
        readonly object[] m_Old = new object[Names.Length];

        public readonly string Root;
        public readonly string DataDir;

        public DekiSpartFixture()
        {
            // A new GUID in "N" form makes the folder name unique for each run, so a folder left
            // by an earlier run cannot collide with it.
            Root = Path.Combine(Path.GetTempPath(), "dekispart-" + Guid.NewGuid().ToString("N"));
            DataDir = Path.Combine(Root, "Data");
            Directory.CreateDirectory(Path.Combine(Root, "Common Files", "Bin"));
            Directory.CreateDirectory(DataDir);
            using (var k = Registry.CurrentUser.CreateSubKey(Key))
            {
                for (int i = 0; i < Names.Length; i++) m_Old[i] = k.GetValue(Names[i]);
                k.SetValue("Install Folder", Root);
                k.SetValue("DataDir", DataDir);
                // Only the name is written, so the project folder is set while no project file
                // exists on disk.
                k.SetValue("DataFile", "koji.kj");   // 工事ファイルは作らない（未選択のまま工事フォルダだけ決まる）
            }
            // 企異人フォルダはキャッシュされ、他のテストが差し替える: キャッシュする内部の口で与える
            KsEnvironment.SetLormedorPath(Root + "\\");
            KojiData.Initialize();
            // BinderInfoLoader の作業フォルダ（アセンブリの場所 + Work）。Mono では file:/// を外したパスが
            // 相対になり、IOMAP は相対パスの \ を変換しないため、コピー先が解決する場所に実フォルダを置く
            Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(
                Valsano.Utils.SystemEnvironmentUtility.GetAssemblyPathName(typeof(KsEnvironment).Assembly))), "Work"));
        }

        /// <summary>
        /// 各テストの前に：デキスパートの環境と企異人フォルダを入れ直す（他のテストが差し替えていることがある）
        /// </summary>
        public void Use()
        {
            Valsano.Utils.LormedorEnvironmentWrapper.SetEnvironment(new DekispartEnvironment());
            KsEnvironment.SetLormedorPath(Root + "\\");
        }

        /// <summary>企異人フォルダ下のパス（実際の区切り文字）</summary>
        public string InRoot(params string[] parts)
        {
            // Example: InRoot("Common Files", "Bin") gives Root/Common Files/Bin, joined with the
            // platform's separator.
            return Path.Combine(Root, Path.Combine(parts));
        }

        public void Dispose()
        {
            using (var k = Registry.CurrentUser.CreateSubKey(Key))
            {
                for (int i = 0; i < Names.Length; i++)
                {
                    // A null slot means the name did not exist before, so it is deleted (false: no
                    // error if it is already gone) instead of being written back as null.
                    if (m_Old[i] == null) k.DeleteValue(Names[i], false); else k.SetValue(Names[i], m_Old[i]);
                }
            }
            // Clearing the cached path and calling Initialize again keeps the temporary folders
            // from staying in the process-wide state after teardown.
            KsEnvironment.SetLormedorPath("");
            KojiData.Initialize();
            // An IOException while deleting is ignored, so a file still held open does not fail
            // the teardown.
            try { Directory.Delete(Root, true); } catch (IOException) { }
        }
    }
}
