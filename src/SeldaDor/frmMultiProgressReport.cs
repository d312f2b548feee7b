/*
 * Shows one progress row per task, keyed by an integer code that callers pass to
 * AddProgressReport, the SetProgress overloads and SetTaskFinishedWithDetails. m_Dict maps each
 * code to its row index and a completion flag. An update for an unknown code creates a placeholder
 * row named Desconhecido, which a later AddProgressReport with the same code renames. UpdateUI
 * derives m_AllDone from the flags and switches the button between Cancelar and Fechar. While work
 * is unfinished, the button and close attempts raise CancelRequested and, after confirmation,
 * AbortRequested instead of closing; once the form has closed, m_Valid drops all updates until it
 * loads again or Reset runs.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

using GerenciadorOrientado.Business;
using Tasks;

namespace SeldaDor
{
    public class frmMultiProgressReport : System.Windows.Forms.Form
    {
        /// <summary>
        /// Raised by a button click while tasks are unfinished; the form stays open.
        /// </summary>
        public event EventHandler CancelRequested;
        /// <summary>
        /// Raised only when the user confirms the warning shown on a close attempt that follows a
        /// cancel click. The close itself stays cancelled.
        /// </summary>
        public event EventHandler AbortRequested;

        /// <summary>
        /// Set by a button click while tasks are unfinished, so that later close attempts show the
        /// abort warning. Reset clears it.
        /// </summary>
        private bool m_TriedCancel = false;
        private bool m_WatchOnly = false;

        /// <summary>
        /// In watch-only mode the user can only hide the form: both the button and a user close
        /// hide it, and UpdateUI leaves the caption alone. Setting the property also puts Fechar on
        /// the button, whatever value is set.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool WatchOnly
        {
            get
            {
                return m_WatchOnly;
            }
            set
            {
                m_WatchOnly = value;
                btnClose.Text = "Fechar";
            }
        }

        /// <summary>
        /// Holds the bookkeeping for one code. Index is the row's position in
        /// progressReportListView1.Items when the row was added, and Completed is set by
        /// SetTaskFinishedWithDetails.
        /// </summary>
        private class taskItemInfo
        {
            protected int m_Index;
            protected bool m_Completed;

            public int Index
            {
                get
                {
                    return m_Index;
                }
                set
                {
                    m_Index = value;
                }
            }

            public bool Completed
            {
                get
                {
                    return m_Completed;
                }
                set
                {
                    m_Completed = value;
                }
            }

            public taskItemInfo(int index)
            {
                this.m_Index = index;
                this.m_Completed = false;
            }

            public taskItemInfo(int index, bool completed)
            {
                this.m_Index = index;
                this.m_Completed = completed;
            }
        }

        /// <summary>
        /// Guards m_Dict and the row additions made alongside it, so each code gets exactly one row
        /// and one index.
        /// </summary>
        private object locker = new object();
        /// <summary>
        /// False after OnFormClosed; while it is false, every public update returns at once.
        /// </summary>
        private bool m_Valid = true;
        /// <summary>
        /// Starts as true, so a form with no tasks can close. Reset sets it to false, and UpdateUI
        /// recomputes it.
        /// </summary>
        private bool m_AllDone = true;
        private Dictionary<int, taskItemInfo> m_Dict = new Dictionary<int, taskItemInfo>();

        public frmMultiProgressReport()
        {
            //This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        #region Windows Form Designer generated code	

        //Form overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        private Tasks.ProgressReportListView progressReportListView1;
        private System.Windows.Forms.Button btnClose;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMultiProgressReport));
            this.btnClose = new System.Windows.Forms.Button();
            this.progressReportListView1 = new Tasks.ProgressReportListView();
            this.SuspendLayout();
            //
            //btnClose
            //
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(260, 353);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = "Cancelar";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            //
            //progressReportListView1
            //
            this.progressReportListView1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
            this.progressReportListView1.BackColor = System.Drawing.Color.White;
            this.progressReportListView1.DefaultItemMoreDetailsFont = new System.Drawing.Font("Microsoft Sans Serif", 8.0f, System.Drawing.FontStyle.Underline);
            this.progressReportListView1.DefaultItemMsgFont = new System.Drawing.Font("Microsoft Sans Serif", 8.0f);
            this.progressReportListView1.DefaultItemNameFont = new System.Drawing.Font("Tahoma", 9.0f, System.Drawing.FontStyle.Bold);
            this.progressReportListView1.DefaultItemProgressBarBaseColor = System.Drawing.Color.FromArgb(0, 225, 0);
            this.progressReportListView1.Location = new System.Drawing.Point(0, 0);
            this.progressReportListView1.Name = "progressReportListView1";
            this.progressReportListView1.Size = new System.Drawing.Size(342, 345);
            this.progressReportListView1.TabIndex = 1;
            //
            //frmMultiProgressReport
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(342, 383);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.progressReportListView1);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMultiProgressReport";
            this.Text = "Progresso";
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Prepares for a new batch: rows and codes are dropped and updates are accepted again.
        /// m_AllDone stays false until the next UpdateUI, so until then a button click raises
        /// CancelRequested instead of closing.
        /// </summary>
        public void Reset()
        {
            lock (locker) {
                m_Dict.Clear();
            }
            progressReportListView1.Items.Clear();
            m_Valid = true;
            m_AllDone = false;
            m_TriedCancel = false;
        }

        /// <summary>
        /// For a known code, the existing row's image and name are replaced between BeginUpdate and
        /// EndUpdate. Otherwise a row is appended with index Count - 1; for example, the third row
        /// added gets index 2.
        /// </summary>
        public void AddProgressReport(int cod, Image img, String name)
        {
            if (!m_Valid) return;
            lock (locker) {
                m_AllDone = false;
                if (m_Dict.ContainsKey(cod)) {
                    ProgressReportListViewItem prlvi = progressReportListView1.Items[m_Dict[cod].Index];
                    prlvi.BeginUpdate();
                    prlvi.Image = img;
                    prlvi.Name = name;
                    prlvi.EndUpdate();
                } else {
                    ProgressReportListViewItem prlvi = new ProgressReportListViewItem(img, name);
                    prlvi.LinkClicked += prlvi_LinkClicked;
                    progressReportListView1.Items.Add(prlvi);
                    m_Dict.Add(cod, new taskItemInfo(progressReportListView1.Items.Count - 1));
                }
            }
            // Recomputes m_AllDone, which returns to false while this task is incomplete.
            UpdateUI();
        }

        /// <summary>
        /// Opens a popup showing the ProgressReportResult stored in the row's Tag, placed at the
        /// row's top right corner. A sender or Tag of any other type is ignored.
        /// </summary>
        private void prlvi_LinkClicked(object sender, System.EventArgs e)
        {
            if (sender == null) return;
            ProgressReportListViewItem prlvi = (sender as ProgressReportListViewItem);
            if (prlvi == null) return;
            if (prlvi.Tag == null) return;
            ProgressReportResult rlt = (prlvi.Tag as ProgressReportResult);
            if (rlt == null) return;
            ProgressReportResultControl prrc = new ProgressReportResultControl();
            prrc.Result = rlt;
            ToolStripDropDown tsdd = prrc.Popup;
            tsdd.Show(this, prlvi.Bounds.Right, prlvi.Bounds.Top);
        }

        /// <summary>
        /// Only the progress changes; the row's current message is passed back unchanged. None of
        /// these overloads calls UpdateUI, so a placeholder row added here leaves the button as it
        /// is until the next UpdateUI.
        /// </summary>
        public void SetProgress(int cod, float prog)
        {
            if (!m_Valid) return;
            ProgressReportListViewItem prlvi;
            lock (locker) {
                if (m_Dict.ContainsKey(cod)) {
                    prlvi = progressReportListView1.Items[m_Dict[cod].Index];
                } else {
                    prlvi = new ProgressReportListViewItem(null, "Desconhecido");
                    prlvi.LinkClicked += prlvi_LinkClicked;
                    progressReportListView1.Items.Add(prlvi);
                    m_Dict.Add(cod, new taskItemInfo(progressReportListView1.Items.Count - 1));
                }
            }
            SetProgressInternal(prlvi, prog, prlvi.Msg);
        }

        /// <summary>
        /// Only the message changes; the current progress is kept.
        /// </summary>
        public void SetProgress(int cod, String msg)
        {
            if (!m_Valid) return;
            ProgressReportListViewItem prlvi;
            lock (locker) {
                if (m_Dict.ContainsKey(cod)) {
                    prlvi = progressReportListView1.Items[m_Dict[cod].Index];
                } else {
                    prlvi = new ProgressReportListViewItem(null, "Desconhecido");
                    prlvi.LinkClicked += prlvi_LinkClicked;
                    progressReportListView1.Items.Add(prlvi);
                    m_Dict.Add(cod, new taskItemInfo(progressReportListView1.Items.Count - 1));
                }
            }
            SetProgressInternal(prlvi, prlvi.Progress, msg);
        }

        public void SetProgress(int cod, float prog, String msg)
        {
            if (!m_Valid) return;
            ProgressReportListViewItem prlvi;
            lock (locker) {
                if (m_Dict.ContainsKey(cod)) {
                    prlvi = progressReportListView1.Items[m_Dict[cod].Index];
                } else {
                    prlvi = new ProgressReportListViewItem(null, "Desconhecido");
                    prlvi.LinkClicked += prlvi_LinkClicked;
                    progressReportListView1.Items.Add(prlvi);
                    m_Dict.Add(cod, new taskItemInfo(progressReportListView1.Items.Count - 1));
                }
            }
            SetProgressInternal(prlvi, prog, msg);
        }

        /// <summary>
        /// The overloads that take a state also recolour the bar through the four-argument
        /// SetProgressInternal.
        /// </summary>
        public void SetProgress(int cod, float prog, TaskProgressState state)
        {
            if (!m_Valid) return;
            ProgressReportListViewItem prlvi;
            lock (locker) {
                if (m_Dict.ContainsKey(cod)) {
                    prlvi = progressReportListView1.Items[m_Dict[cod].Index];
                } else {
                    prlvi = new ProgressReportListViewItem(null, "Desconhecido");
                    prlvi.LinkClicked += prlvi_LinkClicked;
                    progressReportListView1.Items.Add(prlvi);
                    m_Dict.Add(cod, new taskItemInfo(progressReportListView1.Items.Count - 1));
                }
            }
            SetProgressInternal(prlvi, prog, prlvi.Msg, state);
        }

        public void SetProgress(int cod, String msg, TaskProgressState state)
        {
            if (!m_Valid) return;
            ProgressReportListViewItem prlvi;
            lock (locker) {
                if (m_Dict.ContainsKey(cod)) {
                    prlvi = progressReportListView1.Items[m_Dict[cod].Index];
                } else {
                    prlvi = new ProgressReportListViewItem(null, "Desconhecido");
                    prlvi.LinkClicked += prlvi_LinkClicked;
                    progressReportListView1.Items.Add(prlvi);
                    m_Dict.Add(cod, new taskItemInfo(progressReportListView1.Items.Count - 1));
                }
            }
            SetProgressInternal(prlvi, prlvi.Progress, msg, state);
        }

        public void SetProgress(int cod, float prog, String msg, TaskProgressState state)
        {
            if (!m_Valid) return;
            ProgressReportListViewItem prlvi;
            lock (locker) {
                if (m_Dict.ContainsKey(cod)) {
                    prlvi = progressReportListView1.Items[m_Dict[cod].Index];
                } else {
                    prlvi = new ProgressReportListViewItem(null, "Desconhecido");
                    prlvi.LinkClicked += prlvi_LinkClicked;
                    progressReportListView1.Items.Add(prlvi);
                    m_Dict.Add(cod, new taskItemInfo(progressReportListView1.Items.Count - 1));
                }
            }
            SetProgressInternal(prlvi, prog, msg, state);
        }

        /// <summary>
        /// Runs outside the lock, after the caller has found or created the row.
        /// </summary>
        private void SetProgressInternal(ProgressReportListViewItem prlvi, float prog, String msg)
        {
            if (!m_Valid) return;
            prlvi.Progress = prog;
            prlvi.Msg = msg;
        }

        private void SetProgressInternal(ProgressReportListViewItem prlvi, float prog, String msg, TaskProgressState state)
        {
            if (!m_Valid) return;
            SetProgressInternal(prlvi, prog, msg);
            // WaitingUserAction and Error each get their own bar colour. Every other state returns
            // the bar to the list's default colour, so a later normal update clears an error
            // colour.
            switch (state) {
                case TaskProgressState.WaitingUserAction:
                    prlvi.ItemProgressBarBaseColor = Color.FromArgb(255, 192, 0); break;
                case TaskProgressState.Error:
                    prlvi.ItemProgressBarBaseColor = Color.FromArgb(225, 0, 0); break;
                default:
                    prlvi.ItemProgressBarBaseColor = progressReportListView1.DefaultItemProgressBarBaseColor; break;
            }
        }

        /// <summary>
        /// Marks a task complete: full progress, an error or default bar colour, a final message,
        /// and the result for the details popup.
        /// </summary>
        public void SetTaskFinishedWithDetails(int cod, bool error, string msg, ProgressReportResult result)
        {
            if (!m_Valid) return;
            lock (locker) {
                taskItemInfo ti;
                ProgressReportListViewItem prlvi;
                if (m_Dict.ContainsKey(cod)) {
                    ti = m_Dict[cod];
                    ti.Completed = true;
                    prlvi = progressReportListView1.Items[ti.Index];
                    prlvi.BeginUpdate();
                    prlvi.Progress = 1;
                    if (error) {
                        prlvi.ItemProgressBarBaseColor = Color.FromArgb(225, 0, 0);
                    } else {
                        prlvi.ItemProgressBarBaseColor = progressReportListView1.DefaultItemProgressBarBaseColor;
                    }
                    prlvi.Msg = msg;
                    // prlvi_LinkClicked reads this Tag back to fill the popup.
                    prlvi.Tag = result;
                    prlvi.LinkText = "Detalhes";
                    prlvi.LinkVisible = true;
                    prlvi.EndUpdate();
                    // Runs inside the lock. Once every code is completed, this makes m_AllDone
                    // true and the button reads Fechar.
                    UpdateUI();
                }
                else {
                    // An unknown code gets a completed placeholder row. This branch sets no link
                    // text or visibility and does not call UpdateUI, so m_AllDone changes only on
                    // a later call.
                    prlvi = new ProgressReportListViewItem(null, "Desconhecido");
                    prlvi.Progress = 1;
                    if (error) {
                        prlvi.ItemProgressBarBaseColor = Color.FromArgb(225, 0, 0);
                    } else {
                        prlvi.ItemProgressBarBaseColor = progressReportListView1.DefaultItemProgressBarBaseColor;
                    }
                    prlvi.Msg = msg;
                    prlvi.Tag = result;
                    progressReportListView1.Items.Add(prlvi);
                    ti = new taskItemInfo(progressReportListView1.Items.Count - 1, true);
                    m_Dict.Add(cod, ti);
                }
            }
        }

        /// <summary>
        /// The caption follows the all-done state, also after AddProgressReport or Reset has
        /// cleared m_AllDone, and never changes in watch-only mode. An empty map counts as all done.
        /// </summary>
        private void UpdateUI()
        {
            bool allDone = true;
            // Stops at the first incomplete task; for example, codes 1 and 2 with only code 1
            // finished give false.
            foreach (taskItemInfo ti in m_Dict.Values)  {
                if (!ti.Completed)  {
                    allDone = false;
                    break;
                }
            }
            if (!m_WatchOnly) {
                if (!allDone) {
                    btnClose.Text = "Cancelar";
                } else {
                    btnClose.Text = "Fechar";
                }
            }
            m_AllDone = allDone;
        }

        protected override void OnLoad(EventArgs e)
        {
            // Re-enables updates when the form is loaded again after a close.
            m_Valid = true;
            base.OnLoad(e);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The base call runs first, so the Cancel value set below replaces whatever the
            // FormClosing handlers chose.
            base.OnFormClosing(e);
            if (!m_WatchOnly) {
                // While tasks are unfinished, the close is refused whatever the close reason.
                e.Cancel = (!m_AllDone);
                // The warning appears only after an earlier button click has asked to cancel.
                // Answering Yes raises AbortRequested, but this close stays cancelled.
                if (e.Cancel && m_TriedCancel) {
                    DialogResult res = MessageBox.Show("Se a operação for interrompida nesse instante, pode ser preciso fazer a transferência novamente para evitar perda de dados. Você tem certeza de que deseja continuar e cancelar a operação atual?", "Aviso", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                    if (res == DialogResult.Yes) {
                        OnAbortRequested();
                    }
                }
            } else {
                // A user close only hides the form so it can be shown again; a close for any other
                // reason goes ahead.
                if (e.CloseReason == CloseReason.UserClosing) {
                    e.Cancel = true;
                    this.Hide();
                }
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // From here on every update is dropped, so calls that arrive from running tasks after
            // the close do nothing.
            m_Valid = false;
            base.OnFormClosed(e);
        }

        private void btnClose_Click(object sender, System.EventArgs e)
        {
            if (!m_WatchOnly) {
                // When everything is done the button closes the form. Otherwise every click raises
                // CancelRequested and arms the abort warning.
                if (m_AllDone) {
                    this.Close();
                } else {
                    m_TriedCancel = true;
                    this.OnCancelRequested();
                }
            } else {
                this.Hide();
            }
        }

        protected virtual void OnCancelRequested()
        {
            if (CancelRequested != null) {
                CancelRequested(this, EventArgs.Empty);
            }
        }

        protected virtual void OnAbortRequested()
        {
            if (AbortRequested != null) {
                AbortRequested(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Makes the protected CenterToScreen callable from outside the form.
        /// </summary>
        public void MyCenterToScreen()
        {
            this.CenterToScreen();
        }
    }
}
