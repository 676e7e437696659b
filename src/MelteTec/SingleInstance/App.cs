using System.Windows.Forms;

namespace MelteTec.SingleInstance
{
    /// <summary>
    /// Contexto da aplicação: uma instância, com a janela principal (Home)
    /// </summary>
    public class App : ApplicationContext
    {
        public static App Instance { get; private set; }

        public App(Form mainForm) : base(mainForm)
        {
            Instance = this;
        }
    }
}
