using System.Windows.Forms;

namespace SeldaDor
{
    /// <summary>
    /// ListView com buffer duplo, para os ícones dos equipamentos desenhados pelo programa
    /// (OwnerDraw) não piscarem ao serem redesenhados.
    /// </summary>
    public class FlickerFreeListView : ListView
    {
        public FlickerFreeListView()
        {
            this.DoubleBuffered = true;
        }
    }
}
