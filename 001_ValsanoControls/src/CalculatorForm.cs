/*
 * Pops up a small calculator window whose buttons and keyboard shortcuts each forward to one
 * action on a CalculatorUtility instance held by the form. That instance reports back through its
 * view-draw event, and the handler here writes the text to the label, so the form keeps no number
 * state of its own. The OK button and the optional hide-on-deactivate only hide the window. The
 * form stays alive, so a caller can read IsClickButtonOK and GetDisplayValue afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Valsano.Utils;

namespace Valsano.Controls
{
	public class CalculatorForm : Office2007Form
	{
		#region デザイナ

		private System.ComponentModel.IContainer components = null;
		private Label textLabel;
		private PanelEx panelEx1;
		private BitButton btnOK;
		private BitButton btnCE;
		private BitButton btnSqrt;
		private BitButton btnPercent;
		private BitButton btnPlusMinus;
		private BitButton btn000;
		private BitButton btn7;
		private BitButton btn8;
		private BitButton btn9;
		private BitButton btn4;
		private BitButton btn5;
		private BitButton btn6;
		private BitButton btn0;
		private BitButton btn1;
		private BitButton btn2;
		private BitButton btn3;
		private BitButton btnDot;
		private BitButton btnDevide;
		private BitButton btnMultiplication;
		private BitButton btnMinus;
		private BitButton btnPlus;
		private BitButton btnEqual;
		private BitButton btnC;

		/// <summary>
		/// Disposing the designer container also disposes every BitButton, because each button was
		/// created with that container.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.textLabel = new System.Windows.Forms.Label();
			this.btnOK = new Valsano.Controls.BitButton(this.components);
			this.btnCE = new Valsano.Controls.BitButton(this.components);
			this.btnSqrt = new Valsano.Controls.BitButton(this.components);
			this.btnPercent = new Valsano.Controls.BitButton(this.components);
			this.btnPlusMinus = new Valsano.Controls.BitButton(this.components);
			this.btn000 = new Valsano.Controls.BitButton(this.components);
			this.btn7 = new Valsano.Controls.BitButton(this.components);
			this.btn8 = new Valsano.Controls.BitButton(this.components);
			this.btn9 = new Valsano.Controls.BitButton(this.components);
			this.btn4 = new Valsano.Controls.BitButton(this.components);
			this.btn5 = new Valsano.Controls.BitButton(this.components);
			this.btn6 = new Valsano.Controls.BitButton(this.components);
			this.btn0 = new Valsano.Controls.BitButton(this.components);
			this.btn1 = new Valsano.Controls.BitButton(this.components);
			this.btn2 = new Valsano.Controls.BitButton(this.components);
			this.btn3 = new Valsano.Controls.BitButton(this.components);
			this.btnDot = new Valsano.Controls.BitButton(this.components);
			this.btnDevide = new Valsano.Controls.BitButton(this.components);
			this.btnMultiplication = new Valsano.Controls.BitButton(this.components);
			this.btnMinus = new Valsano.Controls.BitButton(this.components);
			this.btnPlus = new Valsano.Controls.BitButton(this.components);
			this.btnEqual = new Valsano.Controls.BitButton(this.components);
			this.btnC = new Valsano.Controls.BitButton(this.components);
			this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
			this.panelEx1.SuspendLayout();
			this.SuspendLayout();
			// 
			// textLabel
			// 
			this.textLabel.BackColor = System.Drawing.Color.White;
			this.textLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textLabel.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.textLabel.Location = new System.Drawing.Point(16, 16);
			this.textLabel.Name = "textLabel";
			this.textLabel.Size = new System.Drawing.Size(224, 21);
			this.textLabel.TabIndex = 30;
			this.textLabel.Text = "123456.7890";
			this.textLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// btnOK
			// 
			this.btnOK.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.btnOK.ForeColor = System.Drawing.Color.Black;
			this.btnOK.Image = null;
			this.btnOK.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnOK.ImageButtonType = Valsano.Controls.BitButton.BUTTON_TYPE.KS_BTN_NONE;
			this.btnOK.IsSelectable = false;
			this.btnOK.Location = new System.Drawing.Point(170, 49);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(70, 25);
			this.btnOK.TabIndex = 29;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCE
			// 
			this.btnCE.ForeColor = System.Drawing.Color.Red;
			this.btnCE.Image = null;
			this.btnCE.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnCE.ImageButtonType = Valsano.Controls.BitButton.BUTTON_TYPE.KS_BTN_NONE;
			this.btnCE.IsSelectable = false;
			this.btnCE.Location = new System.Drawing.Point(94, 49);
			this.btnCE.Name = "btnCE";
			this.btnCE.Size = new System.Drawing.Size(70, 25);
			this.btnCE.TabIndex = 28;
			this.btnCE.Text = "CE";
			this.btnCE.UseVisualStyleBackColor = true;
			this.btnCE.Click += new System.EventHandler(this.btnCE_Click);
			// 
			// btnSqrt
			// 
			this.btnSqrt.ForeColor = System.Drawing.Color.Blue;
			this.btnSqrt.Image = null;
			this.btnSqrt.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnSqrt.ImageButtonType = Valsano.Controls.BitButton.BUTTON_TYPE.KS_BTN_NONE;
			this.btnSqrt.IsSelectable = false;
			this.btnSqrt.Location = new System.Drawing.Point(200, 80);
			this.btnSqrt.Name = "btnSqrt";
			this.btnSqrt.Size = new System.Drawing.Size(40, 25);
			this.btnSqrt.TabIndex = 27;
			this.btnSqrt.Tag = "";
			this.btnSqrt.Text = "√";
			this.btnSqrt.UseVisualStyleBackColor = true;
			this.btnSqrt.Click += new System.EventHandler(this.btnSqrt_Click);
			// 
			// btnPercent
			// 
			this.btnPercent.ForeColor = System.Drawing.Color.Blue;
			this.btnPercent.Image = null;
			this.btnPercent.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnPercent.ImageButtonType = Valsano.Controls.BitButton.BUTTON_TYPE.KS_BTN_NONE;
			this.btnPercent.IsSelectable = false;
			this.btnPercent.Location = new System.Drawing.Point(200, 111);
			this.btnPercent.Name = "btnPercent";
			this.btnPercent.Size = new System.Drawing.Size(40, 25);
			this.btnPercent.TabIndex = 26;
			this.btnPercent.Tag = "";
			this.btnPercent.Text = "%";
			this.btnPercent.UseVisualStyleBackColor = true;
			this.btnPercent.Click += new System.EventHandler(this.btnPercent_Click);
			// 
			// btnPlusMinus
			// 
			this.btnPlusMinus.ForeColor = System.Drawing.Color.Blue;
			this.btnPlusMinus.Image = null;
			this.btnPlusMinus.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnPlusMinus.ImageButtonType = Valsano.Controls.BitButton.BUTTON_TYPE.KS_BTN_NONE;
			this.btnPlusMinus.IsSelectable = false;
			this.btnPlusMinus.Location = new System.Drawing.Point(200, 142);
			this.btnPlusMinus.Name = "btnPlusMinus";
			this.btnPlusMinus.Size = new System.Drawing.Size(40, 25);
			this.btnPlusMinus.TabIndex = 25;
			this.btnPlusMinus.Tag = "";
			this.btnPlusMinus.Text = "+/-";
			this.btnPlusMinus.UseVisualStyleBackColor = true;
			this.btnPlusMinus.Click += new System.EventHandler(this.btnPlusMinus_Click);
			// 
			// btn000
			// 
			this.btn000.ForeColor = System.Drawing.Color.Blue;
			this.btn000.Image = null;
			this.btn000.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btn000.ImageButtonType = Valsano.Controls.BitButton.BUTTON_TYPE.KS_BTN_NONE;
			this.btn000.IsSelectable = false;
			this.btn000.Location = new System.Drawing.Point(62, 173);
			this.btn000.Name = "btn000";
			this.btn000.Size = new System.Drawing.Size(40, 25);
			this.btn000.TabIndex = 21;
			this.btn000.Tag = "";
			this.btn000.Text = "000";
			this.btn000.UseVisualStyleBackColor = true;
			this.btn000.Click += new System.EventHandler(this.btn000_Click);
			// 
			// btn7
			// 
			this.btn7.ForeColor = System.Drawing.Color.Blue;
			this.btn7.Image = null;
			this.btn7.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btn7.ImageButtonType = Valsano.Controls.BitButton.BUTTON_TYPE.KS_BTN_NONE;
			this.btn7.IsSelectable = false;
			this.btn7.Location = new System.Drawing.Point(16, 80);
			this.btn7.Name = "btn7";
			this.btn7.Size = new System.Drawing.Size(40, 25);
			this.btn7.TabIndex = 18;
			this.btn7.Tag = "7";
			this.btn7.Text = "7";
			this.btn7.UseVisualStyleBackColor = true;
			this.btn7.Click += new System.EventHandler(this.btn_Click);
			// 
			// btn8
			// 
			this.btn8.ForeColor = System.Drawing.Color.Blue;
			this.btn8.Image = null;
			this.btn8.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btn8.ImageButtonType = Valsano.Controls.BitButton.BUTTON_TYPE.KS_BTN_NONE;
			this.btn8.IsSelectable = false;
			this.btn8.Location = new System.Drawing.Point(62, 80);
			this.btn8.Name = "btn8";
			this.btn8.Size = new System.Drawing.Size(40, 25);
			this.btn8.TabIndex = 17;
			this.btn8.Tag = "8";
			this.btn8.Text = "8";
			this.btn8.UseVisualStyleBackColor = true;
			this.btn8.Click += new System.EventHandler(this.btn_Click);
			// 
			// btn9
			// 
			this.btn9.ForeColor = System.Drawing.Color.Blue;
			this.btn9.Image = null;
			this.btn9.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btn9.ImageButtonType = Valsano.Controls.BitButton.BUTTON_TYPE.KS_BTN_NONE;
			this.btn9.IsSelectable = false;
			this.btn9.Location = new System.Drawing.Point(108, 80);
			this.btn9.Name = "btn9";
			this.btn9.Size = new System.Drawing.Size(40, 25);
			this.btn9.TabIndex = 16;
			this.btn9.Tag = "9";
			this.btn9.Text = "9";
			this.btn9.UseVisualStyleBackColor = true;
			this.btn9.Click += new System.EventHandler(this.btn_Click);
			// 
			// btn4
			// 
			this.btn4.ForeColor = System.Drawing.Color.Blue;
			this.btn4.Image = null;
			this.btn4.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btn4.ImageButtonType = Valsano.Controls.BitButton.BUTTON_TYPE.KS_BTN_NONE;
			this.btn4.IsSelectable = false;
			this.btn4.Location = new System.Drawing.Point(16, 111);
			this.btn4.Name = "btn4";
			this.btn4.Size = new System.Drawing.Size(40, 25);
			this.btn4.TabIndex = 15;
			this.btn4.Tag = "";
			this.btn4.Text = "4";
			this.btn4.UseVisualStyleBackColor = true;
			this.btn4.Click += new System.EventHandler(this.btn_Click);
			// 
			// btn5
			// 
			this.btn5.ForeColor = System.Drawing.Color.Blue;
			this.btn5.Image = null;
			this.btn5.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btn5.ImageButtonType = Valsano.Controls.BitButton.BUTTON_TYPE.KS_BTN_NONE;
			this.btn5.IsSelectable = false;
			this.btn5.Location = new System.Drawing.Point(62, 111);
			this.btn5.Name = "btn5";
			this.btn5.Size = new System.Drawing.Size(40, 25);
			this.btn5.TabIndex = 14;
			this.btn5.Tag = "";
			this.btn5.Text = "5";
			this.btn5.UseVisualStyleBackColor = true;
			this.btn5.Click += new System.EventHandler(this.btn_Click);
			// 
			// btn6
			// 
			this.btn6.ForeColor = System.Drawing.Color.Blue;
			this.btn6.Image = null;
			this.btn6.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btn6.ImageButtonType = Valsano.Controls.BitButton.BUTTON_TYPE.KS_BTN_NONE;
			this.btn6.IsSelectable = false;
			this.btn6.Location = new System.Drawing.Point(108, 111);
			this.btn6.Name = "btn6";
			this.btn6.Size = new System.Drawing.Size(40, 25);
			this.btn6.TabIndex = 13;
			this.btn6.Tag = "";
			this.btn6.Text = "6";
			this.btn6.UseVisualStyleBackColor = true;
			this.btn6.Click += new System.EventHandler(this.btn_Click);
			// 
			// btn0
			// 
			this.btn0.ForeColor = System.Drawing.Color.Blue;
			this.btn0.Image = null;
			this.btn0.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btn0.ImageButtonType = Valsano.Controls.BitButton.BUTTON_TYPE.KS_BTN_NONE;
			this.btn0.IsSelectable = false;
			this.btn0.Location = new System.Drawing.Point(16, 173);
			this.btn0.Name = "btn0";
			this.btn0.Size = new System.Drawing.Size(40, 25);
			this.btn0.TabIndex = 12;
			this.btn0.Tag = "";
			this.btn0.Text = "0";
			this.btn0.UseVisualStyleBackColor = true;
			this.btn0.Click += new System.EventHandler(this.btn0_Click);
			// 
			// btn1
			// 
			this.btn1.ForeColor = System.Drawing.Color.Blue;
			this.btn1.Image = null;
			this.btn1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btn1.ImageButtonType = Valsano.Controls.BitButton.BUTTON_TYPE.KS_BTN_NONE;
			this.btn1.IsSelectable = false;
			this.btn1.Location = new System.Drawing.Point(16, 142);
			this.btn1.Name = "btn1";
			this.btn1.Size = new System.Drawing.Size(40, 25);
			this.btn1.TabIndex = 11;
			this.btn1.Tag = "";
			this.btn1.Text = "1";
			this.btn1.UseVisualStyleBackColor = true;
			this.btn1.Click += new System.EventHandler(this.btn_Click);
			// 
			// btn2
			// 
			this.btn2.ForeColor = System.Drawing.Color.Blue;
			this.btn2.Image = null;
			this.btn2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btn2.ImageButtonType = Valsano.Controls.BitButton.BUTTON_TYPE.KS_BTN_NONE;
			this.btn2.IsSelectable = false;
			this.btn2.Location = new System.Drawing.Point(62, 142);
			this.btn2.Name = "btn2";
			this.btn2.Size = new System.Drawing.Size(40, 25);
			this.btn2.TabIndex = 10;
			this.btn2.Tag = "";
			this.btn2.Text = "2";
			this.btn2.UseVisualStyleBackColor = true;
			this.btn2.Click += new System.EventHandler(this.btn_Click);
			// 
			// btn3
			// 
			this.btn3.ForeColor = System.Drawing.Color.Blue;
			this.btn3.Image = null;
			this.btn3.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btn3.ImageButtonType = Valsano.Controls.BitButton.BUTTON_TYPE.KS_BTN_NONE;
			this.btn3.IsSelectable = false;
			this.btn3.Location = new System.Drawing.Point(108, 142);
			this.btn3.Name = "btn3";
			this.btn3.Size = new System.Drawing.Size(40, 25);
			this.btn3.TabIndex = 9;
			this.btn3.Tag = "";
			this.btn3.Text = "3";
			this.btn3.UseVisualStyleBackColor = true;
			this.btn3.Click += new System.EventHandler(this.btn_Click);
			// 
			// btnDot
			// 
			this.btnDot.ForeColor = System.Drawing.Color.Blue;
			this.btnDot.Image = null;
			this.btnDot.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnDot.ImageButtonType = Valsano.Controls.BitButton.BUTTON_TYPE.KS_BTN_NONE;
			this.btnDot.IsSelectable = false;
			this.btnDot.Location = new System.Drawing.Point(108, 173);
			this.btnDot.Name = "btnDot";
			this.btnDot.Size = new System.Drawing.Size(40, 25);
			this.btnDot.TabIndex = 8;
			this.btnDot.Text = ".";
			this.btnDot.UseVisualStyleBackColor = true;
			this.btnDot.Click += new System.EventHandler(this.btnDot_Click);
			// 
			// btnDevide
			// 
			this.btnDevide.ForeColor = System.Drawing.Color.Red;
			this.btnDevide.Image = null;
			this.btnDevide.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnDevide.ImageButtonType = Valsano.Controls.BitButton.BUTTON_TYPE.KS_BTN_NONE;
			this.btnDevide.IsSelectable = false;
			this.btnDevide.Location = new System.Drawing.Point(154, 80);
			this.btnDevide.Name = "btnDevide";
			this.btnDevide.Size = new System.Drawing.Size(40, 25);
			this.btnDevide.TabIndex = 7;
			this.btnDevide.Text = "/";
			this.btnDevide.UseVisualStyleBackColor = true;
			this.btnDevide.Click += new System.EventHandler(this.BtnOperator_Click4);
			// 
			// btnMultiplication
			// 
			this.btnMultiplication.ForeColor = System.Drawing.Color.Red;
			this.btnMultiplication.Image = null;
			this.btnMultiplication.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnMultiplication.ImageButtonType = Valsano.Controls.BitButton.BUTTON_TYPE.KS_BTN_NONE;
			this.btnMultiplication.IsSelectable = false;
			this.btnMultiplication.Location = new System.Drawing.Point(154, 111);
			this.btnMultiplication.Name = "btnMultiplication";
			this.btnMultiplication.Size = new System.Drawing.Size(40, 25);
			this.btnMultiplication.TabIndex = 6;
			this.btnMultiplication.Text = "*";
			this.btnMultiplication.UseVisualStyleBackColor = true;
			this.btnMultiplication.Click += new System.EventHandler(this.BtnOperator_Click3);
			// 
			// btnMinus
			// 
			this.btnMinus.ForeColor = System.Drawing.Color.Red;
			this.btnMinus.Image = null;
			this.btnMinus.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnMinus.ImageButtonType = Valsano.Controls.BitButton.BUTTON_TYPE.KS_BTN_NONE;
			this.btnMinus.IsSelectable = false;
			this.btnMinus.Location = new System.Drawing.Point(154, 142);
			this.btnMinus.Name = "btnMinus";
			this.btnMinus.Size = new System.Drawing.Size(40, 25);
			this.btnMinus.TabIndex = 5;
			this.btnMinus.Text = "-";
			this.btnMinus.UseVisualStyleBackColor = true;
			this.btnMinus.Click += new System.EventHandler(this.BtnOperator_Click2);
			// 
			// btnPlus
			// 
			this.btnPlus.ForeColor = System.Drawing.Color.Red;
			this.btnPlus.Image = null;
			this.btnPlus.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnPlus.ImageButtonType = Valsano.Controls.BitButton.BUTTON_TYPE.KS_BTN_NONE;
			this.btnPlus.IsSelectable = false;
			this.btnPlus.Location = new System.Drawing.Point(154, 173);
			this.btnPlus.Name = "btnPlus";
			this.btnPlus.Size = new System.Drawing.Size(40, 25);
			this.btnPlus.TabIndex = 4;
			this.btnPlus.Text = "+";
			this.btnPlus.UseVisualStyleBackColor = true;
			this.btnPlus.Click += new System.EventHandler(this.BtnOperator_Click);
			// 
			// btnEqual
			// 
			this.btnEqual.ForeColor = System.Drawing.Color.Red;
			this.btnEqual.Image = null;
			this.btnEqual.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnEqual.ImageButtonType = Valsano.Controls.BitButton.BUTTON_TYPE.KS_BTN_NONE;
			this.btnEqual.IsSelectable = false;
			this.btnEqual.Location = new System.Drawing.Point(200, 173);
			this.btnEqual.Name = "btnEqual";
			this.btnEqual.Size = new System.Drawing.Size(40, 25);
			this.btnEqual.TabIndex = 0;
			this.btnEqual.Text = "=";
			this.btnEqual.UseVisualStyleBackColor = true;
			this.btnEqual.Click += new System.EventHandler(this.btnEqual_Click);
			// 
			// btnC
			// 
			this.btnC.ForeColor = System.Drawing.Color.Red;
			this.btnC.Image = null;
			this.btnC.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnC.ImageButtonType = Valsano.Controls.BitButton.BUTTON_TYPE.KS_BTN_NONE;
			this.btnC.IsSelectable = false;
			this.btnC.Location = new System.Drawing.Point(16, 49);
			this.btnC.Name = "btnC";
			this.btnC.Size = new System.Drawing.Size(70, 25);
			this.btnC.TabIndex = 1;
			this.btnC.Text = "C";
			this.btnC.UseVisualStyleBackColor = true;
			this.btnC.Click += new System.EventHandler(this.btnC_Click);
			// 
			// panelEx1
			// 
			this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
			this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.panelEx1.Controls.Add(this.textLabel);
			this.panelEx1.Controls.Add(this.btnC);
			this.panelEx1.Controls.Add(this.btnOK);
			this.panelEx1.Controls.Add(this.btnEqual);
			this.panelEx1.Controls.Add(this.btnCE);
			this.panelEx1.Controls.Add(this.btnPlus);
			this.panelEx1.Controls.Add(this.btnSqrt);
			this.panelEx1.Controls.Add(this.btnMinus);
			this.panelEx1.Controls.Add(this.btnPercent);
			this.panelEx1.Controls.Add(this.btnMultiplication);
			this.panelEx1.Controls.Add(this.btnPlusMinus);
			this.panelEx1.Controls.Add(this.btnDevide);
			this.panelEx1.Controls.Add(this.btn000);
			this.panelEx1.Controls.Add(this.btnDot);
			this.panelEx1.Controls.Add(this.btn7);
			this.panelEx1.Controls.Add(this.btn3);
			this.panelEx1.Controls.Add(this.btn8);
			this.panelEx1.Controls.Add(this.btn2);
			this.panelEx1.Controls.Add(this.btn9);
			this.panelEx1.Controls.Add(this.btn1);
			this.panelEx1.Controls.Add(this.btn4);
			this.panelEx1.Controls.Add(this.btn0);
			this.panelEx1.Controls.Add(this.btn5);
			this.panelEx1.Controls.Add(this.btn6);
			this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelEx1.Location = new System.Drawing.Point(0, 0);
			this.panelEx1.Name = "panelEx1";
			this.panelEx1.Size = new System.Drawing.Size(254, 208);
			this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
			this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
			this.panelEx1.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
			this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
			this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this.panelEx1.Style.GradientAngle = 90;
			this.panelEx1.TabIndex = 31;
			// 
			// CalculatorForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(254, 208);
			this.Controls.Add(this.panelEx1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CalculatorForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "電卓";
			this.Deactivate += new System.EventHandler(this.CalculatorForm_Deactivate);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GetControlValueAction_KeyDown);
			this.panelEx1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		public CalculatorForm()
		{
			InitializeComponent();

			// Subscribing before Initialize lets any redraw raised during initialization reach the
			// label, so the designer placeholder text does not stay on screen.
			Calculator.ビュー描画イベント += this.ビュー描画イベント;

			Calculator.Initialize();
		}

		private void ビュー描画イベント(string title)
		{
			// A dot is appended when the text has none, so "12" shows as "12." and GetDisplayValue
			// returns it with that trailing dot.
			textLabel.Text = title;
			if (textLabel.Text.IndexOf(".") == -1)
				textLabel.Text += ".";
		}

		private void btnC_Click(object sender, EventArgs e)
		{
			Calculator.actionC();
		}

		private void btnCE_Click(object sender, EventArgs e)
		{
			Calculator.actionCE();
		}

		/// <summary>
		/// The digit buttons 1 to 9 share this handler. It sends the button's Text rather than its
		/// Tag, so the label printed on the button is the digit that gets entered.
		/// </summary>
		private void btn_Click(object sender, EventArgs e)
		{
			Button targetBtn = (Button)sender;

			Calculator.actionNumber(targetBtn.Text);
		}

		/// <summary>
		/// Zero and triple zero go through their own actions instead of actionNumber.
		/// </summary>
		private void btn0_Click(object sender, EventArgs e)
		{
			Calculator.action0();
		}

		private void btn000_Click(object sender, EventArgs e)
		{
			Calculator.action000();
		}

		private void btnDot_Click(object sender, EventArgs e)
		{
			Calculator.actionDot();
		}

		private void BtnOperator_Click(object sender, EventArgs e)
		{
			Calculator.actionOperator(Operator.Plus);
		}
		private void BtnOperator_Click2(object sender, EventArgs e)
		{
			Calculator.actionOperator(Operator.Minus);
		}
		private void BtnOperator_Click3(object sender, EventArgs e)
		{
			Calculator.actionOperator(Operator.Multiplication);
		}
		private void BtnOperator_Click4(object sender, EventArgs e)
		{
			Calculator.actionOperator(Operator.Devide);
		}

		private void btnEqual_Click(object sender, EventArgs e)
		{
			Calculator.actionEqual();
		}

		private void btnSqrt_Click(object sender, EventArgs e)
		{
			Calculator.actionSqrt();
		}

		private void btnPercent_Click(object sender, EventArgs e)
		{
			Calculator.actionPercent();
		}

		private void btnPlusMinus_Click(object sender, EventArgs e)
		{
			Calculator.actionPlusMinus();
		}

		/// <summary>
		/// KeyPreview is set, so this handler gets keys pressed anywhere on the form before the
		/// focused button does. The top-row and keypad digits share a case for every digit except
		/// 5.
		/// </summary>
		private void GetControlValueAction_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.D0:
				case Keys.NumPad0:
					Calculator.action0();
					break;

				case Keys.D1:
				case Keys.NumPad1:
					Calculator.actionNumber("1");
					break;

				case Keys.D2:
				case Keys.NumPad2:
					Calculator.actionNumber("2");
					break;

				case Keys.D3:
				case Keys.NumPad3:
					Calculator.actionNumber("3");
					break;

				case Keys.D4:
				case Keys.NumPad4:
					Calculator.actionNumber("4");
					break;

				case Keys.NumPad5:
					Calculator.actionNumber("5");
					break;
				// ModifierKeys must equal Shift alone; Shift together with Ctrl or Alt falls to
				// the digit branch.
				case Keys.D5:
					//シフトを押していたらパーセントへ
					if (Control.ModifierKeys == Keys.Shift)
					{
						Calculator.actionPercent();
					}
					else
					{
						Calculator.actionNumber("5");
					}
					break;

				case Keys.D6:
				case Keys.NumPad6:
					Calculator.actionNumber("6");
					break;

				case Keys.D7:
				case Keys.NumPad7:
					Calculator.actionNumber("7");
					break;

				case Keys.D8:
				case Keys.NumPad8:
					Calculator.actionNumber("8");
					break;

				case Keys.D9:
				case Keys.NumPad9:
					Calculator.actionNumber("9");
					break;

				case Keys.OemPeriod:
				case Keys.Decimal:
					Calculator.actionDot();
					break;

				case Keys.Add:
					Calculator.actionOperator(Operator.Plus);
					break;
				// The unshifted key does nothing; only Shift turns it into plus.
				case Keys.Oemplus:
					//シフトを押していたらプラスへ
					if (Control.ModifierKeys == Keys.Shift)
					{
						Calculator.actionOperator(Operator.Plus);
					}
					break;

				case Keys.Subtract:
					Calculator.actionOperator(Operator.Minus);
					break;
				// With Shift this key gives equals, and without it the key subtracts.
				case Keys.OemMinus:
					//シフトを押していたらイコールへ
					if (Control.ModifierKeys == Keys.Shift)
					{
						Calculator.actionEqual();
					}
					else
					{
						Calculator.actionOperator(Operator.Minus);
					}
					break;

				case Keys.Multiply:
					Calculator.actionOperator(Operator.Multiplication);
					break;
				// The unshifted key is ignored; with Shift it multiplies.
				case Keys.OemSemicolon:
					//シフトを押していたらマルチプルへ
					if (Control.ModifierKeys == Keys.Shift)
					{
						Calculator.actionOperator(Operator.Multiplication);
					}
					break;

				case Keys.Divide:
				case Keys.OemQuestion:
					Calculator.actionOperator(Operator.Devide);
					break;

				case Keys.Enter:
					Calculator.actionEqual();
					break;

				case Keys.Escape:
					Calculator.actionC();
					break;

				case Keys.Delete:
					Calculator.actionCE();
					break;

				case Keys.Oemtilde:
					Calculator.actionSqrt();
					break;

				case Keys.F9:
					Calculator.actionPlusMinus();
					break;
			}
		}

		//OKボタン
		private void btnOK_Click(object sender, EventArgs e)
		{
			// Hiding instead of closing keeps the form and its result readable. Nothing here
			// resets the flag, so it stays true if the form is shown again.
			clickButtonOK = true;
			this.Hide();
		}

		private bool clickButtonOK = false;
		public bool IsClickButtonOK
		{
			get { return clickButtonOK; }
		}

		/// <summary>
		/// This field initializer runs before the constructor body, so Calculator already exists
		/// when the constructor subscribes to it and initializes it.
		/// </summary>
		CalculatorUtility Calculator = new CalculatorUtility();

		bool isHideOnDeactivate = false;

		private void CalculatorForm_Deactivate(object sender, EventArgs e)
		{
			// The flag is off by default, so the window stays open when focus moves away until a
			// caller sets IsHideOnDeactivate.
			if (isHideOnDeactivate)
			{
				this.Hide();
			}
		}
		public bool IsHideOnDeactivate
		{
			get { return isHideOnDeactivate; }
			set { isHideOnDeactivate = value; }
		}

		public string GetDisplayValue()
		{
			return this.textLabel.Text;
		}


	}
}
