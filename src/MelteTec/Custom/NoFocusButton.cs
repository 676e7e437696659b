using System.Windows.Forms;

namespace MelteTec
{
    public class NoFocusButton : Button
    {
        public NoFocusButton()
        {
            // Impede o botão de receber o foco
            this.SetStyle(ControlStyles.Selectable, false);
            // Also keeps it out of the Tab key order.
            this.TabStop = false;
        }

        // Desativa o desenho da borda de foco
        protected override bool ShowFocusCues => false;
    }
}
