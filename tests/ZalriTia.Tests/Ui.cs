using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace ZalriTia.Tests
{
    /// <summary>
    /// Uma thread STA com o loop de mensagens do WinForms (como o programa), para criar e dirigir as janelas.
    /// </summary>
    public static class Ui
    {
        private static readonly Control _marshal;

        static Ui()
        {
            var pronto = new ManualResetEventSlim();
            Control marshal = null;
            var t = new Thread(() =>
            {
                marshal = new Control();
                marshal.CreateControl();
                var h = marshal.Handle;
                pronto.Set();
                Application.Run();
            }) { IsBackground = true, Name = "UI" };
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
            pronto.Wait();
            _marshal = marshal;
        }

        public static T Run<T>(Func<T> f) => (T)_marshal.Invoke(f);

        public static void Run(Action a) => _marshal.Invoke(a);

        /// <summary>Sem esperar: o que abre uma caixa modal não pode prender a thread do teste.</summary>
        public static void Post(Action a) => _marshal.BeginInvoke(a);

        /// <summary>Espera a condição (avaliada na thread da UI) ficar verdadeira.</summary>
        public static void WaitUntil(Func<bool> cond, int timeoutMs = 20000, string what = "condition")
        {
            var sw = Stopwatch.StartNew();
            while (!Run(cond))
            {
                if (sw.ElapsedMilliseconds > timeoutMs) throw new TimeoutException("Timed out waiting for " + what);
                Thread.Sleep(50);
            }
        }
    }
}
