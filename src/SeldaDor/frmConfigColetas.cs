/*
 * Edits the automatic-collection settings kept in CidConfig.Global: one global entry (destination
 * folder, file-name pattern, AFD or TXT output with a layout, overwrite or append) and
 * ColetaAutoNew.NUM_COLETAS numbered entries, each with an enabled flag, weekday mask, times and
 * device list. The left checked list works as a single-choice selector. Checking an item first
 * saves the entry on screen with SaveChanges, unchecks it, switches between the global group box
 * and the tab control, and then loads the new entry. On a user close or OK the entry on screen is
 * saved, and the form stays open if the times fail validation.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GerenciadorOrientado.Business;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;

namespace SeldaDor
{
    public class frmConfigColetas : Form
    {
        /// <summary>
        /// Kept parallel to lstEquip by FillDevs: list position i holds the device whose code is
        /// m_CodDevs[i]. SaveChanges and LoadColeta translate between positions and codes through
        /// it.
        /// </summary>
        int[] m_CodDevs;
        /// <summary>
        /// Index in lstColetas of the entry shown in the controls: -1 before the constructor checks
        /// item 0, 0 for the global options, and k &gt; 0 for config entry k-1.
        /// </summary>
        int m_SelIndex = -1;
        /// <summary>
        /// Raised while lstColetas_ItemCheck unchecks the previous item itself, so that uncheck is
        /// let through instead of being reverted.
        /// </summary>
        bool m_Updating;

        private IContainer components = null;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private CheckedListBox lstColetas;
        private GroupBox groupBox1;
        private Label label2;
        private TextBox txtTempos;
        private CheckedListBox lstDays;
        private Label label8;
        private Label label9;
        private Button btnFolderDev;
        private Button btnLayoutDev;
        private TextBox txtFileDev;
        private TextBox txtFolderDev;
        private Label label7;
        private Label label6;
        private Label label5;
        private Label label3;
        private TextBox txtFormatDev;
        private Label label4;
        private Label label10;
        private CheckedListBox lstEquip;
        private CheckBox chkEnable;
        private Button btnClose;
        private Button btnInvertDevs;
        private Button btnSelectAllDevs;
        private RadioButton radTxt;
        private RadioButton radAfd;
        private RadioButton radOverwrite;
        private RadioButton radAppend;
        private GroupBox groupBox3;
        private GroupBox groupBox2;
        private GroupBox groupBox4;

        public frmConfigColetas()
        {
            InitializeComponent();

            // FillDevs must run before any LoadColeta, since m_CodDevs is indexed by list
            // position.
            UpdateGlobalOpt();
            FillDevs();
            UpdateColetas();
            // Goes through lstColetas_ItemCheck with m_SelIndex at -1, so SaveChanges writes
            // nothing, no panel is switched (the designer already shows groupBox1), and m_SelIndex
            // becomes 0.
            lstColetas.SetItemChecked(0, true);
        }

        void UpdateGlobalOpt()
        {
            // These defaults stand for missing keys: empty texts, AFD output, append mode.
            string sPasta = "";
            string sNomeArq = "";
            bool bAfd = true;
            string sFormato = "";
            bool bOverwrite = false;

            CidConfig.Global.TryGetString("apontamentos.coleta_auto.pasta", ref sPasta);
            CidConfig.Global.TryGetString("apontamentos.coleta_auto.nome_arquivo", ref sNomeArq);
            string sType = "";
            // Compared case-insensitively; a missing key or any value other than TXT keeps AFD.
            if (CidConfig.Global.TryGetString("apontamentos.coleta_auto.tipo", ref sType)
                    && (sType.ToUpper() == "TXT"))
            {
                bAfd = false;
            }
            CidConfig.Global.TryGetString("apontamentos.coleta_auto.gerar_txt.formato", ref sFormato);
            // A failed read forces append mode, whatever the ref variable holds.
            if (!CidConfig.Global.TryGetBool("apontamentos.coleta_auto.sobrescrever", ref bOverwrite))
            {
                bOverwrite = false;
            }
            txtFolderDev.Text = sPasta;
            txtFileDev.Text = sNomeArq;
            if (bAfd)
            {
                radAfd.Checked = true;
            }
            else
            {
                radTxt.Checked = true;
            }
            txtFormatDev.Text = sFormato;
            if (bOverwrite)
            {
                radOverwrite.Checked = true;
            }
            else
            {
                radAppend.Checked = true;
            }
        }

        /// <summary>
        /// Writes list item i+1 for config index i, so the list must hold NUM_COLETAS+1 items. An
        /// enabled entry gets the suffix " A"; for example, enabled entry [2] shows as "Coleta 3
        /// A".
        /// </summary>
        void UpdateColetas()
        {
            for (int i = 0; i < ColetaAutoNew.NUM_COLETAS; ++i)
            {
                bool bEnable = false;

                CidConfig.Global.TryGetBool("apontamentos.coleta_auto[" + i.ToString() + "].habilitado", ref bEnable);
                lstColetas.Items[i + 1] = "Coleta " + (i + 1).ToString() + (bEnable ? " A" : "");
            }
        }

        void FillDevs()
        {
            List<Equipamento> lstEquipamentos = Equipamento.GetAll();

            m_CodDevs = new int[lstEquipamentos.Count];

            lstEquip.BeginUpdate();
            lstEquip.Items.Clear();
            foreach (Equipamento equip in lstEquipamentos)
            {
                // Items.Count before Add is the position the new item will take, which keeps
                // m_CodDevs aligned with the list.
                m_CodDevs[lstEquip.Items.Count] = equip.Codigo;
                lstEquip.Items.Add(equip.Name, false);
            }
            lstEquip.EndUpdate();
        }

        private void frmConfigColetas_Load(object sender, EventArgs e)
        {
        }

        private void lstColetas_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // An uncheck is accepted only from the internal deselect below; a user click on the
            // checked item is reverted, so one item always stays checked.
            if (e.NewValue != CheckState.Checked)
            {
                if (m_Updating)
                {
                    return;
                }
                e.NewValue = CheckState.Checked;
                return;
            }

            // If the current entry fails validation, the new check is refused and the selection
            // stays where it was.
            if (SaveChanges() == false)
            {
                e.NewValue = CheckState.Unchecked;
                return;
            }

            m_Updating = true;
            if (m_SelIndex >= 0 && m_SelIndex < lstColetas.Items.Count)
            {
                lstColetas.SetItemChecked(m_SelIndex, false);
                // The label is rebuilt from chkEnable because the entry was just saved with that
                // state; item k is always "Coleta k".
                if (m_SelIndex > 0)
                {
                    lstColetas.Items[m_SelIndex] = "Coleta " + m_SelIndex.ToString() + (chkEnable.Checked ? " A" : "");
                }
            }
            m_Updating = false;
            // Panels change only when moving between the global item (0) and a numbered one;
            // between two numbered entries the tab control stays and is just reloaded.
            if (m_SelIndex == 0 && e.Index > 0)
            {
                groupBox1.Visible = false;
                tabControl1.Visible = true;
            }
            else if (m_SelIndex > 0 && e.Index == 0)
            {
                groupBox1.Visible = true;
                tabControl1.Visible = false;
            }
            m_SelIndex = e.Index;
            // The global controls are not reloaded and keep their edited values.
            if (m_SelIndex > 0)
            {
                LoadColeta();
            }
        }

        /// <summary>
        /// Returns false only when the times text fails validation, after showing a message. When
        /// m_SelIndex is -1, nothing is written and it returns true.
        /// </summary>
        bool SaveChanges()
        {
            if (m_SelIndex == 0)
            {
                CidConfig.Global.TrySetNodeValue("apontamentos.coleta_auto.pasta", txtFolderDev.Text);
                CidConfig.Global.TrySetNodeValue("apontamentos.coleta_auto.nome_arquivo", txtFileDev.Text);
                CidConfig.Global.TrySetNodeValue("apontamentos.coleta_auto.tipo", radAfd.Checked ? "AFD" : "TXT");
                CidConfig.Global.TrySetNodeValue("apontamentos.coleta_auto.gerar_txt.formato", txtFormatDev.Text);
                CidConfig.Global.TrySetNodeValue("apontamentos.coleta_auto.sobrescrever", radOverwrite.Checked);
                CidConfig.Global.SaveConfig();
            }
            else if (m_SelIndex > 0 && m_SelIndex <= ColetaAutoNew.NUM_COLETAS)
            {
                // List item k maps to config index k-1.
                String sConfigPath = "apontamentos.coleta_auto[" + (m_SelIndex - 1).ToString() + "]";
                bool bEnable = chkEnable.Checked;
                // Seven-character mask, one position per lstDays item starting on Sunday: '.'
                // unset, 'x' set. For example, Monday and Friday checked gives ".x...x.".
                StringBuilder sbDays = new StringBuilder(".......");
                string sTimes = txtTempos.Text;
                int nInterval;
                StringBuilder sbDevs;

                // Accepted forms are a positive integer interval, such as "120", or HH:MM times
                // separated by ';', such as "09:30;18:15". "0" is rejected, and an empty text is
                // rejected because the regex needs at least one time, even for a disabled entry.
                if (int.TryParse(sTimes, out nInterval))
                {
                    if (nInterval <= 0)
                    {
                        MessageBox.Show("A configuração entrada para \"tempos\" é inválida. Por favor, corrija o problema e tente novamente.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                }
                else
                {
                    //Validacao regex
                    string sPattern = @"^(\d\d:\d\d\s*;?\s*){1,}$";
                    Match m = Regex.Match(sTimes, sPattern);
                    if (!m.Success)
                    {
                        MessageBox.Show("A configuração entrada para \"tempos\" é inválida. Por favor, corrija o problema e tente novamente.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                }
                for (int i = 0; i < lstDays.CheckedIndices.Count; ++i)
                {
                    sbDays[lstDays.CheckedIndices[i]] = 'x';
                }

                sbDevs = new StringBuilder();
                // When every device is checked the value is "*"; otherwise it is the codes joined
                // by ';' (codes 5 and 9 give "5;9"), or empty if none is checked. An empty device
                // list also yields "*".
                if (lstEquip.CheckedIndices.Count == lstEquip.Items.Count)
                {
                    sbDevs.Append('*');
                }
                else
                {
                    for (int i = 0; i < lstEquip.CheckedIndices.Count; ++i)
                    {
                        sbDevs.Append(m_CodDevs[lstEquip.CheckedIndices[i]]);
                        if (i < lstEquip.CheckedIndices.Count - 1)
                        {
                            sbDevs.Append(';');
                        }
                    }
                }
                CidConfig.Global.TrySetNodeValue(sConfigPath + ".habilitado", bEnable);
                CidConfig.Global.TrySetNodeValue(sConfigPath + ".dias", sbDays.ToString());
                CidConfig.Global.TrySetNodeValue(sConfigPath + ".tempos", sTimes);
                CidConfig.Global.TrySetNodeValue(sConfigPath + ".equipamentos", sbDevs.ToString());
                CidConfig.Global.SaveConfig();
            }
            return true;
        }

        /// <summary>
        /// Loads config entry m_SelIndex-1 into the tab controls; missing keys leave the defaults
        /// below.
        /// </summary>
        void LoadColeta()
        {
            String sXMLPath = "apontamentos.coleta_auto[" + (m_SelIndex - 1).ToString() + "]";
            bool bEnable = false;
            string sDays = "";
            string sTimes = "";
            string sDevs = "";

            CidConfig.Global.TryGetBool(sXMLPath + ".habilitado", ref bEnable);
            CidConfig.Global.TryGetString(sXMLPath + ".dias", ref sDays);
            CidConfig.Global.TryGetString(sXMLPath + ".tempos", ref sTimes);
            CidConfig.Global.TryGetString(sXMLPath + ".equipamentos", ref sDevs);

            chkEnable.Checked = bEnable;
            txtTempos.Text = sTimes;
            // A mask that is not exactly 7 characters clears all days; any character other than
            // '.' counts as checked.
            if (sDays.Length != 7)
            {
                sDays = ".......";
            }
            for (int i = 0; i < 7; ++i)
            {
                lstDays.SetItemChecked(i, sDays[i] != '.');
            }
            if (sDevs == "*")
            {
                for (int i = 0; i < lstEquip.Items.Count; ++i)
                {
                    lstEquip.SetItemChecked(i, true);
                }
            }
            else
            {
                for (int i = 0; i < lstEquip.Items.Count; ++i)
                {
                    lstEquip.SetItemChecked(i, false);
                }
                // The whole string must be digits, whitespace and semicolons, or every device
                // stays unchecked.
                string sPattern = @"^(\d*\s*;?\s*){1,}$";
                Match m = Regex.Match(sDevs, sPattern);
                if (m.Success)
                {
                    // \d* also yields empty matches between codes; those fail int.TryParse and are
                    // skipped. Each parsed code checks every list item with that code, and codes
                    // not in the list are ignored.
                    sPattern = @"\d*";
                    for (m = Regex.Match(sDevs, sPattern); m.Success; m = m.NextMatch())
                    {
                        int codDev;

                        if (int.TryParse(m.Value, out codDev))
                        {
                            for (int i = 0; i < lstEquip.Items.Count; ++i)
                            {
                                if (m_CodDevs[i] == codDev)
                                {
                                    lstEquip.SetItemChecked(i, true);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// txtFormatDev is read-only, so this dialog is the only way to change the layout; its
        /// FormatoStr is copied back however the dialog was closed.
        /// </summary>
        private void btnLayoutDev_Click(object sender, EventArgs e)
        {
            Formato frmFormatoEquip = new Formato();
            frmFormatoEquip.DepForm = true;
            frmFormatoEquip.FormatoStr = txtFormatDev.Text;
            frmFormatoEquip.ShowDialog();
            txtFormatDev.Text = frmFormatoEquip.FormatoStr;
            frmFormatoEquip.Dispose();
        }

        /// <summary>
        /// txtFolderDev is read-only; the browser starts at the current folder only if that folder
        /// still exists.
        /// </summary>
        private void btnFolderDev_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dlgSelFolder = new FolderBrowserDialog();

            if (System.IO.Directory.Exists(txtFolderDev.Text))
            {
                dlgSelFolder.SelectedPath = txtFolderDev.Text;
            }
            if (dlgSelFolder.ShowDialog() == DialogResult.OK)
            {
                txtFolderDev.Text = dlgSelFolder.SelectedPath;
            }
            dlgSelFolder.Dispose();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            if (SaveChanges())
            {
                Close();
            }
        }

        /// <summary>
        /// Only closes started by the user are saved and can be cancelled; other close reasons skip
        /// saving.
        /// </summary>
        private void frmConfigColetas_FormClosing(object sender, FormClosingEventArgs e)
        {
            if ((e.CloseReason == CloseReason.UserClosing) && (!SaveChanges()))
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Selecting an item checks it, so clicking a name also switches the active entry through
        /// lstColetas_ItemCheck.
        /// </summary>
        private void lstColetas_SelectedIndexChanged(object sender, EventArgs e)
        {
            lstColetas.SetItemChecked(lstColetas.SelectedIndex, true);
        }

        private void btnSelectAllDevs_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < lstEquip.Items.Count; ++i)
            {
                lstEquip.SetItemChecked(i, true);
            }
        }

        private void btnInvertDevs_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < lstEquip.Items.Count; ++i)
            {
                // Each item is flipped on its own, so checked and unchecked devices swap.
                lstEquip.SetItemChecked(i, !lstEquip.GetItemChecked(i));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// tabControl1 starts hidden at the same location as groupBox1, so only one of the two
        /// panels is visible at a time; lstColetas_ItemCheck toggles them.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmConfigColetas));
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.chkEnable = new CheckBox();
            this.label2 = new Label();
            this.txtTempos = new TextBox();
            this.lstDays = new CheckedListBox();
            this.label8 = new Label();
            this.label9 = new Label();
            this.tabPage2 = new TabPage();
            this.btnInvertDevs = new Button();
            this.btnSelectAllDevs = new Button();
            this.label10 = new Label();
            this.lstEquip = new CheckedListBox();
            this.lstColetas = new CheckedListBox();
            this.groupBox1 = new GroupBox();
            this.groupBox4 = new GroupBox();
            this.label3 = new Label();
            this.label5 = new Label();
            this.btnFolderDev = new Button();
            this.label6 = new Label();
            this.txtFileDev = new TextBox();
            this.label7 = new Label();
            this.txtFolderDev = new TextBox();
            this.groupBox3 = new GroupBox();
            this.radOverwrite = new RadioButton();
            this.radAppend = new RadioButton();
            this.groupBox2 = new GroupBox();
            this.radAfd = new RadioButton();
            this.label4 = new Label();
            this.radTxt = new RadioButton();
            this.txtFormatDev = new TextBox();
            this.btnLayoutDev = new Button();
            this.btnClose = new Button();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new Point(138, 12);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(281, 470);
            this.tabControl1.TabIndex = 1;
            this.tabControl1.Visible = false;
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.chkEnable);
            this.tabPage1.Controls.Add(this.label2);
            this.tabPage1.Controls.Add(this.txtTempos);
            this.tabPage1.Controls.Add(this.lstDays);
            this.tabPage1.Controls.Add(this.label8);
            this.tabPage1.Controls.Add(this.label9);
            this.tabPage1.Location = new Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new Padding(3);
            this.tabPage1.Size = new Size(273, 444);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Horários";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // chkEnable
            // 
            this.chkEnable.AutoSize = true;
            this.chkEnable.Location = new Point(9, 12);
            this.chkEnable.Name = "chkEnable";
            this.chkEnable.Size = new Size(110, 17);
            this.chkEnable.TabIndex = 18;
            this.chkEnable.Text = "Ativar essa coleta";
            this.chkEnable.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = SystemColors.GrayText;
            this.label2.Location = new Point(6, 105);
            this.label2.Name = "label2";
            this.label2.Size = new Size(207, 39);
            this.label2.TabIndex = 17;
            this.label2.Text = "Exemplos:\r\nColetas em horários definidos: 09:30;18:15\r\nColeta a cada 120 segundos: 120";
            // 
            // txtTempos
            // 
            this.txtTempos.Location = new Point(9, 82);
            this.txtTempos.Name = "txtTempos";
            this.txtTempos.Size = new Size(157, 20);
            this.txtTempos.TabIndex = 16;
            // 
            // lstDays
            // 
            this.lstDays.CheckOnClick = true;
            this.lstDays.FormattingEnabled = true;
            this.lstDays.Items.AddRange(new object[] {
            "Domingo",
            "Segunda",
            "Terça",
            "Quarta",
            "Quinta",
            "Sexta",
            "Sábado"});
            this.lstDays.Location = new Point(9, 204);
            this.lstDays.Name = "lstDays";
            this.lstDays.Size = new Size(157, 109);
            this.lstDays.TabIndex = 15;
            // 
            // label8
            // 
            this.label8.Location = new Point(6, 39);
            this.label8.Name = "label8";
            this.label8.Size = new Size(232, 40);
            this.label8.TabIndex = 13;
            this.label8.Text = "Digite abaixo os horários em que deseja realizar a coleta ou, alternativamente, um intervalo de tempo entre coletas.";
            // 
            // label9
            // 
            this.label9.Location = new Point(6, 173);
            this.label9.Name = "label9";
            this.label9.Size = new Size(232, 28);
            this.label9.TabIndex = 14;
            this.label9.Text = "Selecione abaixo os dias da semana em que deseja que essa coleta seja rezalizada.";
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.btnInvertDevs);
            this.tabPage2.Controls.Add(this.btnSelectAllDevs);
            this.tabPage2.Controls.Add(this.label10);
            this.tabPage2.Controls.Add(this.lstEquip);
            this.tabPage2.Location = new Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new Padding(3);
            this.tabPage2.Size = new Size(273, 444);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Equipamentos";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // btnInvertDevs
            // 
            this.btnInvertDevs.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnInvertDevs.Location = new Point(165, 412);
            this.btnInvertDevs.Name = "btnInvertDevs";
            this.btnInvertDevs.Size = new Size(100, 23);
            this.btnInvertDevs.TabIndex = 14;
            this.btnInvertDevs.Text = "Inverter seleção";
            this.btnInvertDevs.UseVisualStyleBackColor = true;
            this.btnInvertDevs.Click += new EventHandler(this.btnInvertDevs_Click);
            // 
            // btnSelectAllDevs
            // 
            this.btnSelectAllDevs.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btnSelectAllDevs.Location = new Point(9, 412);
            this.btnSelectAllDevs.Name = "btnSelectAllDevs";
            this.btnSelectAllDevs.Size = new Size(100, 23);
            this.btnSelectAllDevs.TabIndex = 14;
            this.btnSelectAllDevs.Text = "Marcar todos";
            this.btnSelectAllDevs.UseVisualStyleBackColor = true;
            this.btnSelectAllDevs.Click += new EventHandler(this.btnSelectAllDevs_Click);
            // 
            // label10
            // 
            this.label10.Location = new Point(6, 12);
            this.label10.Name = "label10";
            this.label10.Size = new Size(232, 27);
            this.label10.TabIndex = 13;
            this.label10.Text = "Selecione na lista abaixo os equipamentos que deseja incluir na coleta.";
            // 
            // lstEquip
            // 
            this.lstEquip.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.lstEquip.CheckOnClick = true;
            this.lstEquip.FormattingEnabled = true;
            this.lstEquip.Location = new Point(9, 42);
            this.lstEquip.Name = "lstEquip";
            this.lstEquip.ScrollAlwaysVisible = true;
            this.lstEquip.Size = new Size(256, 364);
            this.lstEquip.TabIndex = 12;
            // 
            // lstColetas
            // 
            this.lstColetas.CheckOnClick = true;
            this.lstColetas.FormattingEnabled = true;
            this.lstColetas.Items.AddRange(new object[] {
            "Opções globais",
            "Coleta 1",
            "Coleta 2",
            "Coleta 3",
            "Coleta 4",
            "Coleta 5",
            "Coleta 6",
            "Coleta 7",
            "Coleta 8",
            "Coleta 9",
            "Coleta 10",
            "Coleta 11",
            "Coleta 12",
            "Coleta 13",
            "Coleta 14",
            "Coleta 15",
            "Coleta 16",
            "Coleta 17",
            "Coleta 18",
            "Coleta 19",
            "Coleta 20",
            "Coleta 21",
            "Coleta 22",
            "Coleta 23",
            "Coleta 24",
            "Coleta 25",
            "Coleta 26",
            "Coleta 27",
            "Coleta 28",
            "Coleta 29",
            "Coleta 30",
            "Coleta 31",
            "Coleta 32"});
            this.lstColetas.Location = new Point(12, 13);
            this.lstColetas.Name = "lstColetas";
            this.lstColetas.Size = new Size(120, 499);
            this.lstColetas.TabIndex = 2;
            this.lstColetas.SelectedIndexChanged += new EventHandler(this.lstColetas_SelectedIndexChanged);
            this.lstColetas.ItemCheck += new ItemCheckEventHandler(this.lstColetas_ItemCheck);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.groupBox4);
            this.groupBox1.Controls.Add(this.groupBox3);
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Location = new Point(138, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(281, 396);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Opções globais";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.label3);
            this.groupBox4.Controls.Add(this.label5);
            this.groupBox4.Controls.Add(this.btnFolderDev);
            this.groupBox4.Controls.Add(this.label6);
            this.groupBox4.Controls.Add(this.txtFileDev);
            this.groupBox4.Controls.Add(this.label7);
            this.groupBox4.Controls.Add(this.txtFolderDev);
            this.groupBox4.Location = new Point(6, 19);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new Size(269, 173);
            this.groupBox4.TabIndex = 112;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Geral";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(6, 16);
            this.label3.Name = "label3";
            this.label3.Size = new Size(89, 13);
            this.label3.TabIndex = 102;
            this.label3.Text = "Pasta de destino:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(4, 78);
            this.label5.Name = "label5";
            this.label5.Size = new Size(91, 13);
            this.label5.TabIndex = 101;
            this.label5.Text = "Nome do arquivo:";
            // 
            // btnFolderDev
            // 
            this.btnFolderDev.Location = new Point(142, 39);
            this.btnFolderDev.Name = "btnFolderDev";
            this.btnFolderDev.Size = new Size(121, 23);
            this.btnFolderDev.TabIndex = 107;
            this.btnFolderDev.Text = "Alterar destino...";
            this.btnFolderDev.UseVisualStyleBackColor = true;
            this.btnFolderDev.Click += new EventHandler(this.btnFolderDev_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.ForeColor = SystemColors.GrayText;
            this.label6.Location = new Point(87, 101);
            this.label6.Name = "label6";
            this.label6.Size = new Size(67, 52);
            this.label6.TabIndex = 100;
            this.label6.Text = "Dia:   <dd>\r\nMês:  <MM>\r\nAno:  <yy>\r\nAno:  <yyyy>";
            // 
            // txtFileDev
            // 
            this.txtFileDev.Location = new Point(109, 78);
            this.txtFileDev.Name = "txtFileDev";
            this.txtFileDev.Size = new Size(154, 20);
            this.txtFileDev.TabIndex = 104;
            this.txtFileDev.Text = "<e>_<dd><MM><yyyy>.txt";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.ForeColor = SystemColors.GrayText;
            this.label7.Location = new Point(160, 101);
            this.label7.Name = "label7";
            this.label7.Size = new Size(103, 65);
            this.label7.TabIndex = 103;
            this.label7.Text = "Hora:              <HH>\r\nMinuto:           <mm>\r\nSegundo:       <ss>\r\nNome equip.:  <e>\r\nNum. série:     <sn>";
            // 
            // txtFolderDev
            // 
            this.txtFolderDev.Location = new Point(109, 13);
            this.txtFolderDev.Name = "txtFolderDev";
            this.txtFolderDev.ReadOnly = true;
            this.txtFolderDev.Size = new Size(154, 20);
            this.txtFolderDev.TabIndex = 105;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.radOverwrite);
            this.groupBox3.Controls.Add(this.radAppend);
            this.groupBox3.Location = new Point(6, 324);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(269, 65);
            this.groupBox3.TabIndex = 111;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Outras opções";
            // 
            // radOverwrite
            // 
            this.radOverwrite.AutoSize = true;
            this.radOverwrite.Location = new Point(6, 42);
            this.radOverwrite.Name = "radOverwrite";
            this.radOverwrite.Size = new Size(131, 17);
            this.radOverwrite.TabIndex = 109;
            this.radOverwrite.TabStop = true;
            this.radOverwrite.Text = "Sobrescrever arquivos";
            this.radOverwrite.UseVisualStyleBackColor = true;
            // 
            // radAppend
            // 
            this.radAppend.AutoSize = true;
            this.radAppend.Location = new Point(6, 19);
            this.radAppend.Name = "radAppend";
            this.radAppend.Size = new Size(200, 17);
            this.radAppend.TabIndex = 109;
            this.radAppend.TabStop = true;
            this.radAppend.Text = "Incluir registros nos arquivos (padrão)";
            this.radAppend.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.radAfd);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.radTxt);
            this.groupBox2.Controls.Add(this.txtFormatDev);
            this.groupBox2.Controls.Add(this.btnLayoutDev);
            this.groupBox2.Location = new Point(6, 198);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(269, 120);
            this.groupBox2.TabIndex = 110;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Formato dos arquivos";
            // 
            // radAfd
            // 
            this.radAfd.AutoSize = true;
            this.radAfd.Location = new Point(6, 19);
            this.radAfd.Name = "radAfd";
            this.radAfd.Size = new Size(128, 17);
            this.radAfd.TabIndex = 108;
            this.radAfd.TabStop = true;
            this.radAfd.Text = "Gerar no formato AFD";
            this.radAfd.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(22, 68);
            this.label4.Name = "label4";
            this.label4.Size = new Size(42, 13);
            this.label4.TabIndex = 98;
            this.label4.Text = "Layout:";
            // 
            // radTxt
            // 
            this.radTxt.AutoSize = true;
            this.radTxt.Location = new Point(6, 42);
            this.radTxt.Name = "radTxt";
            this.radTxt.Size = new Size(158, 17);
            this.radTxt.TabIndex = 108;
            this.radTxt.TabStop = true;
            this.radTxt.Text = "Gerar arquivo de bilhetagem";
            this.radTxt.UseVisualStyleBackColor = true;
            // 
            // txtFormatDev
            // 
            this.txtFormatDev.Location = new Point(70, 65);
            this.txtFormatDev.Name = "txtFormatDev";
            this.txtFormatDev.ReadOnly = true;
            this.txtFormatDev.Size = new Size(188, 20);
            this.txtFormatDev.TabIndex = 99;
            // 
            // btnLayoutDev
            // 
            this.btnLayoutDev.Location = new Point(137, 91);
            this.btnLayoutDev.Name = "btnLayoutDev";
            this.btnLayoutDev.Size = new Size(121, 23);
            this.btnLayoutDev.TabIndex = 106;
            this.btnLayoutDev.Text = "Alterar layout...";
            this.btnLayoutDev.UseVisualStyleBackColor = true;
            this.btnLayoutDev.Click += new EventHandler(this.btnLayoutDev_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new Point(342, 489);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.TabIndex = 6;
            this.btnClose.Text = "OK";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            // 
            // frmConfigColetas
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(429, 519);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.lstColetas);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmConfigColetas";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Opções de coleta automática";
            this.Load += new EventHandler(this.frmConfigColetas_Load);
            this.FormClosing += new FormClosingEventHandler(this.frmConfigColetas_FormClosing);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
