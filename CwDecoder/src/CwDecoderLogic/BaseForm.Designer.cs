namespace CwDecoderLogic
{
    partial class BaseForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelInput = new System.Windows.Forms.Panel();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.panelSpectrum = new System.Windows.Forms.Panel();
            this.pictureBox7 = new System.Windows.Forms.PictureBox();
            this.panelWaterFlow = new System.Windows.Forms.Panel();
            this.labelLevel = new System.Windows.Forms.Label();
            this.numericLevel = new System.Windows.Forms.NumericUpDown();
            this.labelContrast = new System.Windows.Forms.Label();
            this.numericContrast = new System.Windows.Forms.NumericUpDown();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.ToolTipsTimer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericLevel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericContrast)).BeginInit();
            this.SuspendLayout();
            // 
            // panelInput
            // 
            this.panelInput.BackColor = System.Drawing.Color.Black;
            this.panelInput.Location = new System.Drawing.Point(8, 8);
            this.panelInput.Name = "panelInput";
            this.panelInput.Size = new System.Drawing.Size(112, 273);
            this.panelInput.TabIndex = 0;
            // 
            // pictureBox6
            // 
            this.pictureBox6.BackColor = System.Drawing.Color.Black;
            this.pictureBox6.Location = new System.Drawing.Point(124, 8);
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.Size = new System.Drawing.Size(38, 212);
            this.pictureBox6.TabIndex = 1;
            this.pictureBox6.TabStop = false;
            // 
            // panelSpectrum
            // 
            this.panelSpectrum.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelSpectrum.BackColor = System.Drawing.Color.Black;
            this.panelSpectrum.Location = new System.Drawing.Point(164, 8);
            this.panelSpectrum.Name = "panelSpectrum";
            this.panelSpectrum.Size = new System.Drawing.Size(558, 200);
            this.panelSpectrum.TabIndex = 2;
            this.panelSpectrum.MouseLeave += new System.EventHandler(this.panelSpectrum_MouseLeave);
            this.panelSpectrum.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelSpectrum_MouseMove);
            // 
            // pictureBox7
            // 
            this.pictureBox7.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox7.BackColor = System.Drawing.Color.Black;
            this.pictureBox7.Location = new System.Drawing.Point(164, 208);
            this.pictureBox7.Name = "pictureBox7";
            this.pictureBox7.Size = new System.Drawing.Size(576, 28);
            this.pictureBox7.TabIndex = 3;
            this.pictureBox7.TabStop = false;
            // 
            // panelWaterFlow
            // 
            this.panelWaterFlow.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelWaterFlow.BackColor = System.Drawing.Color.Black;
            this.panelWaterFlow.Location = new System.Drawing.Point(164, 236);
            this.panelWaterFlow.Name = "panelWaterFlow";
            this.panelWaterFlow.Size = new System.Drawing.Size(558, 160);
            this.panelWaterFlow.TabIndex = 4;
            // 
            // labelLevel
            // 
            this.labelLevel.AutoSize = true;
            this.labelLevel.Location = new System.Drawing.Point(8, 292);
            this.labelLevel.Name = "labelLevel";
            this.labelLevel.Text = "Level";
            // 
            // numericLevel
            // 
            this.numericLevel.Location = new System.Drawing.Point(68, 290);
            this.numericLevel.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
            this.numericLevel.Minimum = new decimal(new int[] { 5, 0, 0, -2147483648 });
            this.numericLevel.Name = "numericLevel";
            this.numericLevel.Size = new System.Drawing.Size(52, 20);
            this.numericLevel.TabIndex = 5;
            this.numericLevel.Value = new decimal(new int[] { 2, 0, 0, 0 });
            this.numericLevel.ValueChanged += new System.EventHandler(this.numericLevel_ValueChanged);
            // 
            // labelContrast
            // 
            this.labelContrast.AutoSize = true;
            this.labelContrast.Location = new System.Drawing.Point(8, 322);
            this.labelContrast.Name = "labelContrast";
            this.labelContrast.Text = "Contrast";
            // 
            // numericContrast
            // 
            this.numericContrast.Increment = new decimal(new int[] { 10, 0, 0, 0 });
            this.numericContrast.Location = new System.Drawing.Point(68, 320);
            this.numericContrast.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this.numericContrast.Minimum = new decimal(new int[] { 50, 0, 0, -2147483648 });
            this.numericContrast.Name = "numericContrast";
            this.numericContrast.Size = new System.Drawing.Size(52, 20);
            this.numericContrast.TabIndex = 6;
            this.numericContrast.ValueChanged += new System.EventHandler(this.numericContrast_ValueChanged);
            // 
            // richTextBox1
            // 
            this.richTextBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.richTextBox1.Font = new System.Drawing.Font("Courier New", 11F);
            this.richTextBox1.Location = new System.Drawing.Point(8, 404);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(714, 110);
            this.richTextBox1.TabIndex = 7;
            this.richTextBox1.Text = "";
            // 
            // ToolTipsTimer
            // 
            this.ToolTipsTimer.Interval = 1000;
            this.ToolTipsTimer.Tick += new System.EventHandler(this.ToolTipsTimer_Tick);
            // 
            // BaseForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(730, 522);
            this.Controls.Add(this.panelInput);
            this.Controls.Add(this.pictureBox6);
            this.Controls.Add(this.panelSpectrum);
            this.Controls.Add(this.pictureBox7);
            this.Controls.Add(this.panelWaterFlow);
            this.Controls.Add(this.labelLevel);
            this.Controls.Add(this.numericLevel);
            this.Controls.Add(this.labelContrast);
            this.Controls.Add(this.numericContrast);
            this.Controls.Add(this.richTextBox1);
            this.MinimumSize = new System.Drawing.Size(500, 400);
            this.Name = "BaseForm";
            this.Text = "CW Decoder";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BaseForm_FormClosing);
            this.Load += new System.EventHandler(this.BaseForm_Load);
            this.Resize += new System.EventHandler(this.BaseForm_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericLevel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericContrast)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.Panel panelInput;
        public System.Windows.Forms.PictureBox pictureBox6;
        public System.Windows.Forms.Panel panelSpectrum;
        public System.Windows.Forms.PictureBox pictureBox7;
        public System.Windows.Forms.Panel panelWaterFlow;
        private System.Windows.Forms.Label labelLevel;
        private System.Windows.Forms.NumericUpDown numericLevel;
        private System.Windows.Forms.Label labelContrast;
        private System.Windows.Forms.NumericUpDown numericContrast;
        public System.Windows.Forms.RichTextBox richTextBox1;
        public System.Windows.Forms.Timer ToolTipsTimer;
    }
}
