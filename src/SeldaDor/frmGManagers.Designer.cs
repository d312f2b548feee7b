namespace SeldaDor
{
    partial class frmGManagers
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

        private void InitializeComponent()
        {
            this.lvOperadores = new System.Windows.Forms.ListView();
            this.colOperador = new System.Windows.Forms.ColumnHeader();
            this.colPrivilegio = new System.Windows.Forms.ColumnHeader();
            this.grpOperador = new System.Windows.Forms.GroupBox();
            this.lblUsername = new System.Windows.Forms.Label();
            this.txtUsername = new System.Windows.Forms.TextBox();
            this.lblSenha = new System.Windows.Forms.Label();
            this.txtSenha = new System.Windows.Forms.TextBox();
            this.lblConfirma = new System.Windows.Forms.Label();
            this.txtConfirma = new System.Windows.Forms.TextBox();
            this.lblPrivilegio = new System.Windows.Forms.Label();
            this.cmbPrivilegio = new System.Windows.Forms.ComboBox();
            this.btnAdicionar = new System.Windows.Forms.Button();
            this.btnAlterar = new System.Windows.Forms.Button();
            this.btnExcluir = new System.Windows.Forms.Button();
            this.btnFechar = new System.Windows.Forms.Button();
            this.grpOperador.SuspendLayout();
            this.SuspendLayout();
            // 
            // lvOperadores
            // 
            this.lvOperadores.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colOperador,
            this.colPrivilegio});
            this.lvOperadores.FullRowSelect = true;
            this.lvOperadores.HideSelection = false;
            this.lvOperadores.Location = new System.Drawing.Point(12, 12);
            this.lvOperadores.MultiSelect = false;
            this.lvOperadores.Name = "lvOperadores";
            this.lvOperadores.Size = new System.Drawing.Size(300, 250);
            this.lvOperadores.TabIndex = 0;
            this.lvOperadores.UseCompatibleStateImageBehavior = false;
            this.lvOperadores.View = System.Windows.Forms.View.Details;
            this.lvOperadores.SelectedIndexChanged += new System.EventHandler(this.lvOperadores_SelectedIndexChanged);
            // 
            // colOperador
            // 
            this.colOperador.Text = "Operador";
            this.colOperador.Width = 170;
            // 
            // colPrivilegio
            // 
            this.colPrivilegio.Text = "Privilégio";
            this.colPrivilegio.Width = 110;
            // 
            // grpOperador
            // 
            this.grpOperador.Controls.Add(this.lblUsername);
            this.grpOperador.Controls.Add(this.txtUsername);
            this.grpOperador.Controls.Add(this.lblSenha);
            this.grpOperador.Controls.Add(this.txtSenha);
            this.grpOperador.Controls.Add(this.lblConfirma);
            this.grpOperador.Controls.Add(this.txtConfirma);
            this.grpOperador.Controls.Add(this.lblPrivilegio);
            this.grpOperador.Controls.Add(this.cmbPrivilegio);
            this.grpOperador.Location = new System.Drawing.Point(318, 12);
            this.grpOperador.Name = "grpOperador";
            this.grpOperador.Size = new System.Drawing.Size(230, 170);
            this.grpOperador.TabIndex = 1;
            this.grpOperador.TabStop = false;
            this.grpOperador.Text = "Operador";
            // 
            // lblUsername
            // 
            this.lblUsername.AutoSize = true;
            this.lblUsername.Location = new System.Drawing.Point(8, 22);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Size = new System.Drawing.Size(38, 13);
            this.lblUsername.TabIndex = 0;
            this.lblUsername.Text = "Nome:";
            // 
            // txtUsername
            // 
            this.txtUsername.Location = new System.Drawing.Point(90, 19);
            this.txtUsername.MaxLength = 64;
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Size = new System.Drawing.Size(130, 20);
            this.txtUsername.TabIndex = 1;
            // 
            // lblSenha
            // 
            this.lblSenha.AutoSize = true;
            this.lblSenha.Location = new System.Drawing.Point(8, 55);
            this.lblSenha.Name = "lblSenha";
            this.lblSenha.Size = new System.Drawing.Size(41, 13);
            this.lblSenha.TabIndex = 2;
            this.lblSenha.Text = "Senha:";
            // 
            // txtSenha
            // 
            this.txtSenha.Location = new System.Drawing.Point(90, 52);
            this.txtSenha.Name = "txtSenha";
            this.txtSenha.PasswordChar = '*';
            this.txtSenha.Size = new System.Drawing.Size(130, 20);
            this.txtSenha.TabIndex = 3;
            // 
            // lblConfirma
            // 
            this.lblConfirma.AutoSize = true;
            this.lblConfirma.Location = new System.Drawing.Point(8, 88);
            this.lblConfirma.Name = "lblConfirma";
            this.lblConfirma.Size = new System.Drawing.Size(72, 13);
            this.lblConfirma.TabIndex = 4;
            this.lblConfirma.Text = "Confirmação:";
            // 
            // txtConfirma
            // 
            this.txtConfirma.Location = new System.Drawing.Point(90, 85);
            this.txtConfirma.Name = "txtConfirma";
            this.txtConfirma.PasswordChar = '*';
            this.txtConfirma.Size = new System.Drawing.Size(130, 20);
            this.txtConfirma.TabIndex = 5;
            // 
            // lblPrivilegio
            // 
            this.lblPrivilegio.AutoSize = true;
            this.lblPrivilegio.Location = new System.Drawing.Point(8, 121);
            this.lblPrivilegio.Name = "lblPrivilegio";
            this.lblPrivilegio.Size = new System.Drawing.Size(55, 13);
            this.lblPrivilegio.TabIndex = 6;
            this.lblPrivilegio.Text = "Privilégio:";
            // 
            // cmbPrivilegio
            // 
            this.cmbPrivilegio.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPrivilegio.Location = new System.Drawing.Point(90, 118);
            this.cmbPrivilegio.Name = "cmbPrivilegio";
            this.cmbPrivilegio.Size = new System.Drawing.Size(130, 21);
            this.cmbPrivilegio.TabIndex = 7;
            // 
            // btnAdicionar
            // 
            this.btnAdicionar.Location = new System.Drawing.Point(318, 190);
            this.btnAdicionar.Name = "btnAdicionar";
            this.btnAdicionar.Size = new System.Drawing.Size(72, 23);
            this.btnAdicionar.TabIndex = 2;
            this.btnAdicionar.Text = "Adicionar";
            this.btnAdicionar.UseVisualStyleBackColor = true;
            this.btnAdicionar.Click += new System.EventHandler(this.btnAdicionar_Click);
            // 
            // btnAlterar
            // 
            this.btnAlterar.Location = new System.Drawing.Point(397, 190);
            this.btnAlterar.Name = "btnAlterar";
            this.btnAlterar.Size = new System.Drawing.Size(72, 23);
            this.btnAlterar.TabIndex = 3;
            this.btnAlterar.Text = "Alterar";
            this.btnAlterar.UseVisualStyleBackColor = true;
            this.btnAlterar.Click += new System.EventHandler(this.btnAlterar_Click);
            // 
            // btnExcluir
            // 
            this.btnExcluir.Location = new System.Drawing.Point(476, 190);
            this.btnExcluir.Name = "btnExcluir";
            this.btnExcluir.Size = new System.Drawing.Size(72, 23);
            this.btnExcluir.TabIndex = 4;
            this.btnExcluir.Text = "Excluir";
            this.btnExcluir.UseVisualStyleBackColor = true;
            this.btnExcluir.Click += new System.EventHandler(this.btnExcluir_Click);
            // 
            // btnFechar
            // 
            this.btnFechar.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnFechar.Location = new System.Drawing.Point(476, 239);
            this.btnFechar.Name = "btnFechar";
            this.btnFechar.Size = new System.Drawing.Size(72, 23);
            this.btnFechar.TabIndex = 5;
            this.btnFechar.Text = "Fechar";
            this.btnFechar.UseVisualStyleBackColor = true;
            // 
            // frmGManagers
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnFechar;
            this.ClientSize = new System.Drawing.Size(560, 274);
            this.Controls.Add(this.btnFechar);
            this.Controls.Add(this.btnExcluir);
            this.Controls.Add(this.btnAlterar);
            this.Controls.Add(this.btnAdicionar);
            this.Controls.Add(this.grpOperador);
            this.Controls.Add(this.lvOperadores);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmGManagers";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Gerenciar operadores";
            this.Load += new System.EventHandler(this.frmGManagers_Load);
            this.grpOperador.ResumeLayout(false);
            this.grpOperador.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListView lvOperadores;
        private System.Windows.Forms.ColumnHeader colOperador;
        private System.Windows.Forms.ColumnHeader colPrivilegio;
        private System.Windows.Forms.GroupBox grpOperador;
        private System.Windows.Forms.Label lblUsername;
        private System.Windows.Forms.TextBox txtUsername;
        private System.Windows.Forms.Label lblSenha;
        private System.Windows.Forms.TextBox txtSenha;
        private System.Windows.Forms.Label lblConfirma;
        private System.Windows.Forms.TextBox txtConfirma;
        private System.Windows.Forms.Label lblPrivilegio;
        private System.Windows.Forms.ComboBox cmbPrivilegio;
        private System.Windows.Forms.Button btnAdicionar;
        private System.Windows.Forms.Button btnAlterar;
        private System.Windows.Forms.Button btnExcluir;
        private System.Windows.Forms.Button btnFechar;
    }
}
