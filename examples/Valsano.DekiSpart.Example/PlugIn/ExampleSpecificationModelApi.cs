/*
 * Implements the `ISpecificationModelApi` contract exported through MEF under the name
 * "SpecificationModelApi", keeping IDs as one line each in SpecificationManager.txt inside the
 * given folder. Add appends a new GUID per requested count, Remove rewrites the file without the
 * listed IDs, and the creation call adds exactly one.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using Valsano.DekiSpart.SpecificationManager.API;

namespace Valsano.DekiSpart.Example.PlugIn
{
    /// <summary>
    /// 例のプラグイン：出来形管理基準の ID を工事フォルダの SpecificationManager.txt に 1 行ずつ持つ
    /// </summary>
    [Export("SpecificationModelApi", typeof(ISpecificationModelApi))]
    public class ExampleSpecificationModelApi : ISpecificationModelApi
    {
        static string FileOf(string kojiPath) { return Path.Combine(kojiPath, "SpecificationManager.txt"); }

        public bool Add出来形管理基準(string kojiPath, Guid targetId, int addCount, out Guid[] newIds)
        {
            // A zero count returns an empty array and leaves the file untouched; the target ID is
            // not used.
            newIds = new Guid[addCount];
            for (int i = 0; i < addCount; i++)
            {
                newIds[i] = Guid.NewGuid();
                File.AppendAllText(FileOf(kojiPath), newIds[i] + Environment.NewLine);
            }
            return true;
        }

        public bool Remove出来形管理基準(string kojiPath, Guid[] removeIds)
        {
            if (!File.Exists(FileOf(kojiPath))) return false;
            // Each remaining line is parsed as a GUID and kept only when it is absent from
            // `removeIds`.
            var keep = Array.FindAll(File.ReadAllLines(FileOf(kojiPath)), l => Array.IndexOf(removeIds, Guid.Parse(l)) < 0);
            File.WriteAllLines(FileOf(kojiPath), keep);
            return true;
        }

        public bool Execute出来形管理基準から工種作成(string kojiPath, Guid targetId, out Guid[] newIds)
        {
            return Add出来形管理基準(kojiPath, targetId, 1, out newIds);
        }

        public void ReloadKoji()
        {
            Console.WriteLine("  plug-in: ReloadKoji");
        }

        public void DeleteTempraryDirectory()
        {
        }
    }
}
