/*
 * Builds a dialog of checked lists, one tab per filter, and turns the checked entries into SQL
 * conditions. Callers add filters with AddStringFilter or AddNumericFilter before showing the
 * form. Each call creates a FilterData that owns its CheckedListBox and is kept in m_Filters in
 * call order. After the dialog closes, FilterResult(cat) walks those filters and joins the IN
 * clauses of one category. The checks present when the form appears are saved so that Cancel can
 * put them back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace SeldaDor
{
    /// <summary>
    /// "Mais filtros": one tab per filter, each a checked list of values. FilterResult gives the
    /// SQL condition of the checked values of one category, e.g. "d.NOME IN ('A','B') AND
    /// a.EQUIPAMENTO IN (1,3)"; a filter with nothing checked does not restrict.
    /// </summary>
    public class frmFilterData : Form
    {
        public class FilterData
        {
            /// <summary>
            /// FilterResult joins filters only with others of the same category, so one dialog can
            /// yield separate conditions for different queries.
            /// </summary>
            public enum Categoria { UsuarioDepartamento, ApontamentosEquipamento }

            public string Title;
            public string SqlColumn;
            /// <summary>
            /// Entries are trimmed when displayed, but Result quotes the untrimmed string at the
            /// checked index.
            /// </summary>
            public string[] Names;
            /// <summary>
            /// Null for a text filter: the SQL values are then the names themselves.
            /// </summary>
            public int[] Values;
            public Categoria Cat;
            public CheckedListBox List;
            /// <summary>
            /// Check state of each item when the form was shown, one bool per list index. It is
            /// null until Shown fires, and Cancel skips such filters.
            /// </summary>
            public bool[] SavedChecks;

            /// <summary>
            /// "col IN (...)" of the checked entries, or null when none is checked.
            /// </summary>
            public string Result()
            {
                if (List.CheckedIndices.Count == 0)
                    return null;
                StringBuilder sb = new StringBuilder();
                sb.Append(SqlColumn).Append(" IN (");
                // CheckedIndices come in ascending order. With Names {"A","B","C"}, Values {1,2,3}
                // and items 0 and 2 checked, the output is "col IN (1,3)".
                for (int i = 0; i < List.CheckedIndices.Count; i++)
                {
                    int index = List.CheckedIndices[i];
                    if (i > 0)
                        sb.Append(',');
                    // Values is read by list position, so it needs one entry per name. Without
                    // Values, each ' in the name is doubled, e.g. D'Água becomes 'D''Água'.
                    if (Values != null)
                        sb.Append(Values[index]);
                    else
                        sb.Append('\'').Append(Names[index].Replace("'", "''")).Append('\'');
                }
                sb.Append(')');
                return sb.ToString();
            }
        }

        private List<FilterData> m_Filters = new List<FilterData>();

        private System.ComponentModel.IContainer components = null;
        private TabControl tabControl1;
        private Button btnOk;
        private Button btnCancel;
        private Button btnClear;
        private Label label1;

        public frmFilterData()
        {
            InitializeComponent();
        }

        public void AddStringFilter(string title, string sqlColumn, string[] values, FilterData.Categoria cat)
        {
            AddFilter(title, sqlColumn, values, null, cat);
        }

        public void AddNumericFilter(string title, string sqlColumn, string[] names, int[] values, FilterData.Categoria cat)
        {
            AddFilter(title, sqlColumn, names, values, cat);
        }

        /// <summary>
        /// Shared by both public adders. Each call appends one tab and one FilterData, so tab order
        /// and m_Filters order follow the call order.
        /// </summary>
        private void AddFilter(string title, string sqlColumn, string[] names, int[] values, FilterData.Categoria cat)
        {
            FilterData fd = new FilterData();
            fd.Title = title;
            fd.SqlColumn = sqlColumn;
            fd.Names = names;
            fd.Values = values;
            fd.Cat = cat;
            fd.List = new CheckedListBox();
            fd.List.CheckOnClick = true;
            fd.List.Dock = DockStyle.Fill;
            fd.List.IntegralHeight = false;
            foreach (string name in names)
            {
                fd.List.Items.Add(name.Trim());
            }
            TabPage page = new TabPage(title);
            page.Padding = new Padding(3);
            page.Controls.Add(fd.List);
            tabControl1.TabPages.Add(page);
            m_Filters.Add(fd);
        }

        /// <summary>
        /// The conditions of the category joined with " AND ", or null when none restricts.
        /// </summary>
        public string FilterResult(FilterData.Categoria cat)
        {
            // Suppose the category has two filters, the first with nothing checked and the second
            // giving "x IN (1)": the result is just "x IN (1)", because the separator is added
            // only between non-null parts.
            StringBuilder sb = new StringBuilder();
            foreach (FilterData fd in m_Filters)
            {
                if (fd.Cat != cat)
                    continue;
                string r = fd.Result();
                if (r == null)
                    continue;
                if (sb.Length > 0)
                    sb.Append(" AND ");
                sb.Append(r);
            }
            return sb.Length > 0 ? sb.ToString() : null;
        }

        private void frmFilterData_Shown(object sender, EventArgs e)
        {
            // Kept so that Cancel gives back the choices of the previous OK.
            foreach (FilterData fd in m_Filters)
            {
                // Overwrites any earlier snapshot with one bool per current item.
                fd.SavedChecks = new bool[fd.List.Items.Count];
                for (int i = 0; i < fd.SavedChecks.Length; i++)
                {
                    fd.SavedChecks[i] = fd.List.GetItemChecked(i);
                }
            }
        }

        /// <summary>
        /// Runs on a click of Cancel, or on Esc since it is the CancelButton, before the dialog
        /// closes with Cancel.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            foreach (FilterData fd in m_Filters)
            {
                if (fd.SavedChecks == null)
                    continue;
                for (int i = 0; i < fd.SavedChecks.Length; i++)
                {
                    fd.List.SetItemChecked(i, fd.SavedChecks[i]);
                }
            }
        }

        /// <summary>
        /// Leaves the dialog open. After OK, every filter then returns null, and so does
        /// FilterResult for every category.
        /// </summary>
        private void btnClear_Click(object sender, EventArgs e)
        {
            foreach (FilterData fd in m_Filters)
            {
                for (int i = 0; i < fd.List.Items.Count; i++)
                {
                    fd.List.SetItemChecked(i, false);
                }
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
        /// The tab control starts empty and is filled by AddFilter. OK and Cancel close the dialog
        /// through their DialogResult, and Shown is wired to take the check snapshot.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl1 = new TabControl();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.btnClear = new Button();
            this.label1 = new Label();
            this.SuspendLayout();
            //
            // label1
            //
            this.label1.Location = new Point(9, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(366, 30);
            this.label1.TabIndex = 0;
            this.label1.Text = "Marque os valores que deseja incluir. Nenhum valor marcado em uma lista significa que ela não é usada como filtro.";
            //
            // tabControl1
            //
            this.tabControl1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.tabControl1.Location = new Point(12, 42);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new Size(360, 300);
            this.tabControl1.TabIndex = 1;
            //
            // btnClear
            //
            this.btnClear.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btnClear.Location = new Point(12, 352);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new Size(100, 23);
            this.btnClear.TabIndex = 2;
            this.btnClear.Text = "Limpar filtros";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new EventHandler(this.btnClear_Click);
            //
            // btnOk
            //
            this.btnOk.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(216, 352);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            //
            // btnCancel
            //
            this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(297, 352);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancelar";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            //
            // frmFilterData
            //
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(384, 387);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(300, 250);
            this.Name = "frmFilterData";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Mais filtros";
            this.Shown += new EventHandler(this.frmFilterData_Shown);
            this.ResumeLayout(false);
        }
    }
}
