/*
 * Shows a borderless, top-most wait dialog and runs caller-supplied work on a BackgroundWorker
 * while it is up. Load shows the animation image and swaps in the wait cursor, keeping the
 * previous one. Shown starts the worker with Argument. The worker's three events are passed on to
 * the public events of the same names, and completion sets DialogResult and closes the form.
 * FormClosed then puts the saved cursor back.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Valsano.Controls
{
	/// <summary>
	/// Top-most wait dialog; once shown it runs OnDoWork in the background, then closes with OK, or
	/// Cancel if the handler sets e.Cancel or throws while nothing handles OnRunWorkerCompleted.
	/// </summary>
	public class BackgroundWorkerForm : Form
	{
		private IContainer components;
		private Panel pnlBase;
		private Panel pnlInner;
		private Label lblMessage;
		private PictureBox pbxAvi;
		private BackgroundWorker backgroundWorker1;

		/// <summary>
		/// Read once, when the form is first shown; changing it after that does not reach the
		/// running work.
		/// </summary>
		private Object m_argument;
		private string m_message;
		/// <summary>
		/// Saved in Load and restored in FormClosed, but only if the form still shows the wait
		/// cursor.
		/// </summary>
		private Cursor m_cursor;
		public event DoWorkEventHandler OnDoWork;
		public event ProgressChangedEventHandler OnProgressChanged;
		public event RunWorkerCompletedEventHandler OnRunWorkerCompleted;

		public BackgroundWorkerForm()
		{
			InitializeComponent();
		}

		#region プロパティ
		public object Argument
		{
			get
			{
				return m_argument;
			}
			set
			{
				m_argument = value;
			}
		}

		public string Message
		{
			get
			{
				return m_message;
			}
			set
			{
				m_message = value;
				lblMessage.Text = value;
				Text = value;
			}
		}
		#endregion プロパティ

		#region イベントハンドラ
		private void FMWaitAnimation_Load(object sender, EventArgs e)
		{
			pbxAvi.Image = KsImages.GetKsImage( KsImages.IMAGE_TYPE.KS_GIF_START );

			m_cursor = this.Cursor;
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
		}

		private void FmBGForm_Shown(object sender, EventArgs e)
		{
			// Starting here rather than in Load lets the dialog appear before the work begins.
			backgroundWorker1.RunWorkerAsync( m_argument );
		}

		private void FMWaitAnimation_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (Cursor == System.Windows.Forms.Cursors.WaitCursor)
			{
				Cursor = m_cursor;
			}
		}

		private void backgroundWorker1_DoWork( object sender, DoWorkEventArgs e )
		{
			// Runs off the UI thread. With no subscriber, the work ends at once and the dialog
			// closes with OK.
			if ( OnDoWork != null ) { OnDoWork( sender, e ); }
		}
		private void backgroundWorker1_ProgressChanged( object sender, ProgressChangedEventArgs e )
		{
			// WorkerReportsProgress is set in InitializeComponent, so a DoWork handler can call
			// ReportProgress on the worker it receives as sender.
			if ( OnProgressChanged != null ) { OnProgressChanged( sender, e ); }
		}
		private void backgroundWorker1_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs e )
		{
			if (OnRunWorkerCompleted != null) { OnRunWorkerCompleted( sender, e ); }
			// An exception from OnDoWork yields OK only when a completion subscriber can see e.Error.
			if ( e.Cancelled || ( e.Error != null && OnRunWorkerCompleted == null ) )
			{
				DialogResult = DialogResult.Cancel;
			}
			else
			{
				DialogResult = DialogResult.OK;
			}
			// DialogResult is set first, so a ShowDialog caller gets the outcome.
			Close();
		}
		#endregion イベントハンドラ

		#region Windows フォーム デザイナで生成されたコード
		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region InitializeComponent
		private void InitializeComponent()
		{
			this.pnlBase = new System.Windows.Forms.Panel();
			this.pnlInner = new System.Windows.Forms.Panel();
			this.lblMessage = new System.Windows.Forms.Label();
			this.pbxAvi = new System.Windows.Forms.PictureBox();
			this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
			this.pnlBase.SuspendLayout();
			this.pnlInner.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pbxAvi)).BeginInit();
			this.SuspendLayout();
			// 
			// pnlBase
			// 
			this.pnlBase.BackColor = System.Drawing.SystemColors.ButtonFace;
			this.pnlBase.Controls.Add(this.pnlInner);
			this.pnlBase.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlBase.Location = new System.Drawing.Point(0, 0);
			this.pnlBase.Name = "panel1";
			this.pnlBase.Size = new System.Drawing.Size(392, 56);
			this.pnlBase.TabIndex = 0;
			// 
			// pnlInner
			// 
			this.pnlInner.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlInner.BackColor = System.Drawing.Color.White;
			this.pnlInner.Controls.Add(this.lblMessage);
			this.pnlInner.Controls.Add(this.pbxAvi);
			this.pnlInner.Location = new System.Drawing.Point(6, 6);
			this.pnlInner.Name = "panel2";
			this.pnlInner.Size = new System.Drawing.Size(380, 44);
			this.pnlInner.TabIndex = 0;
			// 
			// lblMessage
			// 
			this.lblMessage.BackColor = System.Drawing.Color.Transparent;
			this.lblMessage.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.lblMessage.Location = new System.Drawing.Point(45, 13);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(328, 18);
			this.lblMessage.TabIndex = 3;
			this.lblMessage.Text = "1234567890123456789";
			this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pbxAvi
			// 
			this.pbxAvi.BackColor = System.Drawing.Color.Transparent;
			this.pbxAvi.Location = new System.Drawing.Point(5, 5);
			this.pbxAvi.Name = "pbxAvi";
			this.pbxAvi.Size = new System.Drawing.Size(34, 34);
			this.pbxAvi.TabIndex = 2;
			this.pbxAvi.TabStop = false;
			// 
			// backgroundWorker1
			// 
			this.backgroundWorker1.WorkerReportsProgress = true;
			this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
			this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
			this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
			// 
			// FMWaitAnimationBG
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(392, 56);
			this.Controls.Add(this.pnlBase);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "FMWaitAnimationBG";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "FMWaitAnimation";
			this.TopMost = true;
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FMWaitAnimation_FormClosed);
			this.Shown += new System.EventHandler(this.FmBGForm_Shown);
			this.Load += new System.EventHandler(this.FMWaitAnimation_Load);
			this.pnlBase.ResumeLayout(false);
			this.pnlInner.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pbxAvi)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion InitializeComponent

		#endregion Windows フォーム デザイナで生成されたコード

	}
}
