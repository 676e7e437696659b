using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using MelteTec;
using Xunit;

namespace ZalriTia.Tests
{
    public class HashToolTests
    {
        static string Hex(HashAlgorithm h, byte[] data) => string.Concat(h.ComputeHash(data).Select(b => b.ToString("x2")));

        [Fact]
        public void HashesAFileAndMatchesAPastedHash()
        {
            var data = new byte[300_000];
            new Random(7).NextBytes(data);
            string path = Path.Combine(Path.GetTempPath(), "hash-" + Guid.NewGuid() + ".bin");
            File.WriteAllBytes(path, data);
            string md5 = Hex(MD5.Create(), data), sha1 = Hex(SHA1.Create(), data), sha256 = Hex(SHA256.Create(), data);

            var form = Ui.Run(() => { var f = new FrmHashTool(path); f.Show(); return f; });
            try
            {
                var wv = Views.Ready(form);
                Views.Deliver(wv, "READY");
                Assert.Equal($"finishCalculation('{md5}', '{sha1}', '{sha256}');", Views.WaitScript(wv, "finishCalculation("));

                Views.Deliver(wv, "COMPARE_TEXT|" + sha1.ToUpper());
                Assert.Equal("showManualCompareResult(true, 'SHA-1');", Views.WaitScript(wv, "showManualCompareResult("));

                Views.Deliver(wv, "COMPARE_TEXT|" + new string('0', 64));
                Assert.StartsWith("showManualCompareResult(false", Views.WaitScript(wv, "showManualCompareResult(", skip: 1));
            }
            finally { Ui.Run(() => form.Close()); File.Delete(path); }
        }

        [Fact]
        public void ClosingWhileHashingSendsNoErrorToTheClosedPage()
        {
            string path = Path.Combine(Path.GetTempPath(), "hash-" + Guid.NewGuid() + ".bin");
            using (var fs = File.Create(path)) fs.SetLength(40 << 20); // o 1º progresso vem aos 20 MB, segundos depois
            var calculating = typeof(FrmHashTool).GetField("_isCalculating", BindingFlags.Instance | BindingFlags.NonPublic);

            var form = Ui.Run(() => { var f = new FrmHashTool(path); f.Show(); return f; });
            try
            {
                var wv = Views.Ready(form);
                Views.Deliver(wv, "READY");
                Views.WaitScript(wv, "prepareUI(");
                Ui.Run(() => form.Close());
                Ui.WaitUntil(() => !(bool)calculating.GetValue(form), 60000, "hashing to stop");
                Assert.DoesNotContain(wv.CoreWebView2.ScriptsRun, s => s.StartsWith("alert("));
            }
            finally { File.Delete(path); }
        }
    }
}
