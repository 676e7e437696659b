using System.Windows.Forms;
using MelteTec.Properties;

namespace MelteTec
{
    /// <summary>
    /// Atalhos para o FrmMessageBox (visual do app no lugar do MessageBox do Windows)
    /// </summary>
    public static class MsgBox
    {
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            using (var frm = new FrmMessageBox(text, caption, buttons, icon))
            {
                if (owner == null) frm.StartPosition = FormStartPosition.CenterScreen;
                return frm.ShowDialog(owner);
            }
        }

        public static DialogResult Show(IWin32Window owner, string text) => Show(owner, text, Config.SoftwareName, MessageBoxButtons.OK, MessageBoxIcon.Information);

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => Show(null, text, caption, buttons, icon);

        public static bool Ask(IWin32Window owner, string question) => Show(owner, question, Resources.Confirmation, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;

        public static bool Ask(string question) => Ask(null, question);
    }
}
