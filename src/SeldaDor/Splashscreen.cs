using System;
using System.Drawing;
using System.Windows.Forms;

namespace SeldaDor
{
    /// <summary>
    /// Tela de apresentação com nome, versão e data do programa. Some sozinha depois do tempo
    /// dado: na abertura (Show) fica invisível, no "Sobre..." (ShowDialog) fecha; um clique fecha
    /// antes.
    /// </summary>
    public class Splashscreen : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label lblProduto;
        private Label lblVersao;
        private Label lblDireitos;
        private Timer timer1;

        public Splashscreen(int milliseconds)
        {
            InitializeComponent();
            lblVersao.Text = string.Format("Versão {0} - {1}", Program.Version, Program.ReleaseDate);
            timer1.Interval = milliseconds;
        }

        private void Splashscreen_Shown(object sender, EventArgs e)
        {
            timer1.Start();
        }

        private void Termina(object sender, EventArgs e)
        {
            timer1.Stop();
            if (this.Modal)
                Close();
            else
                Hide();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblProduto = new System.Windows.Forms.Label();
            this.lblVersao = new System.Windows.Forms.Label();
            this.lblDireitos = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lblProduto
            // 
            this.lblProduto.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Bold);
            this.lblProduto.ForeColor = System.Drawing.Color.White;
            this.lblProduto.Location = new System.Drawing.Point(0, 40);
            this.lblProduto.Name = "lblProduto";
            this.lblProduto.Size = new System.Drawing.Size(400, 40);
            this.lblProduto.Text = "BrileDex - Gerenciador";
            this.lblProduto.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblProduto.Click += new System.EventHandler(this.Termina);
            // 
            // lblVersao
            // 
            this.lblVersao.ForeColor = System.Drawing.Color.White;
            this.lblVersao.Location = new System.Drawing.Point(0, 90);
            this.lblVersao.Name = "lblVersao";
            this.lblVersao.Size = new System.Drawing.Size(400, 20);
            this.lblVersao.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblVersao.Click += new System.EventHandler(this.Termina);
            // 
            // lblDireitos
            // 
            this.lblDireitos.ForeColor = System.Drawing.Color.White;
            this.lblDireitos.Location = new System.Drawing.Point(0, 150);
            this.lblDireitos.Name = "lblDireitos";
            this.lblDireitos.Size = new System.Drawing.Size(400, 20);
            this.lblDireitos.Text = "Todos os direitos reservados";
            this.lblDireitos.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblDireitos.Click += new System.EventHandler(this.Termina);
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.Termina);
            // 
            // Splashscreen
            // 
            this.BackColor = System.Drawing.Color.SteelBlue;
            this.ClientSize = new System.Drawing.Size(400, 200);
            this.Controls.Add(this.lblProduto);
            this.Controls.Add(this.lblVersao);
            this.Controls.Add(this.lblDireitos);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "Splashscreen";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "BrileDex - Gerenciador";
            this.TopMost = true;
            this.Click += new System.EventHandler(this.Termina);
            this.Shown += new System.EventHandler(this.Splashscreen_Shown);
            this.ResumeLayout(false);
        }
    }
}
