using System;
using System.IO;
using MelteTec.Properties;
using StandIn;

namespace ZalriTia.Tests
{
    /// <summary>
    /// O servidor stand-in (stubs/Server) num porto livre, e as Settings do programa apontadas para ele,
    /// antes que qualquer serviço leia os endereços.
    /// </summary>
    public static class DriveServer
    {
        public static readonly StandInServer Server;
        public const string Email = "demo@zalritia.test";
        public const string Password = "demo-pass-123";

        static DriveServer()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Fora do contexto de sincronização do xunit: o laço do servidor não pode depender da thread do teste
            Server = System.Threading.Tasks.Task.Run(() => StandInServer.Start(0, Path.Combine(dir, "data.json"), Path.Combine(dir, "cdn"))).Result;
            Settings.Default.ServerUrl = Server.BaseUrl;
            Settings.Default.CdnUrl = Server.BaseUrl + "/cdn";
            Settings.Default.TelegramApiUrl = Server.BaseUrl + "/telegram";
            Settings.Default.InternetCheckUrl = Server.BaseUrl + "/";
            // Sem internet: a lista do AdBlocker já no lugar (senão ele tentaria baixá-la de easylist.to)
            Directory.CreateDirectory(MelteTec.Config.extraPathEnd);
            if (!File.Exists(MelteTec.Config.extraPathEnd + "easylist.txt"))
                File.Copy(Path.Combine(dir, "easylist.txt"), MelteTec.Config.extraPathEnd + "easylist.txt");
        }

        /// <summary>Entra com a conta do stand-in pela API (login, código do "e-mail", 2FA).</summary>
        public static async System.Threading.Tasks.Task SignIn()
        {
            if (!string.IsNullOrEmpty(MelteTec.Services.DriveApiService.CurrentToken)) return;
            var login = await MelteTec.Services.DriveApiService.LoginAsync(Email, Password);
            var auth = await MelteTec.Services.DriveApiService.Verify2FAAsync(login.TempToken, Server.LastCode(Email));
            MelteTec.Services.DriveApiService.SetAuthToken(auth.AccessToken);
            MelteTec.Services.DriveApiService.CurrentUser = auth.User;
        }
    }
}
