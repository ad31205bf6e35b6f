using System;
using System.IO;
using Microsoft.Win32;
using Valsano.Utils.Office.Excel;
using Valsano.Utils.Office.Excel.Interface;
using Xunit;

namespace Valsano.Tests.Excel
{
    /// <summary>ExcelUtils holds process-wide state (plug-in path, background Excel): run these tests one at a time.</summary>
    [CollectionDefinition("Excel")]
    public class ExcelCollection
    {
    }

    static class ExcelTestSupport
    {
        /// <summary>The Excel stand-in and the example plug-in are copied next to the test assembly.</summary>
        public static void UseStandIn()
        {
            ExcelUtils.SetPluginPath(AppDomain.CurrentDomain.BaseDirectory);
            ExcelUtils.FindExcelProcessRetryCount = 0;
        }

        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ValsanoExcelTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Writes a book in the stand-in's file format (sheets given as XML).</summary>
        public static string WriteBook(string dir, string name, string attributes, string sheets)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, "<book format=\"" + (name.EndsWith(".xls") ? "xls" : "xlsx") + "\" " + attributes + ">" + sheets + "</book>");
            return path;
        }

        public static string[] SheetNames(IExcelBook book)
        {
            var names = new System.Collections.Generic.List<string>();
            foreach (IExcelSheet sheet in book.Sheets) names.Add(sheet.Name);
            return names.ToArray();
        }

        /// <summary>Sets HKCR Excel.Application\CurVer for the body and restores it afterwards.</summary>
        public static void WithExcelVersion(string curVer, Action body)
        {
            object before;
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"Excel.Application\CurVer"))
            {
                before = key.GetValue("");
                key.SetValue("", curVer);
            }
            try
            {
                body();
            }
            finally
            {
                using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"Excel.Application\CurVer"))
                {
                    if (before == null) key.DeleteValue("", false); else key.SetValue("", before);
                }
            }
        }
    }
}
