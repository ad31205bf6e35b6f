/*
 * Coordinates with another process through marker files in a Lormedor\Install folder under Program
 * Files (x86) and through subkeys opened via RegUtil.OpenCUSwKey. A caller clears old state with
 * InitInstallInfo, records the install folder with MakeDssWinInstallSetting or MakeInstallSetting,
 * and then blocks in WaitInstallerFinished. That method first polls until the info file disappears
 * or an abort file appears, then polls until an end-state value can be read from the GUID key.
 * StopInstall sets a shared flag that shortens the second wait. Every public method returns at
 * once when Enabled is false, and each poll pumps Windows Forms messages and sleeps 500 ms.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Valsano.Install.Utils.DssUtils
{
    public static class CDMenuUtils
    {
        #region フィールド

        /// <summary>
        /// These key names are subkeys under the writable key from RegUtil.OpenCUSwKey. The three
        /// derived names share DefCdKey as a prefix.
        /// </summary>
        private static readonly string DefCdKey = "Lormedor Continuation";
        private static readonly string TempCdKey = DefCdKey + " Temp";
        private static readonly string GuidCdKey = DefCdKey + " GUID";
        private static readonly string AbortInfKey = DefCdKey + " ABORT";
        private static readonly string Inst_End_State_SetDataKey = "Install_End_State";
        private static readonly string DefConDir = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\Lormedor\\Install\\";
        private static readonly string DefConInf = DefConDir + "InstInfo.ini";
        private static readonly string AbortConInf = DefConDir + "InstAbort.ini";
        private static readonly string StrtConInf = DefConDir + "InstStart.ini";

        private static readonly int Delay = 500;
        /// <summary>
        /// The counts are polling passes, each taking at least one Delay of 500 ms: 180 passes is
        /// about 90 s, 60 about 30 s and 21 about 10.5 s.
        /// </summary>
        private static readonly int MaxDelayCount = 180;    //Install終了情報書き込みコンテニュー起動からの最大待ち時間
        private static readonly int MaxDelayCount2 = 60;    //起動確認の最大待ち時間
        private static readonly int MaxDelayCount3 = 21;    //起動中に中断した場合の起動確認の最大待ち時間

        /// <summary>
        /// Set by StopInstall and cleared only by InitInstallInfo; only the second wait in
        /// WaitInstallerFinished reads it.
        /// </summary>
        private static bool _stop;
        #endregion

        #region プロパティ

        /// <summary>
        /// CD向け対応を行うかどうか
        /// </summary>
        public static bool Enabled { get; set; }

        public static string TempFile { get; set; }
        #endregion

        static CDMenuUtils()
        {
            Enabled = true;
        }

        /// <summary>
        /// Removes all three marker files and the ABORT and GUID keys so a later wait cannot see
        /// leftovers from an earlier run. The Temp key and the default key are left in place.
        /// </summary>
        public static void InitInstallInfo()
        {
            if (Enabled == false) { return; }

            deleteFile(DefConInf);
            deleteFile(AbortConInf);
            deleteFile(StrtConInf);
            deleteTreeKey(AbortInfKey);
            deleteTreeKey(GuidCdKey);
            _stop = false;
        }

        public static void InitInstallSetting()
        {
            if (Enabled == false) { return; }

            deleteTreeKey(GuidCdKey);
        }

        public static void DeleteTempRegistry()
        {
            if (Enabled == false) { return; }

            deleteTreeKey(TempCdKey);
        }


        /// <summary>
        /// The info file is written only if it is absent, so a second call with another folder
        /// keeps the first one. The folder gets a trailing backslash if it lacks one, e.g. "C:\App"
        /// is stored as "C:\App\".
        /// </summary>
        public static void MakeDssWinInstallSetting(string installFolder)
        {
            if (Enabled == false) { return; }

            doEvents();
            if (File.Exists(DefConInf)) { return; }

            makeDirectory();
            makeFile(DefConInf, installFolder + (installFolder.EndsWith("\\") ? "" : "\\"));
        }

        public static void DeleteDssWinInstallSetting()
        {
            if (Enabled == false) { return; }

            deleteFile(DefConInf);
        }

        /// <summary>
        /// Each pass recreates the temp file if needed, writes the folder into it and into the
        /// default key's Install Folder value, and blank-fills the other three values.
        /// </summary>
        public static void MakeInstallSetting(string installFolder)
        {
            if (Enabled == false) { return; }

            installFolder += (installFolder.EndsWith("\\") ? "" : "\\");
            doEvents();

            do
            {
                // A temp file is created only on the first pass or when the previous one has
                // vanished, and its directory and name are published under the Temp key.
                if (string.IsNullOrEmpty(TempFile) || !File.Exists(TempFile))
                {
                    TempFile = TempFileUtil.CreateTempFile("ksm", ".ksm", true);
                    RegistryKey tempKey = OpenSubKey(TempCdKey);
                    tempKey.SetValue("Path", Path.GetDirectoryName(TempFile));
                    tempKey.SetValue("FileName", Path.GetFileName(TempFile));
                }
                makeFile(TempFile, installFolder);

                RegistryKey guidKey = OpenSubKey(DefCdKey);
                guidKey.SetValue("Install Folder", installFolder);
                guidKey.SetValue("User Name", "");
                guidKey.SetValue("Company Name", "");
                guidKey.SetValue("System ID", "");
                guidKey.Close();
                Application.DoEvents();
            }
            // The loop repeats only while the registry value is empty and the temp file is
            // missing, so it stops as soon as either one is present.
            while (String.IsNullOrEmpty(RegUtil.GetSZ(RegUtil.OpenCUSwSubKey(DefCdKey, false), "Install Folder"))
                    && !File.Exists(TempFile));

            Thread.Sleep(Delay);
        }

        public static void DeleteInstallSetting()
        {
            if (Enabled == false) { return; }

            deleteTreeKey(DefCdKey);
        }

        public static void WaitInstallerFinished()
        {
            if (Enabled == false) { return; }

            int count = 0;
            bool startFlag = false;
            // Phase one: after 180 passes with no start file seen, an empty abort file is written
            // and the method returns, skipping phase two. Once the start file has been seen, this
            // phase has no limit.
            while (File.Exists(DefConInf) && !File.Exists(AbortConInf))
            {
                doEvents();
                startFlag |= File.Exists(StrtConInf);
                if ((++count > MaxDelayCount) && !startFlag) 
                { 
                    using (StreamWriter debugAbort = new StreamWriter(AbortConInf)) { } 
                    return; 
                }
            }

            string endState = null;
            count = 0;
            bool isNotFound = true;
            // Phase two: the GUID key is deleted as soon as a value has been read from it. The
            // time limit applies only while the key has never been opened, because isNotFound
            // stays false after that.
            while (String.IsNullOrEmpty(endState))
            {
                doEvents();
                RegistryKey tmpKey = RegUtil.OpenCUSwSubKey(GuidCdKey, false);
                if (tmpKey != null)
                {
                    endState = (string)tmpKey.GetValue(Inst_End_State_SetDataKey);
                    tmpKey.Close();
                    isNotFound = false;
                    if (endState != null)
                    {
                        RegUtil.DeleteSubKeyEx(RegUtil.OpenCUSwKey(true), GuidCdKey, true);
                    }
                }
                else if (((count++ > MaxDelayCount2) || (count > MaxDelayCount3 && _stop)) && isNotFound)
                {
                    break;
                }
            }
        }

        public static void StopInstall()
        {
            if (Enabled == false) { return; }

            _stop = true;
        }

        private static void deleteFile(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return;
            }
            File.Delete(fileName);

        }

        private static void makeDirectory()
        {
            if (!Directory.Exists(DefConDir))
            {
                Directory.CreateDirectory(DefConDir);
            }
        }

        /// <summary>
        /// Overwrites the file with the contents line followed by three empty lines.
        /// </summary>
        private static void makeFile(string fileName, string contents)
        {
            using (StreamWriter tmpStrW = new StreamWriter(fileName))
            {
                tmpStrW.WriteLine(contents);
                tmpStrW.WriteLine();
                tmpStrW.WriteLine();
                tmpStrW.WriteLine();
            }
        }

        private static void deleteTreeKey(string key)
        {
            RegUtil.DeleteSubKeyTreeEx(RegUtil.OpenCUSwKey(true), key, false);
        }

        private static RegistryKey OpenSubKey(string subKey)
        {
            return RegUtil.OpenCUSwKey(true).CreateSubKey(subKey);
        }

        /// <summary>
        /// Every wait in this class paces itself through this method: it handles pending messages,
        /// then sleeps for Delay.
        /// </summary>
        private static void doEvents()
        {
            Application.DoEvents();
            Thread.Sleep(Delay);
        }
    }
}
