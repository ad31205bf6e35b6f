/*
 * Collects fixed strings for command-line options, helper executable and folder names, and the
 * relative paths of offline setup files, so callers share one spelling of each.
 */
namespace Valsano.Install.Model
{
    public class CommandLineConsts
    {
        public static readonly string APPLICATION_PROXYSETTING = "ProxySetting.exe";
        public static readonly string DOWNLOAD_INITDIR = "Lormedor_DownLoad";
        /// <summary>
        /// Options ending in "=" are prefixes meant to be followed directly by a value, e.g.
        /// INSTALLERDIR_OPETION plus a folder path; the others stand alone.
        /// </summary>
        public static readonly string DOWNLOAD_OPETION = "/download";
        public static readonly string INSTALLERDIR_OPETION = "/installerdir=";
        public static readonly string INSTALLPACKAGEDIR = "/package=";
        public static readonly string INSTALLPACKAGEDIR_INSTALLERDIR = "インストーラー";
        public static readonly string MENUAPPLICATION = "/main=";
        /// <summary>
        /// The OFFLINE_ paths are relative and use backslashes. OFFLINE_AREAPATH_XML lies inside
        /// the OFFLINE_AREAPATH folder, so changing one means changing the other.
        /// </summary>
        public static readonly string OFFLINE_AREAPATH = @"Setting\Area\";
        public static readonly string OFFLINE_AREAPATH_XML = @"Setting\Area\AreaInfo_ins.xml";
        public static readonly string OFFLINE_APPINS = "AppAreaIns.exe";
        public static readonly string OFFLINE_INFOPATH_DAT = @"Setting\Info\install_info.dat";
        public static readonly string OFFLINE_KSDATABANK_TERMSPATH = @"Setting\License\ksdatabank_terms.pdf";
        public static readonly string OFFLINE_LICENCEPATH = @"Setting\License\license.html";
        public static readonly string OFFLINE_NETLICENSE_LICENSEPATH = @"Setting\License\netlicense_license.pdf";
        public static readonly string OFFLINE_TERMSPATH_DLL = @"Setting\Terms\InstallTerms.dll";
        public static readonly string OFFLINE_TERMSPATH_SETTING = @"Setting\Terms\InstallTerms.xml";
        public static readonly string OFFLINE_UPDATEINFOPATH_DLL = @"Setting\update\UpdateInfo.XML";
        /// <summary>
        /// Has no leading slash, unlike the option strings.
        /// </summary>
        public static readonly string REGVAL_DWI_REBOOT = "DssWebInsRestart";
        public static readonly string RESTART_APP = "/restartApp=";
        public static readonly string RESTART_FREEINSTALL = "/freeinstall";
    }
}
