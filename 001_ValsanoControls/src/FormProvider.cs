/*
 * Adds three designer properties to forms, FixMinimumSize, AutoIcon and RegistWinPos, and applies
 * them when each form loads. CanExtend registers every form it is asked about with all options off
 * and hooks the form's Load and FormClosed events. The setters store per-form values in a
 * Hashtable keyed by the form. On load the minimum size and icon are applied, and the saved window
 * state and bounds are read from the registry section "WinPos\<form name>". On close they are
 * written back, and restored bounds are pulled onto a screen by NormalizeFormBounds.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using System.Collections;
using Valsano.Utils;

namespace Valsano.Controls
{
	/// <summary>
	/// ユーザにて直接変更した場合の起動時の動作
	/// <term>
	/// RegistWinPos
	/// FixMinimumSize
	/// AutoIcon
	/// は、プロパティとしてデザイナでセットアップした状態を初期状態とする。
	/// </term>
	/// </summary>
	[ProvideProperty("FixMinimumSize", typeof(System.Windows.Forms.Control))]
	[ProvideProperty("AutoIcon", typeof(System.Windows.Forms.Control))]
	[ProvideProperty("RegistWinPos", typeof(System.Windows.Forms.Control))]
	public class FormProvider : Component, IExtenderProvider
	{
		/// <summary>
		/// This is a value type, so the setters copy it out of the table, change the copy and store
		/// it back; changing only the unboxed copy would have no effect.
		/// </summary>
		public struct FORMPROV_DATA
		{
			public bool RegistWinPos;
			public bool FixMinimumSize;
			public bool AutoIcon;
			public FORMPROV_DATA(bool registWinPos, bool fixMinimumSize, bool autoIcon)
			{
				RegistWinPos = registWinPos;
				FixMinimumSize = fixMinimumSize;
				AutoIcon = autoIcon;
			}
		}

		/// <summary>
		/// Margin in pixels used both when deciding whether a window is visible enough on a screen
		/// and when pulling it back.
		/// </summary>
		private const int FormOffsetBegin = 40;

		private System.ComponentModel.Container components;
		private Hashtable m_FormProvDatas;
		/// <summary>
		/// Backing delegate for FirstReadWinPos, raised only from frmLoad.
		/// </summary>
		private EventHandler m_FirstReadWinPos = null;

		public FormProvider()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
			m_FormProvDatas = new Hashtable();
		}
		#region dispose
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
		#region デザイナで生成されたコード
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
		#region property

		#region IExtenderProvider

		/// <summary>
		/// Registering here gives a form its data entry and event hooks as soon as it is asked
		/// about; controls that are not forms are not extended.
		/// </summary>
		bool IExtenderProvider.CanExtend(object target)
		{
			if (target is Form)
			{
				SetupProvider((Form)target);
				return true;
			}
			return false;
		}
		private void SetupProvider(Form sForm)
		{
			// The Contains check keeps a form from being registered twice, which would hook Load
			// and FormClosed twice.
			if (!m_FormProvDatas.Contains(sForm))
			{
				m_FormProvDatas.Add(sForm, new FormProvider.FORMPROV_DATA(false, false, false));

				sForm.Load += new EventHandler(frmLoad);
				sForm.FormClosed += new System.Windows.Forms.FormClosedEventHandler(frmClosed);
			}
		}
		/// <summary>
		/// Load処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void frmLoad(object sender, EventArgs e)
		{
			Form frm = (Form)sender;

			// On load the minimum size is taken from the current size first, then the icon is set,
			// and only then are the saved bounds restored, so the minimum comes from the designed
			// size.
			if (GetFixMinimumSize(frm))
				FrmFixMinimumSize(frm);

			if (GetAutoIcon(frm))
				FrmAutoIcon(frm);

			if (GetRegistWinPos(frm))
			{
				FrmReadWinPos(frm);
				// 初回を定義する
				if (isFirstReadWinPos(frm) && m_FirstReadWinPos != null)
					m_FirstReadWinPos(frm, e);
			}
		}
		/// <summary>
		/// WindowStateが保存されていなければ初回と判定する
		/// </summary>
		/// <param name="a"></param>
		/// <returns></returns>
		private bool isFirstReadWinPos(Form a)
		{
			ExtRegistry reg = new ExtRegistry();
			reg.Section = GetSectionName(a);
			// -1 is the default returned when no WindowState value exists, so it marks a section
			// that was never written.
			int nWindowState = reg.ReadInteger("WindowState", -1);
			return nWindowState == -1;
		}

		[Category("表示"), Description("RegistWinPos の初回のみ発生します")]
		public event EventHandler FirstReadWinPos
		{
			add { m_FirstReadWinPos += value; }
			remove { m_FirstReadWinPos -= value; }
		}
		/// <summary>
		/// 閉じる処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void frmClosed(object sender, FormClosedEventArgs e)
		{
			Form frm = (Form)sender;
			if (GetRegistWinPos(frm))
				FrmWriteWinPos(frm);
		}

		#endregion

		#region getter setter

		[Category("KsFormProv")]
		[Description("フォームの位置や大きさを表示時に復旧するかを設定します。")]
		[DefaultValue(false)]
		public bool GetRegistWinPos(Control control)
		{
			// The cast unboxes the stored struct; a control that was never registered has no
			// entry, and casting that null throws.
			return ((FormProvider.FORMPROV_DATA)m_FormProvDatas[control]).RegistWinPos;
		}
		public void SetRegistWinPos(Control control, bool value)
		{
			// Controls that are not forms fail this cast with InvalidCastException.
			SetupProvider((Form)control);
			FormProvider.FORMPROV_DATA a = (FormProvider.FORMPROV_DATA)m_FormProvDatas[control];
			a.RegistWinPos = value;
			m_FormProvDatas[control] = a;
		}

		[Category("KsFormProv")]
		[Description("フォームの最小幅を設計値にするか設定します。条件として、form.FormBorderStyleがSizableで、フォームのMinimumSizeが設定されていないこと。")]
		[DefaultValue(false)]
		public bool GetFixMinimumSize(Control control)
		{
			return ((FormProvider.FORMPROV_DATA)m_FormProvDatas[control]).FixMinimumSize;
		}
		public void SetFixMinimumSize(Control control, bool value)
		{
			SetupProvider((Form)control);
			FormProvider.FORMPROV_DATA a = (FormProvider.FORMPROV_DATA)m_FormProvDatas[control];
			a.FixMinimumSize = value;
			m_FormProvDatas[control] = a;
		}

		[Category("KsFormProv")]
		[Description("フォームのIconをExeのIconにするか設定します。条件として、form.Iconが設定されていないこと。")]
		[DefaultValue(false)]
		public bool GetAutoIcon(Control control)
		{
			return ((FormProvider.FORMPROV_DATA)m_FormProvDatas[control]).AutoIcon;
		}
		public void SetAutoIcon(Control control, bool value)
		{
			SetupProvider((Form)control);
			FormProvider.FORMPROV_DATA a = (FormProvider.FORMPROV_DATA)m_FormProvDatas[control];
			a.AutoIcon = value;
			m_FormProvDatas[control] = a;
		}

		#endregion

		#endregion

		#region private

		/// <summary>
		/// フォームを最小化したときにSizableでもフォームの幅が0になってしまう
		/// (Framework 2.x)のバグのはずです。
		/// http://support.microsoft.com/default.aspx?kbid=929705
		/// を参照してFixMinimumSizeを行います。
		/// </summary>
		/// <param name="a"></param>
		private void FrmFixMinimumSize(Form a)
		{
			// Applies only to sizable forms whose MinimumSize is still 0 by 0. The current size
			// becomes the minimum, so a form loaded at 400 by 300 cannot be shrunk below that.
			if (a.FormBorderStyle == FormBorderStyle.Sizable)
			{
				Size wSize;

				wSize = a.MinimumSize;
				if (a.MinimumSize.Width == 0)
				{
					if (a.MinimumSize.Height == 0)
					{
						wSize = a.MinimumSize;
						wSize.Width = a.Width;
						wSize.Height = a.Height;
						a.MinimumSize = wSize;
					}
				}
			}
		}
		/// <summary>
		/// フォームのアイコンをExeのアイコンにする
		/// </summary>
		/// <param name="a"></param>
		private void FrmAutoIcon(Form a)
		{
			if (a.FormBorderStyle == FormBorderStyle.Sizable || a.FormBorderStyle == FormBorderStyle.FixedSingle)
			{
				// Looks for the "$this.Icon" resource that the designer stores for a form icon. If
				// it is absent, or the form has no resources, the assembly's icon is used, then
				// KsApplication.Icon. The icon is left alone when both are null.
				ResourceManager resources = new ResourceManager(a.GetType());

				if (resources != null)
					try
					{
						Icon icon = (Icon)resources.GetObject("$this.Icon");
						if (icon == null)
						{
							Icon exeIcon = SystemEnvironmentUtility.GetAssemblyIcon(Assembly.GetAssembly(a.GetType()));
							if (exeIcon == null)
								exeIcon = KsApplication.Icon;
							if (exeIcon != null)
								a.Icon = exeIcon;
						}
					}
					catch (MissingManifestResourceException)
					{
						Icon exeIcon = SystemEnvironmentUtility.GetAssemblyIcon(Assembly.GetAssembly(a.GetType()));
						if (exeIcon == null)
							exeIcon = KsApplication.Icon;
						if (exeIcon != null)
							a.Icon = exeIcon;
					}

			}
		}

		/// <summary>
		/// 該当するフォームのWindowStateによって、位置と大きさを設定する
		/// </summary>
		/// <param name="a"></param>
		private void FrmReadWinPos(Form a)
		{
			ExtRegistry reg = new ExtRegistry();
			reg.Section = GetSectionName(a);

			Point p = a.Location;
			// Each value falls back to the form's current one when nothing is stored.
			p.X = reg.ReadInteger("Top", p.X);
			p.Y = reg.ReadInteger("Left", p.Y);
			Size size = a.Size;
			// The stored size is applied only to sizable forms.
			if (a.FormBorderStyle == FormBorderStyle.Sizable)
			{
				size.Width = reg.ReadInteger("Width", size.Width);
				size.Height = reg.ReadInteger("Height", size.Height);
			}
			FormWindowState wstate = (FormWindowState)reg.ReadInteger("WindowState", (int)a.WindowState);
			// A form saved as minimized reopens in the normal state.
			if (wstate == FormWindowState.Minimized)
				wstate = FormWindowState.Normal;

			// Nothing is changed when the stored values equal the current ones.
			if (	p.X == a.Location.X &&
					p.Y == a.Location.Y &&
					size.Width == a.Size.Width &&
					size.Height == a.Size.Height &&
					wstate == a.WindowState)
				return;

			bool iVisible = a.Visible;

			// The form is hidden while its state and bounds change, then given back its previous
			// visibility.
			a.Visible = false;
			a.WindowState = wstate;
			// 復帰後にも画面からはみ出すときのチェックと位置の調整
			Rectangle rect = NormalizeFormBounds(new Rectangle(p.X, p.Y, size.Width, size.Height));
			a.SetBounds(rect.X, rect.Y, rect.Width, rect.Height);

			a.Visible = iVisible;
		}

		/// <summary>
		/// レジストリに保存
		/// </summary>
		/// <param name="a"></param>
		private void FrmWriteWinPos(Form a)
		{
			ExtRegistry reg = new ExtRegistry();
			reg.Section = GetSectionName(a);

			// WindowState is written every time, but position and size only in the normal state,
			// so closing a maximized form keeps the last normal bounds.
			reg.WriteInteger("WindowState", (int)a.WindowState);
			if ((int)a.WindowState == (int)FormWindowState.Normal)
			{
				Point p = a.Location;
				reg.WriteInteger("Top", p.X);
				reg.WriteInteger("Left", p.Y);
				if (a.FormBorderStyle == FormBorderStyle.Sizable)
				{
					Size size = a.Size;
					reg.WriteInteger("Width", size.Width);
					reg.WriteInteger("Height", size.Height);
				}
			}
		}

		/// <summary>
		/// レジストリのセクション名作成
		/// </summary>
		/// <param name="a"></param>
		/// <returns></returns>
		private string GetSectionName(Form a)
		{
			// The form's Name is the key, so a form named MainForm uses the section
			// WinPos\MainForm; an empty name throws.
			if (String.IsNullOrEmpty(a.Name))
				throw new Exception("GetSectionName FormのNameが設定されていません。");
			return "WinPos" + "\\" + a.Name;
		}

		/// <summary>
		/// 矩形が十分に表示される画面を探す
		/// </summary>
		/// <param name="nRect">新しい挿入矩形</param>
		/// <param name="main">位置の調整に使う画面</param>
		/// <returns>位置の調整が不要ならtrue</returns>
		private static bool TryNormalizeFormBounds(Rectangle nRect, ref Screen main)
		{
			// For each screen the form overlaps, the working area is shrunk to an inner region.
			// With a 0,0,1920,1040 working area and a form 300 high, the three steps give 120,640
			// with size 1760 by 360. Overlapping that region selects the screen and returns true;
			// a form taller than 480 there leaves the region empty. A second overlapping screen
			// also returns true. If only one screen overlaps, it is handed back with false, and if
			// none does, the primary screen is handed back with false.
			bool bApproperateScreen = false;
			foreach (Screen screen in Screen.AllScreens)
			{
				// 挿入先の矢長方形
				Rectangle rect = screen.Bounds;

				//intersect は交差を表す
				rect.Intersect(nRect);
				if (!rect.IsEmpty)
				{
					//画面下部の近くに表示されているとき
					Rectangle rect2 = screen.WorkingArea;
					rect2.Offset(FormOffsetBegin, nRect.Height);
					rect2.Inflate(-FormOffsetBegin, -nRect.Height);
					rect2.Inflate(-FormOffsetBegin, -FormOffsetBegin);
					rect2.Intersect(nRect);
					if (!rect2.IsEmpty)
					{
						//戻り値はtrue
						main = screen;
						return true;
					}
					if (bApproperateScreen)
						return true;
					// この場合の画面は最終データ
					main = screen;
					bApproperateScreen = true;
				}
			}

			// 交差する画面が見つからない
			if (!bApproperateScreen)
			{
				// プライマリの画面を返す
				main = Screen.PrimaryScreen;
			}
			return false;
		}

		///<summary>
		///挿入先の矢長方形
		///</summary>
		///<param name="rect"></param>
		///<param name="screen"></param>
		private static Rectangle NormalizeFormBounds(Rectangle rect, Screen screen)
		{
			//ウィンドウの左位置調整
			//使用することのない画面の右側にあったら、使用範囲にオフセットする
			if (rect.Left > screen.WorkingArea.Right - FormOffsetBegin)
			{
				// A left edge beyond 40 pixels short of the working area's right edge is moved so
				// the window's right edge meets it. With a right edge of 1920 and a width of 400,
				// an X of 1900 becomes 1520.
				Rectangle rect2 = screen.WorkingArea;
				rect.X = rect2.Right - rect.Width;
			}

			//ウィンドウの下位置調整
			//使用することのない画面の下側にあったら、使用範囲にオフセットする
			if (rect.Y > screen.WorkingArea.Bottom - FormOffsetBegin)
				rect.Y = screen.WorkingArea.Bottom - rect.Height;

			//ウィンドウの右位置調整
			//使用することのない画面の左側にあったら、使用範囲にオフセットする
			if ((rect.X + rect.Width) < FormOffsetBegin)
				rect.X = 0;

			//ウィンドウの上位置調整
			//使用することのない画面の上側にあったら、使用範囲にオフセットする
			if (rect.Y < 0)
				rect.Y = 0;

			// The other checks are as follows. A top below 40 pixels above the working area's
			// bottom puts the window's bottom on it. A right edge under 40 sets X to 0, and a
			// negative Y becomes 0. Width and height are never changed.
			return rect;
		}

		public static Rectangle NormalizeFormBounds(Rectangle bounds)
		{
			// Bounds are returned as given when a screen shows enough of them; otherwise they are
			// clamped to the screen that TryNormalizeFormBounds handed back.
			Screen screen = null;
			// 十分に表示される画面が見つからない
			if (!TryNormalizeFormBounds(bounds, ref screen))
			{
				// 位置を調整する
				return NormalizeFormBounds(bounds, screen);
			}
			// 交差している画面があった
			return bounds;
		}

		#endregion
	}
}
