/*
 * Moves focus to an off-screen, IME-disabled host while ribbon key tips are shown and gives it
 * back afterwards. It also numbers quick-access toolbar items and rebuilds tab panels whose
 * controls are out of order. OnShowKeyTipsChanged saves the focused control, focuses the host and
 * counts show and hide calls. When the count returns to zero it posts WM_KEYTIPS_CLOSED, which
 * WndProc handles by refocusing the saved control.
 */
using System;
using System.Collections.Generic;
using DevComponents.DotNetBar;
using System.Windows.Forms;
using Valsano.Win32;

namespace Valsano.Controls.Ribbon
{
	/// <summary>RibbonControlのKeyTipsの起動時に時間がかかる問題に対処</summary>
	public class RibbonControlEx : RibbonControl
	{
		private FocusHostControl mPreKeyTipsContainer = null;
		Control preFocusedControl;
		/// <summary>
		/// Set when the restore message is posted and cleared by the next show call and by WndProc.
		/// WndProc restores focus only if it is still set.
		/// </summary>
		bool preFocusFixed = false;
		// OnShowKeyTipsChangedは2回呼ばれ、１回目はtrue、２回目はfalse
		int showKeyTipsStarted = 0;

		/// <summary>KeyTipsが閉じられた後にフォーカスを戻すためのメッセージ(WM_USER + 111)</summary>
		private const uint WM_KEYTIPS_CLOSED = 0x046F;

		#region ctor
		/// <summary>ctor</summary>
		public RibbonControlEx() : base()
		{
		}

		#endregion

		/// <summary>ShowKeyTipsの変更操作をフックして処理を行ないます</summary>
		/// <param name="showKeyTips"> 表示するかどうか</param>
		protected override void OnShowKeyTipsChanged(bool showKeyTips)
		{
			if (showKeyTips)
			{
				showKeyTipsStarted++;
				// KeyTipsを出す直前にフォーカスを持っていたコントロールを覚えておき、
				// FocusHostControlにフォーカスを移してからショートカットキーの表示を
				// 行なう
				Form form = this.FindForm();
				if (mPreKeyTipsContainer == null)
				{
					mPreKeyTipsContainer = new FocusHostControl();
					mPreKeyTipsContainer.Size = new System.Drawing.Size(1, 1);
					mPreKeyTipsContainer.Location = new System.Drawing.Point(-100, -100);
					form.Controls.Add(mPreKeyTipsContainer);
				}
				if (preFocusedControl == null && !preFocusFixed)
				{
					// GetActiveControl descends through nested ContainerControls, so the innermost
					// focused control is the one saved.
					preFocusedControl = GetActiveControl(form);
					mPreKeyTipsContainer.Visible = true;
					mPreKeyTipsContainer.Focus();
				}
				preFocusFixed = false;
			}
			else
			{
				// After decrementing, restoration is queued only when every show has been matched
				// by a hide, a control was saved, the host is visible, the saved control lacks
				// focus and no restore is pending.
				showKeyTipsStarted--;
				// KeyTipの表示（重めな処理）が完了した直後にフォーカスをキーを押下した時点で
				// 得ていたコントローラに戻す処理を前もって詰んでおく
				// 入れ子や、OnShowKeyTipsChangedの呼ばれた順に寄って挙動が異なる。
				if (showKeyTipsStarted == 0 &&
					preFocusedControl != null &&
					mPreKeyTipsContainer.Visible &&
					!preFocusedControl.Focused &&
					!preFocusFixed)
				{
					preFocusFixed = true;
					// PostMessage only queues the message, so the restore runs after the current
					// key-tips processing returns.
					User32DLL.PostMessage(this.Handle, WM_KEYTIPS_CLOSED, 0, 0);
				}
			}
		}

		/// <summary>WindowMessageを処理します。KeyTipの処理用</summary>
		/// <param name="m">メッセージ</param>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_KEYTIPS_CLOSED)
			{
				Form form = this.FindForm();
				if (preFocusFixed)
				{
					// If focus has left the host in the meantime, it is not taken back. In both
					// cases the saved control is forgotten and the host is hidden.
					if (mPreKeyTipsContainer.Focused &&
						preFocusedControl.CanFocus)
					{
						preFocusedControl.Focus();
					}
					preFocusedControl = null;
					mPreKeyTipsContainer.Visible = false;
				}
				preFocusFixed = false;
				return;
			}
			base.WndProc(ref m);
		}

		private Control GetActiveControl(ContainerControl parentControl)
		{
			Control ret = null;
			if (parentControl.ActiveControl != null)
			{
				ret = parentControl.ActiveControl;
				if (ret is ContainerControl)
				{
					Control child = GetActiveControl((ContainerControl)ret);
					if (child != null)
						ret = child;
				}
			}
			return ret;
		}

		/// <summary>QuickToolBarのカスタマイズ内容が適用された後に呼ばれます</summary>
		protected override void OnAfterQatDialogChangesApplied()
		{
			base.OnAfterQatDialogChangesApplied();
			RecalcLayout();
		}

		/// <summary>RibonControlのレイアウトを再計算する処理です</summary>
		public override void RecalcLayout()
		{
			base.RecalcLayout();
			int alt = 1;
			bool first2Digits = false;	// Alt +数字を2桁にするかどうか
			// Starts at index 1, so the first quick-toolbar item gets no key tip here. Items with
			// a non-empty Tag are numbered up to 99, and every scanned item loses its AccessKey.
			for (int i = 1; i < this.QuickToolbarItems.Count; i++)
			{
				BaseItem item = QuickToolbarItems[i];
				if (item.Tag != null && item.Tag.ToString() != "" && alt <= 99)
				{
					item.AccessKey = (char)0;
					item.KeyTips = alt.ToString();
					// Reflects the last number given, so it is true once ten or more items are
					// numbered.
					first2Digits = alt >= 10;
					alt++;
				}
				else
				{
					item.AccessKey = (char)0;
				}
			}

			// Altキーで表示させる文字数を揃える
			if (first2Digits)
			{
				// With 12 numbered items the tips become "01" to "12". Any other item from index 1
				// that already has a KeyTips text is padded as well.
				for (int i = 1; i < this.QuickToolbarItems.Count; i++)
				{
					BaseItem item = QuickToolbarItems[i];
					if (item.KeyTips != null && item.KeyTips != "")
					{
						if (first2Digits)
							item.KeyTips = item.KeyTips.PadLeft(2, '0');
					}
				}
			}
		}

		#region タブを切り替えた時にリボンバーの見た目がおかしくなる時がある問題の対処
		/// <summary>
		/// SelectedRibonTabが変更された時の処理<br/>
		/// これを呼びたい時はRibonTab.Panelがサイズ変更されたイベントの時など
		/// </summary>
		/// <param name="e">イベント引数</param>
		protected override void OnSelectedRibbonTabChanged(EventArgs e)
		{
			AdjustRibonnBarPosition( SelectedRibbonTabItem );
			base.OnSelectedRibbonTabChanged(e);
		}

		/// <summary>
		/// 各コントローラが適切に出来ておらず、ボタン間にスペースが出来たりしている問題を対処<br/>
		/// 適切な位置がスペースが出来ていればリボンタブをつかって、コントロールが横に
		/// 左から右にきれいに整列するようにします。
		/// </summary>
		public static void AdjustRibonnBarPosition(RibbonTabItem ribbonTab)
		{
			if (ribbonTab !=null && ribbonTab.Panel != null && ribbonTab.Panel.Controls.Count > 1)
			{
				bool posAdjustNeeded = false;
				// コントロールが追加された順番にコントロールが入っているを
				// 仮定している
				int prevLeft = ribbonTab.Panel.Controls[0].Left;
				for (int i = 1; i < ribbonTab.Panel.Controls.Count; i++)
				{
					Control currControl = ribbonTab.Panel.Controls[i];
					// Left values must not increase along the collection. Lefts of 300, 150, 0
					// pass, while 300, 0, 150 trigger a rebuild.
					if (prevLeft < currControl.Left)
					{
						posAdjustNeeded = true;
						break;
					}
					else
					{
						prevLeft = currControl.Left;
					}
				}
				if (posAdjustNeeded)
				{
					AdjustRibonnBarSize( ribbonTab );
				}
			}
		}

		/// <summary>コントロールが追加された順番にコントロールが表示されるように、サイズ調整する</summary>
		public static void AdjustRibonnBarSize( RibbonTabItem ribbonTab )
		{
			// The controls are copied first because the collection is then cleared; they are
			// re-added in the same order with Left reset to 0. ribbonTab and its Panel must be
			// non-null.
			List<Control> tempControlList = new List<Control>();
			foreach ( Control control in ribbonTab.Panel.Controls )
			{
				tempControlList.Add( control );
			}
			ribbonTab.Panel.Controls.Clear();
			foreach ( Control control in tempControlList )
			{
				control.Left = 0;
				ribbonTab.Panel.Controls.Add( control );
			}
		}
		#endregion

		private class FocusHostControl : Control
		{
			public FocusHostControl()
				: base()
			{
				this.ImeMode = ImeMode.Disable;
			}
		}
	}
}
