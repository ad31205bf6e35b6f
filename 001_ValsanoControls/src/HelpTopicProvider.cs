/*
 * Attaches a help topic ID to forms and user controls through a designer-extended property. When
 * such a control raises HelpRequested, the topic and the configured help file are passed to
 * KsApplication.DoShowHelp. SetHelpTopicID records the ID in a hashtable keyed by control and
 * subscribes the handler only for a non-empty ID. The handler reads the ID back through
 * GetHelpTopicID.
 */
using System;
using System.Windows.Forms;
using Valsano.Utils;
using System.ComponentModel;

namespace Valsano.Controls
{
	/// <summary>
	/// フォームおよびユーザーコントロールに状況感知型のヘルプIDを提供します。
	/// </summary>
	[System.ComponentModel.ProvideProperty("HelpTopicID", typeof(System.Windows.Forms.Control))]
    public class HelpTopicProvider : System.ComponentModel.Component,System.ComponentModel.IExtenderProvider
	{
		private System.ComponentModel.IContainer components;

        /// <summary>
        /// コンテキスト特定ヘルプ対応コントロールとのマッピングを保持します。
        /// </summary>
		private System.Collections.Hashtable helpTopicMapping = new System.Collections.Hashtable();
        /// <summary>
        /// コンテキスト特定ヘルプのヘルプファイルです。
        /// </summary>
		private string helpFile = "";

        /// <summary>
        /// デフォルトコンストラクタです。
        /// </summary>
		public HelpTopicProvider()
		{
			// この呼び出しはデザイナで必要です。
			InitializeComponent();
		}

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="container">コンテナ</param>
		public HelpTopicProvider(System.ComponentModel.IContainer container)
		{
			// The component is added to the given container so that it is disposed along with it.
			container.Add(this);
			//
			// この呼び出しはデザイナで必要です。
			InitializeComponent();
		}

        /// <summary>
        /// IExtenderProvider のメンバです。
        /// 対象コントロールの拡張プロパティを使用可能かどうか返します。
        /// </summary>
        /// <param name="target">対象のオブジェクト</param>
        /// <returns>使用可能な場合 true</returns>
		bool System.ComponentModel.IExtenderProvider.CanExtend(object target)
		{
            // FormとUserControlだけに使用できる
            return target is Form || target is UserControl;
		}
		
		[System.ComponentModel.Category("HelpTopicProvider")]
		[System.ComponentModel.DefaultValue("")]
		[System.ComponentModel.Description("状況感知型のヘルプIDを設定します。")]
		public virtual void SetHelpTopicID(System.Windows.Forms.Control ctl, string topicID)
		{
			// Setting the ID again overwrites the earlier entry instead of adding a duplicate key.
			if (helpTopicMapping.Contains(ctl) == false)
				helpTopicMapping.Add(ctl, topicID);
			else
				helpTopicMapping[ctl] = topicID;

			// The handler is removed before it is added again, so repeated calls never stack
			// subscriptions. An empty ID leaves the control unsubscribed.
			ctl.HelpRequested -= new HelpEventHandler(HelpRequested);
			if (topicID != "")
				ctl.HelpRequested += new HelpEventHandler(HelpRequested);
		}

		public virtual string GetHelpTopicID(System.Windows.Forms.Control ctl)
		{
			// Controls never passed to SetHelpTopicID report an empty ID.
			if (helpTopicMapping.Contains(ctl) == false)
				return "";
			return (string)helpTopicMapping[ctl];
		}

		private void HelpRequested(object sender, HelpEventArgs e)
		{
			// Help that another handler has already marked handled is not shown again.
			if (e.Handled == false)
			{
				Control ctl = (Control)sender;
				
				string topicID = GetHelpTopicID(ctl);
				if (topicID != "")
				{
                    HelpTopicEventArgs ev = new HelpTopicEventArgs();
                    ev.Handled = e.Handled;
                    ev.HelpFile = helpFile;
                    ev.TopicID = topicID;
                    KsApplication.DoShowHelp(this, ev);
                    // The Handled result from DoShowHelp is copied back so that the event stops
                    // here when help was shown.
                    e.Handled = ev.Handled;
				}
			}
		}

        /// <summary>
        /// ヘルプファイル名を設定します。
        /// </summary>
		public string HelpFile
		{
			// Write-only: the file name is read only when help is requested.
			set
			{
				this.helpFile = value;
			}
		}

        /// <summary>
        /// このクラスが使用する全てのリソースをクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
