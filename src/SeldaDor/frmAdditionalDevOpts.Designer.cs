namespace SeldaDor
{
    partial class frmAdditionalDevOpts
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.grpSegiDX = new System.Windows.Forms.GroupBox();
            this.txtCommKey = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.chkCommKey = new System.Windows.Forms.CheckBox();
            this.grpSegiDClass = new System.Windows.Forms.GroupBox();
            this.txtiDClassLogin = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtiDClassSenha = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnChangeFileName = new System.Windows.Forms.Button();
            this.txtFilename = new System.Windows.Forms.TextBox();
            this.btnChangeLayout = new System.Windows.Forms.Button();
            this.label17 = new System.Windows.Forms.Label();
            this.txtLayout = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.chkSpecialTxt = new System.Windows.Forms.CheckBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnEraseData = new System.Windows.Forms.Button();
            this.grpBobinaiDClass = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtBobina = new System.Windows.Forms.TextBox();
            this.grpSegiDX.SuspendLayout();
            this.grpSegiDClass.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.grpBobinaiDClass.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpSegiDX
            // 
            this.grpSegiDX.Controls.Add(this.txtCommKey);
            this.grpSegiDX.Controls.Add(this.label5);
            this.grpSegiDX.Controls.Add(this.chkCommKey);
            this.grpSegiDX.Location = new System.Drawing.Point(12, 12);
            this.grpSegiDX.Name = "grpSegiDX";
            this.grpSegiDX.Size = new System.Drawing.Size(376, 68);
            this.grpSegiDX.TabIndex = 0;
            this.grpSegiDX.TabStop = false;
            this.grpSegiDX.Text = "Segurança";
            // 
            // txtCommKey
            // 
            this.txtCommKey.Enabled = false;
            this.txtCommKey.Location = new System.Drawing.Point(146, 38);
            this.txtCommKey.MaxLength = 6;
            this.txtCommKey.Name = "txtCommKey";
            this.txtCommKey.PasswordChar = '*';
            this.txtCommKey.Size = new System.Drawing.Size(80, 20);
            this.txtCommKey.TabIndex = 8;
            this.txtCommKey.Text = "012345";
            this.txtCommKey.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(22, 41);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(100, 13);
            this.label5.TabIndex = 6;
            this.label5.Text = "Entre com a chave:";
            // 
            // chkCommKey
            // 
            this.chkCommKey.AutoSize = true;
            this.chkCommKey.Location = new System.Drawing.Point(6, 19);
            this.chkCommKey.Name = "chkCommKey";
            this.chkCommKey.Size = new System.Drawing.Size(163, 17);
            this.chkCommKey.TabIndex = 7;
            this.chkCommKey.Text = "Usar chave de comunicação";
            this.chkCommKey.UseVisualStyleBackColor = true;
            this.chkCommKey.CheckedChanged += new System.EventHandler(this.chkCommKey_CheckedChanged);
            // 
            // grpSegiDClass
            // 
            this.grpSegiDClass.Controls.Add(this.txtiDClassLogin);
            this.grpSegiDClass.Controls.Add(this.label3);
            this.grpSegiDClass.Controls.Add(this.txtiDClassSenha);
            this.grpSegiDClass.Controls.Add(this.label2);
            this.grpSegiDClass.Location = new System.Drawing.Point(12, 12);
            this.grpSegiDClass.Name = "grpSegiDClass";
            this.grpSegiDClass.Size = new System.Drawing.Size(232, 68);
            this.grpSegiDClass.TabIndex = 0;
            this.grpSegiDClass.TabStop = false;
            this.grpSegiDClass.Text = "Segurança";
            // 
            // txtiDClassLogin
            // 
            this.txtiDClassLogin.Location = new System.Drawing.Point(71, 16);
            this.txtiDClassLogin.MaxLength = 20;
            this.txtiDClassLogin.Name = "txtiDClassLogin";
            this.txtiDClassLogin.Size = new System.Drawing.Size(80, 20);
            this.txtiDClassLogin.TabIndex = 8;
            this.txtiDClassLogin.Text = "admin";
            this.txtiDClassLogin.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 18);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(36, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "Login:";
            // 
            // txtiDClassSenha
            // 
            this.txtiDClassSenha.Location = new System.Drawing.Point(71, 40);
            this.txtiDClassSenha.MaxLength = 20;
            this.txtiDClassSenha.Name = "txtiDClassSenha";
            this.txtiDClassSenha.PasswordChar = '*';
            this.txtiDClassSenha.Size = new System.Drawing.Size(80, 20);
            this.txtiDClassSenha.TabIndex = 8;
            this.txtiDClassSenha.Text = "admin";
            this.txtiDClassSenha.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 43);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Senha:";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnChangeFileName);
            this.groupBox2.Controls.Add(this.txtFilename);
            this.groupBox2.Controls.Add(this.btnChangeLayout);
            this.groupBox2.Controls.Add(this.label17);
            this.groupBox2.Controls.Add(this.txtLayout);
            this.groupBox2.Controls.Add(this.label14);
            this.groupBox2.Controls.Add(this.chkSpecialTxt);
            this.groupBox2.Location = new System.Drawing.Point(12, 85);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(376, 97);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Arquivo de bilhetagem (TXT)";
            // 
            // btnChangeFileName
            // 
            this.btnChangeFileName.Enabled = false;
            this.btnChangeFileName.Location = new System.Drawing.Point(217, 67);
            this.btnChangeFileName.Name = "btnChangeFileName";
            this.btnChangeFileName.Size = new System.Drawing.Size(48, 21);
            this.btnChangeFileName.TabIndex = 109;
            this.btnChangeFileName.Text = "Alterar";
            this.btnChangeFileName.UseVisualStyleBackColor = true;
            this.btnChangeFileName.Click += new System.EventHandler(this.btnChangeFileName_Click);
            // 
            // txtFilename
            // 
            this.txtFilename.Location = new System.Drawing.Point(71, 68);
            this.txtFilename.Name = "txtFilename";
            this.txtFilename.ReadOnly = true;
            this.txtFilename.Size = new System.Drawing.Size(140, 20);
            this.txtFilename.TabIndex = 107;
            // 
            // btnChangeLayout
            // 
            this.btnChangeLayout.Enabled = false;
            this.btnChangeLayout.Location = new System.Drawing.Point(217, 41);
            this.btnChangeLayout.Name = "btnChangeLayout";
            this.btnChangeLayout.Size = new System.Drawing.Size(48, 21);
            this.btnChangeLayout.TabIndex = 108;
            this.btnChangeLayout.Text = "Alterar";
            this.btnChangeLayout.UseVisualStyleBackColor = true;
            this.btnChangeLayout.Click += new System.EventHandler(this.btnChangeLayout_Click);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(22, 71);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(46, 13);
            this.label17.TabIndex = 106;
            this.label17.Text = "Destino:";
            // 
            // txtLayout
            // 
            this.txtLayout.Location = new System.Drawing.Point(71, 42);
            this.txtLayout.Name = "txtLayout";
            this.txtLayout.ReadOnly = true;
            this.txtLayout.Size = new System.Drawing.Size(140, 20);
            this.txtLayout.TabIndex = 105;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(22, 45);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(42, 13);
            this.label14.TabIndex = 104;
            this.label14.Text = "Layout:";
            // 
            // chkSpecialTxt
            // 
            this.chkSpecialTxt.AutoSize = true;
            this.chkSpecialTxt.Location = new System.Drawing.Point(6, 19);
            this.chkSpecialTxt.Name = "chkSpecialTxt";
            this.chkSpecialTxt.Size = new System.Drawing.Size(179, 17);
            this.chkSpecialTxt.TabIndex = 0;
            this.chkSpecialTxt.Text = "Especial para esse equipamento";
            this.chkSpecialTxt.UseVisualStyleBackColor = true;
            this.chkSpecialTxt.CheckedChanged += new System.EventHandler(this.chkSpecialTxt_CheckedChanged);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(313, 271);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label1);
            this.groupBox3.Controls.Add(this.btnEraseData);
            this.groupBox3.Location = new System.Drawing.Point(12, 188);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(376, 77);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Opções avançadas";
            // 
            // label1
            // 
            this.label1.ForeColor = System.Drawing.SystemColors.GrayText;
            this.label1.Location = new System.Drawing.Point(6, 45);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(358, 29);
            this.label1.TabIndex = 1;
            this.label1.Text = "Apaga todos os registros baixados do equipamento. Os dados continuarão disponíveis no equipamento.";
            // 
            // btnEraseData
            // 
            this.btnEraseData.Location = new System.Drawing.Point(6, 19);
            this.btnEraseData.Name = "btnEraseData";
            this.btnEraseData.Size = new System.Drawing.Size(94, 23);
            this.btnEraseData.TabIndex = 0;
            this.btnEraseData.Text = "Apagar registros";
            this.btnEraseData.UseVisualStyleBackColor = true;
            this.btnEraseData.Click += new System.EventHandler(this.btnEraseData_Click);
            // 
            // grpBobinaiDClass
            // 
            this.grpBobinaiDClass.Controls.Add(this.label4);
            this.grpBobinaiDClass.Controls.Add(this.txtBobina);
            this.grpBobinaiDClass.Location = new System.Drawing.Point(250, 12);
            this.grpBobinaiDClass.Name = "grpBobinaiDClass";
            this.grpBobinaiDClass.Size = new System.Drawing.Size(138, 67);
            this.grpBobinaiDClass.TabIndex = 3;
            this.grpBobinaiDClass.TabStop = false;
            this.grpBobinaiDClass.Text = "Bobina";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 18);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(107, 13);
            this.label4.TabIndex = 11;
            this.label4.Text = "Definir o tamanho(m):";
            // 
            // txtBobina
            // 
            this.txtBobina.Location = new System.Drawing.Point(9, 36);
            this.txtBobina.MaxLength = 20;
            this.txtBobina.Name = "txtBobina";
            this.txtBobina.Size = new System.Drawing.Size(117, 20);
            this.txtBobina.TabIndex = 12;
            this.txtBobina.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // frmAdditionalDevOpts
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(398, 304);
            this.ControlBox = false;
            this.Controls.Add(this.grpBobinaiDClass);
            this.Controls.Add(this.grpSegiDClass);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.grpSegiDX);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAdditionalDevOpts";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Opções do equipamento";
            this.Load += new System.EventHandler(this.frmAdditionalDevOpts_Load);
            this.grpSegiDX.ResumeLayout(false);
            this.grpSegiDX.PerformLayout();
            this.grpSegiDClass.ResumeLayout(false);
            this.grpSegiDClass.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.grpBobinaiDClass.ResumeLayout(false);
            this.grpBobinaiDClass.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox grpSegiDX;
        private System.Windows.Forms.TextBox txtCommKey;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox chkCommKey;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox chkSpecialTxt;
        private System.Windows.Forms.Button btnChangeFileName;
        private System.Windows.Forms.TextBox txtFilename;
        private System.Windows.Forms.Button btnChangeLayout;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.TextBox txtLayout;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnEraseData;
        private System.Windows.Forms.GroupBox grpSegiDClass;
        private System.Windows.Forms.TextBox txtiDClassLogin;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtiDClassSenha;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.GroupBox grpBobinaiDClass;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtBobina;
    }
}
