using System.Windows.Forms;

namespace MelteTec
{
    public class DownloadSettingsForm : Form
    {
    }
}
