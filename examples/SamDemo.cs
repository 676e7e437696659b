// Exemplo do README: baixa um firmware do CDN do stand-in com HttpMultiThreadDownloader e abre o
// DownloadCompletedFormSam (o diálogo do gerenciador de downloads) para ele, que o descriptografa.
using System;
using System.Configuration;
using System.Windows.Forms;
using ZalritiaMultiThreadDownload;

static class SamDemo
{
    [STAThread]
    static void Main(string[] a) // a: URL do stand-in, pasta de destino
    {
        // Settings é internal: ServerUrl (a API de chaves de firmware) pela ApplicationSettingsBase
        var settings = (ApplicationSettingsBase)Type.GetType("MelteTec.Properties.Settings, ZalriTia").GetProperty("Default").GetValue(null);
        settings["ServerUrl"] = a[0];
        var d = new HttpMultiThreadDownloader(a[0] + "/cdn/SM-A515F_1_20240115093000_st4nd1n0ab_fac.zip.enc4", a[1], 4);
        d.StartAsync().Wait();
        var f = new MelteTec.DownloadCompletedFormSam(d);
        _ = f.Handle; // a janela antes do Load: sob o Mono o Invoke do worker do Load rodaria no próprio worker
        Application.Run(f);
    }
}
