using System;
using System.Windows.Forms;

namespace SeldaDor
{
    /// <summary>
    /// Mostra o resumo de uma tarefa (por exemplo, os arquivos gerados por equipamento), na mesma
    /// janela que frmErrorLogReporter usa para os erros.
    /// </summary>
    public class frmSummaryReporter : frmErrorLogReporter
    {
        public frmSummaryReporter()
        {
            this.label1.Text = "Resumo da operação:";
            this.Name = "frmSummaryReporter";
            this.Text = "Resumo";
        }

        public string Log
        {
            get { return txtLog.Text; }
            set { Errors = value; }
        }
    }
}
