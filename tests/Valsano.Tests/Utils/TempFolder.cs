/*
 * Creates a unique folder under the system temp path in the constructor and deletes it with its
 * contents on Dispose, so tests use it in a using block.
 */
using System;
using System.IO;

namespace Valsano.Tests.Utils
{
    /// <summary>一時フォルダ（テスト終了時に削除）</summary>
    internal sealed class TempFolder : IDisposable
    {
        public TempFolder()
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ValsanoTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
        }

        public string Path { get; private set; }

        public string File(string name) { return System.IO.Path.Combine(Path, name); }

        public void Dispose()
        {
            // An IOException is swallowed so that a locked file does not fail the test during
            // cleanup.
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }
}
