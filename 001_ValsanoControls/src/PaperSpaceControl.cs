/*
 * Edits a paper's four margins (top, bottom, left, right) in millimetres through four numeric
 * up-down boxes arranged around a picture. The control keeps no margin state of its own: every
 * value and maximum property reads and writes the matching box directly, so the boxes are the
 * single source of truth. The constructor runs the designer setup first and then widens each box's
 * range, so those ranges replace the 0 to 100 written by the designer.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using DevComponents.DotNetBar;
using Valsano.Data;

namespace Valsano.Controls
{
	public class PaperSpaceControl : UserControl
	{
		/// <summary>
		/// Ranges applied in the constructor; the top/bottom pair and the left/right pair currently
		/// hold equal values but are set separately.
		/// </summary>
		private const double DEFAULT_MIN_VALUE = 0;
		private const double DEFAULT_MAX_VALUE = 999.9;
		private const double DEFAULT_SIDE_MIN_VALUE = 0;
		private const double DEFAULT_SIDE_MAX_VALUE = 999.9;

		/// <summary>
		/// 用紙余白コントロールを初期化します。
		/// </summary>
		public PaperSpaceControl()
		{
			// Must come first: the boxes only exist after InitializeComponent, and the range
			// assignments below must follow its MinValue/MaxValue of 0 and 100 so that 999.9
			// replaces 100. Only MinValue and MaxValue change here; the designer's Minimum and
			// Maximum stay as it set them.
			InitializeComponent();
			this.dbiTop.MinValue = DEFAULT_MIN_VALUE;
			this.dbiBottom.MinValue = DEFAULT_MIN_VALUE;
			this.dbiTop.MaxValue = DEFAULT_MAX_VALUE;
			this.dbiBottom.MaxValue = DEFAULT_MAX_VALUE;
			this.dbiLeft.MinValue = DEFAULT_SIDE_MIN_VALUE;
			this.dbiRight.MinValue = DEFAULT_SIDE_MIN_VALUE;
			this.dbiLeft.MaxValue = DEFAULT_SIDE_MAX_VALUE;
			this.dbiRight.MaxValue = DEFAULT_SIDE_MAX_VALUE;
		}

		#region 現在の用紙余白データの操作
		/// <summary>
		/// 用紙余白情報を操作するプロパティです。
		/// </summary>
		[Description("Gets or sets the PaperSpaceTopValue")]
		[Category("その他")]
		[Browsable(true)]
		public double TopValue
		{
			// Passes straight through, so any range handling on out-of-range input is whatever the
			// box does.
			set { this.dbiTop.Value = value; }
			get { return this.dbiTop.Value; }
		}

		/// <summary>
		/// 用紙余白情報を操作するプロパティです。
		/// </summary>
		[Description("Gets or sets the PaperSpaceLeftValue")]
		[Category("その他")]
		[Browsable(true)]
		public double LeftValue
		{
			set { this.dbiLeft.Value = value; }
			get { return this.dbiLeft.Value; }
		}

		/// <summary>
		/// 用紙余白情報を操作するプロパティです。
		/// </summary>
		[Description("Gets or sets the PaperSpaceRightValue")]
		[Category("その他")]
		[Browsable(true)]
		public double RightValue
		{
			set { this.dbiRight.Value = value; }
			get { return this.dbiRight.Value; }
		}

		/// <summary>
		/// 用紙余白情報を操作するプロパティです。
		/// </summary>
		[Description("Gets or sets the PaperSpaceBottomValue")]
		[Category("その他")]
		[Browsable(true)]
		public double BottomValue
		{
			set { this.dbiBottom.Value = value; }
			get { return this.dbiBottom.Value; }
		}
		#endregion

		#region 最大値　※普通の設計ではありえないけど。
		/// <summary>
		/// 用紙余白情報を操作するプロパティです。
		///<para>
		/// 最大値を変更します。最小値は0固定。
		///</para>
		/// </summary>
		[Description("Gets or sets the PaperSpaceMaxTopValue")]
		[Category("その他")]
		[Browsable(true)]
		public double TopMaxValue
		{
			// Changes only the box's upper limit; the lower limit stays at the constructor's
			// DEFAULT_MIN_VALUE.
			set { this.dbiTop.MaxValue = value; }
			get { return this.dbiTop.MaxValue; }
		}

		/// <summary>
		/// 用紙余白情報を操作するプロパティです。
		///<para>
		/// 最大値を変更します。最小値は0固定。
		///</para>
		/// </summary>
		[Description("Gets or sets the PaperSpaceMaxLeftValue")]
		[Category("その他")]
		[Browsable(true)]
		public double LeftMaxValue
		{
			set { this.dbiLeft.MaxValue = value; }
			get { return this.dbiLeft.MaxValue; }
		}

		/// <summary>
		/// 用紙余白情報を操作するプロパティです。
		///<para>
		/// 最大値を変更します。最小値は0固定。
		///</para>
		/// </summary>
		[Description("Gets or sets the PaperSpaceMaxRightValue")]
		[Category("その他")]
		[Browsable(true)]
		public double RightMaxValue
		{
			set { this.dbiRight.MaxValue = value; }
			get { return this.dbiRight.MaxValue; }
		}

		/// <summary>
		/// 用紙余白情報を操作するプロパティです。
		///<para>
		/// 最大値を変更します。最小値は0固定。
		///</para>
		/// </summary>
		[Description("Gets or sets the PaperSpaceMaxBottomValue")]
		[Category("その他")]
		[Browsable(true)]
		public double BottomMaxValue
		{
			set { this.dbiBottom.MaxValue = value; }
			get { return this.dbiBottom.MaxValue; }
		}
		#endregion

		#region デザインコントロール部分
		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Disposing components also releases the four boxes, since each was constructed with
			// this container.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// このメソッドはデザイナでしか使用できません。
		/// コードエディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.labelX8 = new DevComponents.DotNetBar.LabelX();
			this.labelX7 = new DevComponents.DotNetBar.LabelX();
			this.labelX13 = new DevComponents.DotNetBar.LabelX();
			this.labelX14 = new DevComponents.DotNetBar.LabelX();
			this.labelX15 = new DevComponents.DotNetBar.LabelX();
			this.labelX16 = new DevComponents.DotNetBar.LabelX();
			this.labelX17 = new DevComponents.DotNetBar.LabelX();
			this.labelX18 = new DevComponents.DotNetBar.LabelX();
			this.dbiBottom = new NumericUpDownExDouble(this.components);
			this.dbiRight = new NumericUpDownExDouble(this.components);
			this.dbiLeft = new NumericUpDownExDouble(this.components);
			this.dbiTop = new NumericUpDownExDouble(this.components);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dbiBottom)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dbiRight)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dbiLeft)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dbiTop)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::Valsano.Controls.Properties.Resources.PaperSpace;
			this.pictureBox1.Location = new System.Drawing.Point(93, 51);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(69, 53);
			this.pictureBox1.TabIndex = 180;
			this.pictureBox1.TabStop = false;
			// 
			// labelX8
			// 
			this.labelX8.AutoSize = true;
			this.labelX8.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.labelX8.Location = new System.Drawing.Point(182, 60);
			this.labelX8.Name = "labelX8";
			this.labelX8.Size = new System.Drawing.Size(25, 16);
			this.labelX8.TabIndex = 6;
			this.labelX8.Text = "右：";
			// 
			// labelX7
			// 
			this.labelX7.AutoSize = true;
			this.labelX7.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.labelX7.Location = new System.Drawing.Point(5, 60);
			this.labelX7.Name = "labelX7";
			this.labelX7.Size = new System.Drawing.Size(25, 16);
			this.labelX7.TabIndex = 3;
			this.labelX7.Text = "左：";
			// 
			// labelX13
			// 
			this.labelX13.AutoSize = true;
			this.labelX13.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.labelX13.Location = new System.Drawing.Point(93, 113);
			this.labelX13.Name = "labelX13";
			this.labelX13.Size = new System.Drawing.Size(25, 16);
			this.labelX13.TabIndex = 9;
			this.labelX13.Text = "下：";
			// 
			// labelX14
			// 
			this.labelX14.AutoSize = true;
			this.labelX14.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.labelX14.Location = new System.Drawing.Point(93, 3);
			this.labelX14.Name = "labelX14";
			this.labelX14.Size = new System.Drawing.Size(25, 16);
			this.labelX14.TabIndex = 0;
			this.labelX14.Text = "上：";
			// 
			// labelX15
			// 
			this.labelX15.AutoSize = true;
			this.labelX15.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.labelX15.Location = new System.Drawing.Point(244, 79);
			this.labelX15.Name = "labelX15";
			this.labelX15.Size = new System.Drawing.Size(25, 16);
			this.labelX15.TabIndex = 8;
			this.labelX15.Text = "mm";
			// 
			// labelX16
			// 
			this.labelX16.AutoSize = true;
			this.labelX16.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.labelX16.Location = new System.Drawing.Point(67, 79);
			this.labelX16.Name = "labelX16";
			this.labelX16.Size = new System.Drawing.Size(25, 16);
			this.labelX16.TabIndex = 5;
			this.labelX16.Text = "mm";
			// 
			// labelX17
			// 
			this.labelX17.AutoSize = true;
			this.labelX17.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.labelX17.Location = new System.Drawing.Point(155, 132);
			this.labelX17.Name = "labelX17";
			this.labelX17.Size = new System.Drawing.Size(25, 16);
			this.labelX17.TabIndex = 11;
			this.labelX17.Text = "mm";
			// 
			// labelX18
			// 
			this.labelX18.AutoSize = true;
			this.labelX18.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.labelX18.Location = new System.Drawing.Point(155, 22);
			this.labelX18.Name = "labelX18";
			this.labelX18.Size = new System.Drawing.Size(25, 16);
			this.labelX18.TabIndex = 2;
			this.labelX18.Text = "mm";
			// 
			// dbiBottom
			// 
			this.dbiBottom.DecimalPlaces = 1;
			this.dbiBottom.Location = new System.Drawing.Point(91, 129);
			this.dbiBottom.Maximum = 100D;
			this.dbiBottom.MaxValue = 100D;
			this.dbiBottom.Minimum = 0D;
			this.dbiBottom.MinValue = 0D;
			this.dbiBottom.Name = "dbiBottom";
			this.dbiBottom.Size = new System.Drawing.Size(63, 19);
			this.dbiBottom.TabIndex = 184;
			this.dbiBottom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.dbiBottom.Value = 0D;
			// 
			// dbiRight
			// 
			this.dbiRight.DecimalPlaces = 1;
			this.dbiRight.Location = new System.Drawing.Point(180, 76);
			this.dbiRight.Maximum = 100D;
			this.dbiRight.MaxValue = 100D;
			this.dbiRight.Minimum = 0D;
			this.dbiRight.MinValue = 0D;
			this.dbiRight.Name = "dbiRight";
			this.dbiRight.Size = new System.Drawing.Size(63, 19);
			this.dbiRight.TabIndex = 183;
			this.dbiRight.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.dbiRight.Value = 0D;
			// 
			// dbiLeft
			// 
			this.dbiLeft.DecimalPlaces = 1;
			this.dbiLeft.Location = new System.Drawing.Point(3, 76);
			this.dbiLeft.Maximum = 100D;
			this.dbiLeft.MaxValue = 100D;
			this.dbiLeft.Minimum = 0D;
			this.dbiLeft.MinValue = 0D;
			this.dbiLeft.Name = "dbiLeft";
			this.dbiLeft.Size = new System.Drawing.Size(63, 19);
			this.dbiLeft.TabIndex = 182;
			this.dbiLeft.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.dbiLeft.Value = 0D;
			// 
			// dbiTop
			// 
			this.dbiTop.DecimalPlaces = 1;
			this.dbiTop.Location = new System.Drawing.Point(91, 19);
			this.dbiTop.Maximum = 100D;
			this.dbiTop.MaxValue = 100D;
			this.dbiTop.Minimum = 0D;
			this.dbiTop.MinValue = 0D;
			this.dbiTop.Name = "dbiTop";
			this.dbiTop.Size = new System.Drawing.Size(63, 19);
			this.dbiTop.TabIndex = 181;
			this.dbiTop.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.dbiTop.Value = 0D;
			// 
			// PaperSpaceControl
			// 　
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.dbiBottom);
			this.Controls.Add(this.dbiRight);
			this.Controls.Add(this.dbiLeft);
			this.Controls.Add(this.dbiTop);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.labelX8);
			this.Controls.Add(this.labelX7);
			this.Controls.Add(this.labelX13);
			this.Controls.Add(this.labelX14);
			this.Controls.Add(this.labelX15);
			this.Controls.Add(this.labelX16);
			this.Controls.Add(this.labelX17);
			this.Controls.Add(this.labelX18);
			this.Name = "PaperSpaceControl";
			this.Size = new System.Drawing.Size(274, 153);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dbiBottom)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dbiRight)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dbiLeft)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dbiTop)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		/// <summary>
		/// Owns the numeric boxes, which are created with it in InitializeComponent, and is
		/// released in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.PictureBox pictureBox1;
		private LabelX labelX8;
		private LabelX labelX7;
		private LabelX labelX13;
		private LabelX labelX14;
		private LabelX labelX15;
		private LabelX labelX16;
		private LabelX labelX17;
		private LabelX labelX18;
		/// <summary>
		/// Each box holds the live value behind one margin property; the "dbi" prefix is kept as
		/// named.
		/// </summary>
		private NumericUpDownExDouble dbiBottom;
		private NumericUpDownExDouble dbiRight;
		private NumericUpDownExDouble dbiLeft;
		private NumericUpDownExDouble dbiTop;
		#endregion
	}
}
