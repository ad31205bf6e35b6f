/*
 * Opens the drawing selection dialogs provided by the native PctView and PctLoad libraries and
 * returns the chosen file name. The constructor switches the library to no-BDE mode when
 * PctViewDLL.UseBDE is false. Each sketch, symbol and illustration method passes the install
 * folder, a start folder from KojiData and an RksOpenMode. A result counts as a selection only
 * when the returned file name is non-empty.
 */
using Valsano.DekiSpart;

namespace Valsano.DekiSpart.Drawing
{
    // 名前空間 PctView/PctLoad より先に x86Wrapper のプロパティを見つけるため、名前空間内に置く
    using static Valsano.DekiSpart.x86.x86Wrapper;

    /// <summary>
    /// 図面選択ダイアログを呼び出す
    /// </summary>
    public class FigSelectDialog
    {
	 
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FigSelectDialog()
		{
			// Runs on each construction while UseBDE is false, before any dialog is opened.
			if (!PctViewDLL.UseBDE)
			{
				PctViewDLL.SetNoBDE();
			}
		}

        /// <summary>
        /// 共通化した図面選択プロシージャ
        /// </summary>
        /// <param name="openmode"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private bool OpenOpenFileDlgCommon(RksOpenMode openmode, out string fileName)
        {
            fileName = "";
            var lormedorPath = KsEnvironment.GetLormedorPath();
            KojiData a = new KojiData();
            string srcPath;
            // Modes whose integer value is 5 or below start in the data folder and the rest start
            // in the construction (工事) folder, so changing the enum numbering moves the start
            // folder.
            if ((int)openmode <= 5) //RKZ,ANT,PCTを選択する場合
                srcPath = a.GetDataPath();      //デフォルトパスをDataパスに
            else
                srcPath = a.GetKojiPath();      //デフォルトパスを工事フォルダに

            // The first argument is empty here; the illustration methods below pass a category
            // name in that place.
            PctView.OpenRKSLoadWithStdCall("", lormedorPath, srcPath, ref fileName, openmode);  //標準ダイアログ

            return !string.IsNullOrEmpty(fileName);
        }
            
        /// <summary>
        /// 略図図面のファイルを選択する｡
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool OpenRkzSelectDlg(out string fileName)
        {
            return OpenOpenFileDlgCommon(RksOpenMode.RkzLoadSystemData, out fileName);
        }

        /// <summary>
        /// 修飾略図のファイルを選択する
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <returns>成功した場合はtrue</returns>
        public bool OpenKsCadSelectDlg(out string fileName)
        {
            return OpenOpenFileDlgCommon(RksOpenMode.KcdLoadData, out fileName);
        }


        /// <summary>
        /// A納図のファイルを選択する
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <returns>成功した場合はtrue</returns>
        public bool OpenANOTESelectDlg(out string fileName)
        {
            return OpenOpenFileDlgCommon(RksOpenMode.AntLoadDataSym, out fileName);
        }

        /// <summary>
        /// A納図のファイルを選択する(図面のみ)
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <returns>成功した場合はtrue</returns>
        public bool OpenANOTEDataOnlySelectDlg(out string fileName)
        {
            return OpenOpenFileDlgCommon(RksOpenMode.AntLoadData, out fileName);
        }
	    /// <summary>
	    /// 図面選択ダイアログを開く
	    /// </summary>
	    /// <param name="fileName">選択した図面の戻り名</param>
        /// <returns>成功した場合はtrueを戻す</returns>
        public bool OpenPctSelectDlg(out string fileName, PCTLOAD_TYPE type)
	    {
            fileName = "";
            var typestr = "";
            // DEFAULT passes an empty type string and ALL passes "ALL".
            if (type == PCTLOAD_TYPE.ALL)
            {
                typestr = "ALL";
            }

            return PctLoad.OpenPctLoad("", typestr, ref fileName);
       }

        /// <summary>
        /// 機械の標準図に有る図面を選択する
        /// </summary>
        /// <param name="fileName">戻りファイル名</param>
        /// <returns>成功した場合はtrueを戻す</returns>
        public bool OpenMachineIllustSelectDlg(out string fileName) //機械
        {
            RksOpenMode openmode = RksOpenMode.MachineLoadSystem;
            fileName = "";
            var lormedorPath = KsEnvironment.GetLormedorPath();
            KojiData a = new KojiData();
            string srcPath;
            if ((int)openmode <= 5) //RKZ,ANT,PCTを選択する場合
                srcPath = a.GetDataPath();      //デフォルトパスをDataパスに
            else
                srcPath = a.GetKojiPath();      //デフォルトパスを工事フォルダに

            PctView.OpenRKSLoadWithStdCall("重機", lormedorPath, srcPath, ref fileName, openmode);  //標準ダイアログ
	        return !string.IsNullOrEmpty(fileName);
        }
	
	    /// <summary>
        /// 作業員の標準図に有る図面を選択する
        /// </summary>
        /// <param name="fileName">戻りファイル名</param>
        /// <returns>成功した場合はtrueを戻す</returns>
        public bool OpenWorkerIllustSelectDlg(out string fileName)	//作業員
	    {
            RksOpenMode openmode = RksOpenMode.WorkerLoadSystem;
            fileName = "";
            var lormedorPath = KsEnvironment.GetLormedorPath();
            KojiData a = new KojiData();
            string srcPath;
            if ((int)openmode <= 5) //RKZ,ANT,PCTを選択する場合
                srcPath = a.GetDataPath();      //デフォルトパスをDataパスに
            else
                srcPath = a.GetKojiPath();      //デフォルトパスを工事フォルダに

            PctView.OpenRKSLoadWithStdCall("作業員", lormedorPath, srcPath, ref fileName, openmode);  //標準ダイアログ
            return !string.IsNullOrEmpty(fileName);
	    }
	
	    /// <summary>
        /// 部品・その他の標準図
        /// </summary>
        /// <param name="fileName">戻りファイル名</param>
        /// <returns>成功した場合はtrueを戻す</returns>
        public bool OpenOtherIllustSelectDlg(out string fileName)	//部品
	    {
            RksOpenMode openmode = RksOpenMode.OtherLoadSystem;
            fileName = "";
            var lormedorPath = KsEnvironment.GetLormedorPath();
            KojiData a = new KojiData();
            string srcPath;
            if ((int)openmode <= 5) //RKZ,ANT,PCTを選択する場合
                srcPath = a.GetDataPath();      //デフォルトパスをDataパスに
            else
                srcPath = a.GetKojiPath();      //デフォルトパスを工事フォルダに

            PctView.OpenRKSLoadWithStdCall("部品・その他", lormedorPath, srcPath, ref fileName, openmode);  //標準ダイアログ
            return !string.IsNullOrEmpty(fileName);
	    }

        /// <summary>
        /// Uses the shared procedure, so it opens with an empty category name.
        /// </summary>
        public bool OpenElectricImageSelectDlg(out string fileName)
        {
            return OpenOpenFileDlgCommon(RksOpenMode.ElectricLoadSystem, out fileName);
        }
        public enum PCTLOAD_TYPE
        {
            DEFAULT = 0,
            ALL = 1
        }

    }
}
