/*
 * Wraps a FileDialog supplied by a subclass and, when OK is pressed, checks each selected file
 * against the extensions of the filter entry chosen by FilterIndex. The constructor gets the
 * dialog from CreateDialogInstance and hooks its FileOk event, and every public property and
 * ShowDialog forward to that one dialog. On FileOk, GetFilterExt turns the current pattern into
 * extensions and CheckSelectFile tests every name in FileNames. A mismatch shows a warning and
 * cancels the close.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Valsano.Utils;
using System.ComponentModel;
using System.Collections;

namespace Valsano.Controls
{
	/// <summary>
	/// FileDialogを拡張したクラスです。
	/// ① 入力ファイル名のエラーチェックを行います。
	/// 　ファイル指定のフィルタリングを行います。
	/// ② 設定されたファイル名を有効なファイル名に変換します。
	/// </summary>
	public abstract class FileDialogEx
	{
		/// <summary>
		/// ローカルで使うもう一個の.NET標準FileDialog
		/// </summary>
		protected FileDialog m_LocalDialog;

		/// <summary>
		/// 本クラスで使うべきFileDialogのインスタンスを作成して返します
		/// </summary>
		/// <returns>本クラスで使用するべきFileDialogのサブクラス</returns>
		protected abstract FileDialog CreateDialogInstance();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FileDialogEx()
		{
			// Runs inside the base constructor, so the subclass override executes before the
			// subclass constructor body does.
			m_LocalDialog = CreateDialogInstance();
			m_LocalDialog.FileOk += OnOkButtonClicked;
			// The dialog restores the current directory when it closes, so browsing in it does not
			// change that directory for the rest of the program.
			m_LocalDialog.RestoreDirectory = true;
		}

		/// <summary>
		/// プロパティ。デフォルトファイル拡張子(例：".tx0")
		/// </summary>
		public string DefaultExt
		{
			set { m_LocalDialog.DefaultExt = value; }
			get { return m_LocalDialog.DefaultExt; }
		}
		/// <summary>
		/// プロパティ。ファイル名
		/// </summary>
		public string FileName
		{
			get
			{
				return m_LocalDialog.FileName;
			}
			set
			{
				// 不正な文字列前後に入っていると落ちる場合があるので対処
				string validFileName = FileUtility.TranslateValidFileName(value); // ここではエラーチェックしない
				m_LocalDialog.FileName = validFileName;
			}
		}
		/// <summary>
		/// プロパティ。複数ファイル名
		/// </summary>
		public string[] FileNames
		{
			get { return m_LocalDialog.FileNames; }
		}
		/// <summary>
		/// プロパティ。拡張子フィルタ文字列
		/// </summary>
		public string Filter
		{
			set { m_LocalDialog.Filter = value; }
			get { return m_LocalDialog.Filter; }
		}
		/// <summary>
		/// プロパティ。拡張子フィルタのテーブル参照番号
		/// </summary>
		public int FilterIndex
		{
			set { m_LocalDialog.FilterIndex = value; }
			get { return m_LocalDialog.FilterIndex; }
		}
		/// <summary>
		/// プロパティ。ファイル選択ダイアログ初期ディレクトリ
		/// </summary>
		public string InitialDirectory
		{
			set { m_LocalDialog.InitialDirectory = value; }
			get { return m_LocalDialog.InitialDirectory; }
		}
		/// <summary>
		/// プロパティ。タイトル
		/// </summary>
		public string Title
		{
			set { m_LocalDialog.Title = value; }
			get { return m_LocalDialog.Title; }
		}
		/// <summary>
		/// ダイアログ表示
		/// </summary>
		/// <returns>DialogResult</returns>
		public DialogResult ShowDialog()
		{
			return m_LocalDialog.ShowDialog();
		}

		/// <summary>
		/// Filter alternates description and pattern separated by '|', and FilterIndex is 1-based,
		/// so the pattern sits at FilterIndex*2-1. An empty Filter, or a FilterIndex of zero or
		/// less, gives an empty array, which CheckSelectFile treats as accept-all.
		/// </summary>
		private string[] GetFilterExt
		{
			get
			{
				// Filterプロパティの値
				string filterString = this.Filter;
				ArrayList extList = new ArrayList();

				// 選択中のファイル形式に合わせて、有効な拡張子を
				// 取得する
				if (!string.IsNullOrEmpty(filterString))
				{
					// 【"テキストファイル(*.txt)|*.txt|すべてのファイル(*.*)|*.*"】
					string[] filterArray = filterString.Split('|');

					// Example: "Text(*.txt)|*.txt|All(*.*)|*.*" has 4 parts. Index 2 reads part 3,
					// while index 3 would need part 5 and throws.
					if ((FilterIndex * 2 - 1) >= filterArray.Length)
					{
						throw new InvalidOperationException("FilterIndexが不正です。");
					}

					if (FilterIndex > 0)
					{
						//【"*.*;*.tx*;blahblah"】
						// カレントのインデックス拡張子のみを取得
						string extStringOnlyCurrentIndex = filterArray[FilterIndex * 2 - 1];
						// extStringOnlyCurrentIndex 複数指定を；で分けておいて、拡張子だけ取り出していく
						foreach (string extData in extStringOnlyCurrentIndex.Split(';'))
						{
							int pos = 0;
							// Multi-dotted mode cuts at the first dot, so "*.tar.gz" gives
							// ".tar.gz"; otherwise the cut is at the last dot, giving ".gz". "*.*"
							// becomes ".*", and a pattern with no dot adds nothing.
							if (m_LocalDialog.SupportMultiDottedExtensions)
							{
								pos = extData.IndexOf('.');
							}
							else
							{
								pos = extData.LastIndexOf('.');
							}
							if (pos >= 0)
							{
								extList.Add("." + extData.Substring(pos + 1, extData.Length - (pos + 1)));
							}
						}
					}
				}

				string[] extArray = new string[extList.Count];
				extList.CopyTo(extArray, 0);

				return extArray;
			}
		}

		private bool CheckSelectFile()
		{
			string[] filterExtensions = GetFilterExt;

			if (filterExtensions.Length <= 0)
			{
				return true;
			}

			foreach (string fileName in this.FileNames)
			{
				if (!CheckSelectFile(fileName, filterExtensions))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>与えられたファイルが拡張子チェックと一致するかを調べます</summary>
		/// <param name="sFileName">ファイル名</param>
		/// <param name="filterExtensions">ファイルフィルタ</param>
		/// <returns>
		/// True:適合するファイル
		/// False:適合しないファイル
		/// </returns>
		protected virtual bool CheckSelectFile(string sFileName, string[] filterExtensions)
		{
			//"*.tx3"と sFileNameなどが引数
			string selectExts = System.IO.Path.GetExtension(sFileName).ToUpper();

			foreach (string filterExts in filterExtensions)
			{
				// A pattern that still holds '*' or '?' accepts any name. Otherwise the comparison
				// ignores case, so "a.TXT" matches ".txt". GetExtension returns only ".gz" for
				// "a.tar.gz", so multi-dotted filters match through EndsWith.
				if (filterExts.IndexOfAny(new char[] { '*', '?' }) >= 0 || selectExts == filterExts.ToUpper()
					|| (m_LocalDialog.SupportMultiDottedExtensions && sFileName.ToUpper().EndsWith(filterExts.ToUpper())))
				{
					return true;
				}
			}
			return false;
		}

		private void OnOkButtonClicked(object o, CancelEventArgs e)
		{
			if (!this.CheckSelectFile())
			{
				// Calls FileDialog's non-public MessageBoxWithFocusRestore by reflection, with
				// named arguments. Setting Cancel afterwards keeps the dialog open for another
				// choice.
				m_LocalDialog.GetType().InvokeMember("MessageBoxWithFocusRestore",
					System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
					null,
					m_LocalDialog,
					new object[]{MessageBoxIcon.Warning,
							MessageBoxButtons.OK,
							"警告",
							"使用できない種類のファイルが指定されています。"},
					null,
					null,
					new String[] {"icon", "buttons", "caption", "message"});
				e.Cancel = true;
			}
		}
	}
}
