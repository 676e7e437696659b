// Stand-in for the product's drive API (/api/v1/drive/...): sign-in with 2FA by "e-mail" (printed), Bearer tokens,
// groups, files and their parts, folders, contents, quota and trash, all computed from the in-memory state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public partial class StandInServer
    {
        private class Pending2FA { public Account Account; public int Code; public DateTime SentAt, Expires; }

        private readonly Dictionary<string, Pending2FA> _pending = new Dictionary<string, Pending2FA>();
        private readonly Dictionary<string, int> _tokens = new Dictionary<string, int>(); // access_token -> conta
        private int _fileSeq, _folderSeq;

        private static (int, object) Err(int status, string message) => (status, new { message });

        private void Drive(HttpListenerContext c, string rest)
        {
            var req = c.Request;
            string[] seg = rest.Trim('/').Split('/');
            int id = 0;
            foreach (var s in seg) if (s.Length > 0 && s.All(char.IsDigit)) { id = int.Parse(s); break; }
            string key = req.HttpMethod + " " + string.Join("/", seg.Select(s => s.Length > 0 && s.All(char.IsDigit) ? "{id}" : s));
            byte[] body = ReadBody(req);
            (int status, object res) r;
            lock (Sync) r = DriveCall(key, id, req, body);
            Json(c, r.status, r.res);
        }

        private (int, object) DriveCall(string key, int id, HttpListenerRequest req, byte[] body)
        {
            var j = req.ContentType != null && req.ContentType.StartsWith("multipart/") ? new JObject() : ParseJson(body);
            switch (key)
            {
                case "GET health-check": return (200, new { status = "OK" });
                case "POST login": return Login(j);
                case "POST login/2fa": return Verify2FA(j);
                case "POST login/verify-two-factor/resend": return Resend2FA(j);
            }

            string auth = req.Headers["Authorization"] ?? "";
            string token = auth.StartsWith("Bearer ") ? auth.Substring(7).Trim() : null;
            Account acc = token != null && _tokens.TryGetValue(token, out int accId) ? Accounts.FirstOrDefault(a => a.id == accId) : null;
            if (acc == null) return Err(401, "Unauthenticated.");

            switch (key)
            {
                case "POST logout": _tokens.Remove(token); return (200, new { message = "Sessão encerrada." });
                case "GET user": return (200, UserJson(acc));
                case "GET groups": return (200, new { data = Groups.Where(g => g.account_id == acc.id).Select(g => new { g.id, g.name, g.bot_token, g.telegram_chat_id }) });
                case "GET quota": return (200, Quota(acc));
                case "POST files": return CreateFile(acc, j);
                case "POST files/check-status": return CheckStatus(acc, j);
                case "GET files/{id}": { var f = OwnFile(acc, id, false); return f == null ? Err(404, "Arquivo não encontrado.") : (200, f); }
                case "PUT files/{id}": return UpdateFile(acc, id, j);
                case "DELETE files/{id}":
                    {
                        var f = OwnFile(acc, id, false);
                        if (f == null) return Err(404, "Arquivo não encontrado.");
                        f.deleted_at = DateTime.UtcNow;
                        return (200, new { message = "Arquivo movido para a lixeira." });
                    }
                case "POST files/{id}/icon": return SaveIcon(acc, id, req.ContentType, body);
                case "POST file-parts": return SavePart(acc, j);
                case "GET trash/{id}": { var f = OwnFile(acc, id, true); return f == null ? Err(404, "Arquivo não encontrado na lixeira.") : (200, f); }
                case "POST folders": return CreateFolder(acc, j);
                case "PUT folders/{id}": return RenameFolder(acc, id, j);
                case "PUT folders/{id}/move": return MoveFolder(acc, id, j);
                case "DELETE folders/{id}": return DeleteFolder(acc, id, false);
                case "DELETE folders/{id}/force-delete": return DeleteFolder(acc, id, true);
                case "GET folders/is-empty/{id}":
                    {
                        var fo = OwnFolder(acc, id);
                        return fo == null ? Err(404, "Pasta não encontrada.") : (200, new { is_empty = IsEmpty(fo), folder_details = fo });
                    }
                case "GET folders/{id}/recursive-content": return RecursiveContent(acc, id);
                case "GET contents": return Contents(acc, req.QueryString["parent_folder_id"]);
            }
            return Err(404, "Rota não encontrada: " + key);
        }

        // ---------------------------------------------------------------- autenticação

        private static object UserJson(Account a) => new { a.id, a.name, a.email, plan = a.plan.name };

        private (int, object) Login(JObject j)
        {
            string email = ((string)j["email"])?.Trim(), password = (string)j["password"];
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password)) return Err(422, "Informe o e-mail e a senha.");
            var acc = Accounts.FirstOrDefault(a => string.Equals(a.email, email, StringComparison.OrdinalIgnoreCase));
            if (acc == null || acc.password != password) return Err(401, "E-mail ou senha incorretos.");
            string temp = RandomToken(32);
            var p = new Pending2FA { Account = acc };
            _pending[temp] = p;
            MailCode(p);
            return (200, new { two_factor_required = true, temp_token = temp, message = "Enviamos um código de verificação para " + acc.email + "." });
        }

        private void MailCode(Pending2FA p)
        {
            p.Code = RandomCode();
            p.SentAt = DateTime.UtcNow;
            p.Expires = p.SentAt.AddMinutes(10);
            _mailbox[p.Account.email] = p.Code.ToString();
            Console.WriteLine($"[mail] to {p.Account.email}: code {p.Code}");
        }

        private Pending2FA PendingOf(JObject j)
        {
            string t = (string)j["two_factor_token"];
            return t != null && _pending.TryGetValue(t, out var p) && p.Expires > DateTime.UtcNow ? p : null;
        }

        private (int, object) Verify2FA(JObject j)
        {
            var p = PendingOf(j);
            if (p == null) return Err(422, "Sessão de verificação expirada. Faça login novamente.");
            if (!int.TryParse(j["code"]?.ToString().Trim(), out int code) || code != p.Code) return Err(422, "Código inválido.");
            _pending.Remove((string)j["two_factor_token"]);
            string token = RandomToken(40);
            _tokens[token] = p.Account.id;
            return (200, new { two_factor_required = false, access_token = token, token_type = "Bearer", message = "Login realizado.", user = UserJson(p.Account) });
        }

        private (int, object) Resend2FA(JObject j)
        {
            var p = PendingOf(j);
            if (p == null) return Err(422, "Sessão de verificação expirada. Faça login novamente.");
            double wait = 60 - (DateTime.UtcNow - p.SentAt).TotalSeconds;
            if (wait > 0) return (429, new { message = "Aguarde para pedir um novo código.", wait_seconds = (int)Math.Ceiling(wait) });
            MailCode(p);
            return (200, new { message = "Novo código enviado para " + p.Account.email + "." });
        }

        // ---------------------------------------------------------------- arquivos

        private object Quota(Account a)
        {
            var files = Files.Where(f => f.account_id == a.id && f.deleted_at == null).ToList();
            long used = files.Sum(f => f.file_size);
            var p = a.plan;
            return new
            {
                plan = new { p.name, p.is_unlimited },
                storage = new { used_bytes = used, limit_bytes = p.storage_limit_bytes, remaining_bytes = Math.Max(0, p.storage_limit_bytes - used) },
                files = new { used_count = files.Count, limit_count = p.file_limit_count, max_single_size_bytes = p.max_single_size_bytes, human_max_single_size = Human(p.max_single_size_bytes) }
            };
        }

        // "group_<id>" = raiz do grupo; "<id>" = pasta. Devolve a mensagem de erro ou null
        private string ResolveParent(Account a, string parentId, out Group g, out Folder f)
        {
            g = null; f = null;
            if (string.IsNullOrEmpty(parentId)) return "A pasta de destino é obrigatória.";
            if (parentId.StartsWith("group_") && int.TryParse(parentId.Substring(6), out int gid))
            {
                g = Groups.FirstOrDefault(x => x.id == gid && x.account_id == a.id);
                return g == null ? "Grupo não encontrado." : null;
            }
            if (int.TryParse(parentId, out int fid) && (f = OwnFolder(a, fid)) != null)
            {
                int groupId = f.group_id;
                g = Groups.First(x => x.id == groupId);
                return null;
            }
            return "Pasta não encontrada.";
        }

        private static string CheckName(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return "O nome é obrigatório.";
            if (name.Length > 255) return "O nome excede o limite de 255 caracteres.";
            if (name.IndexOfAny(new[] { '/', '\\' }) >= 0 || name == "." || name == "..") return "Nome inválido.";
            return null;
        }

        private DriveFile OwnFile(Account a, int id, bool inTrash) =>
            Files.FirstOrDefault(f => f.id == id && f.account_id == a.id && (f.deleted_at != null) == inTrash);

        private (int, object) CreateFile(Account acc, JObject j)
        {
            string name = (string)j["name"], err = CheckName(name);
            if (err != null) return Err(422, err);
            long size = (long?)j["file_size"] ?? -1;
            int parts = (int?)j["q_parts"] ?? 0;
            if (size < 0) return Err(422, "file_size inválido.");
            if (parts < 0 || (size > 0 && parts < 1)) return Err(422, "q_parts inválido.");
            if ((err = ResolveParent(acc, (string)j["parent_id"], out var g, out var folder)) != null) return Err(422, err);
            int gid = (int?)j["group_id"] ?? g.id;
            if (gid != g.id) return Err(422, "A pasta de destino não pertence ao grupo.");
            string bot = (string)j["bot_id"] ?? g.bot_token;
            if (bot != g.bot_token) return Err(422, "O bot informado não pertence ao grupo.");

            var plan = acc.plan;
            if (!plan.is_unlimited)
            {
                var mine = Files.Where(f => f.account_id == acc.id && f.deleted_at == null).ToList();
                if (size > plan.max_single_size_bytes) return Err(422, "O tamanho máximo permitido por arquivo é " + Human(plan.max_single_size_bytes) + ".");
                if (mine.Count >= plan.file_limit_count) return Err(422, "Sua conta atingiu o limite de arquivos do plano.");
                if (mine.Sum(f => f.file_size) + size > plan.storage_limit_bytes) return Err(422, "Sua conta está sem espaço de armazenamento.");
            }

            var now = DateTime.UtcNow;
            var file = new DriveFile
            {
                id = ++_fileSeq, account_id = acc.id, group_id = g.id, folder_id = folder?.id, name = name, file_size = size,
                mime_type = (string)j["mime_type"] ?? "application/octet-stream", q_parts = parts, bot_id = bot,
                hash = ((string)j["hash"])?.ToLowerInvariant(), hash_md5 = ((string)j["hash_md5"])?.ToLowerInvariant(),
                status = "pending", created_at = now, updated_at = now
            };
            Files.Add(file);
            return (201, file);
        }

        // Mesmo SHA-256 no mesmo grupo e pasta: "resumable" (upload incompleto, com as partes que já tem), "completed" ou "new"
        private (int, object) CheckStatus(Account acc, JObject j)
        {
            string hash = ((string)j["hash"])?.ToLowerInvariant(), err = ResolveParent(acc, (string)j["parent_id"], out var g, out var folder);
            if (err != null) return Err(422, err);
            if ((int?)j["group_id"] is int gid && gid != g.id) return Err(422, "A pasta de destino não pertence ao grupo.");
            var same = Files.Where(f => f.account_id == acc.id && f.deleted_at == null && f.group_id == g.id && f.folder_id == folder?.id && f.hash == hash).ToList();
            var pending = same.FirstOrDefault(f => f.status != "success");
            if (pending != null) return (200, new { status = "resumable", file_data = pending });
            if (same.Count > 0) return (200, new { status = "completed", file_data = same[0] });
            return (200, new { status = "new" });
        }

        private (int, object) UpdateFile(Account acc, int id, JObject j)
        {
            var f = OwnFile(acc, id, false);
            if (f == null) return Err(404, "Arquivo não encontrado.");
            string name = (string)j["name"], status = (string)j["status"], target = j["folder_id"]?.Type == JTokenType.Null ? null : (string)j["folder_id"], err;
            if (name != null && (err = CheckName(name)) != null) return Err(422, err);
            Folder folder = null;
            if (target != null)
            {
                if ((err = ResolveParent(acc, target, out var g, out folder)) != null) return Err(422, err);
                if (g.id != f.group_id) return Err(422, "Não é possível mover um arquivo para outro grupo.");
            }
            if (status == "success" && f.file_parts.Count < f.q_parts)
                return Err(422, $"Upload incompleto: {f.file_parts.Count}/{f.q_parts} partes.");

            if (name != null) f.name = name;
            if (target != null) f.folder_id = folder?.id;
            if (status != null) f.status = status;
            f.updated_at = DateTime.UtcNow;
            return (200, f);
        }

        private (int, object) SavePart(Account acc, JObject j)
        {
            var f = OwnFile(acc, (int?)j["file_id"] ?? 0, false);
            if (f == null) return Err(404, "Arquivo não encontrado.");
            int pos = (int?)j["position"] ?? 0;
            if (pos < 1 || pos > f.q_parts) return Err(422, $"Posição inválida: {pos} (partes: {f.q_parts}).");
            string tg = (string)j["file_id_telegram"], md5 = ((string)j["hash_md5"])?.ToLowerInvariant();
            if (tg == null || !Documents.TryGetValue(tg, out var doc) || doc.bot_token != f.bot_id)
                return Err(422, "file_id_telegram desconhecido para o bot do arquivo.");
            if (((long?)j["part_size"] ?? -1) != doc.data.Length) return Err(422, "part_size não confere com o documento.");
            using (var m = MD5.Create())
                if (md5 != BitConverter.ToString(m.ComputeHash(doc.data)).Replace("-", "").ToLowerInvariant())
                    return Err(422, "hash_md5 não confere com o documento.");

            var existing = f.file_parts.FirstOrDefault(p => p.position == pos);
            if (existing != null)
                return existing.file_id_telegram == tg ? (200, existing) : Err(409, $"A parte {pos} já foi registrada.");
            var part = new FilePart { position = pos, part_size = doc.data.Length, file_id_telegram = tg, hash_md5 = md5, created_at = DateTime.UtcNow };
            f.file_parts.Add(part);
            f.file_parts.Sort((a, b) => a.position.CompareTo(b.position));
            f.updated_at = DateTime.UtcNow;
            return (201, part);
        }

        // O ícone fica como documento do bot do arquivo no chat do grupo: thumbnail_id é o seu file_id (ThumbnailService)
        private (int, object) SaveIcon(Account acc, int id, string contentType, byte[] body)
        {
            var f = OwnFile(acc, id, false);
            if (f == null) return Err(404, "Arquivo não encontrado.");
            var icon = ParseMultipart(contentType, body).FirstOrDefault(p => p.Name == "icon");
            if (icon == null || icon.Data.Length == 0) return Err(422, "Envie o ícone no campo 'icon'.");
            var g = Groups.First(x => x.id == f.group_id);
            var doc = StoreDocument(f.bot_id, g.telegram_chat_id, string.IsNullOrEmpty(icon.FileName) ? "icon.png" : icon.FileName,
                string.IsNullOrEmpty(icon.ContentType) ? "image/png" : icon.ContentType, icon.Data);
            f.thumbnail_id = doc.file_id;
            return (200, new { f.id, f.thumbnail_id });
        }

        // ---------------------------------------------------------------- pastas e conteúdo

        private Folder OwnFolder(Account a, int id) => Folders.FirstOrDefault(f => f.id == id && f.account_id == a.id);

        private List<Folder> Subtree(Folder root)
        {
            var list = new List<Folder> { root };
            for (int i = 0; i < list.Count; i++) list.AddRange(Folders.Where(f => f.parent_id == list[i].id));
            return list;
        }

        // Conteúdo visível: subpastas e arquivos concluídos (uploads pendentes não aparecem)
        private bool IsEmpty(Folder fo) =>
            !Folders.Any(f => f.parent_id == fo.id) && !Files.Any(f => f.folder_id == fo.id && f.deleted_at == null && f.status == "success");

        private (int, object) CreateFolder(Account acc, JObject j)
        {
            string name = (string)j["name"], err = CheckName(name);
            if (err != null) return Err(422, err);
            if ((err = ResolveParent(acc, (string)j["parent_folder_id"], out var g, out var parent)) != null) return Err(422, err);
            int gid = (int?)j["register_group_id"] ?? g.id;
            if (gid != g.id) return Err(422, "A pasta de destino não pertence ao grupo.");
            var fo = new Folder { id = ++_folderSeq, account_id = acc.id, group_id = g.id, parent_id = parent?.id, name = name, bot_id = (string)j["bot_id"] ?? g.bot_token, created_at = DateTime.UtcNow };
            Folders.Add(fo);
            return (201, fo);
        }

        private (int, object) RenameFolder(Account acc, int id, JObject j)
        {
            var fo = OwnFolder(acc, id);
            if (fo == null) return Err(404, "Pasta não encontrada.");
            string name = (string)j["name"], err = CheckName(name);
            if (err != null) return Err(422, err);
            fo.name = name;
            return (200, fo);
        }

        private (int, object) MoveFolder(Account acc, int id, JObject j)
        {
            var fo = OwnFolder(acc, id);
            if (fo == null) return Err(404, "Pasta não encontrada.");
            string err = ResolveParent(acc, (string)j["parent_id"], out var g, out var target);
            if (err != null) return Err(422, err);
            if (g.id != fo.group_id) return Err(422, "Não é possível mover uma pasta para outro grupo.");
            if (target != null && Subtree(fo).Contains(target)) return Err(422, "Não é possível mover uma pasta para dentro dela mesma.");
            fo.parent_id = target?.id;
            return (200, fo);
        }

        // Sem force: só pasta vazia (409 se não). Com force: a árvore toda; os arquivos vão para a lixeira
        private (int, object) DeleteFolder(Account acc, int id, bool force)
        {
            var fo = OwnFolder(acc, id);
            if (fo == null) return Err(404, "Pasta não encontrada.");
            if (!force && !IsEmpty(fo)) return Err(409, "A pasta não está vazia.");
            var tree = Subtree(fo);
            var ids = new HashSet<int>(tree.Select(x => x.id));
            var files = Files.Where(f => f.folder_id.HasValue && ids.Contains(f.folder_id.Value) && f.deleted_at == null).ToList();
            foreach (var f in files) f.deleted_at = DateTime.UtcNow;
            Folders.RemoveAll(x => ids.Contains(x.id));
            return (200, new { message = "Pasta excluída.", deleted_folders = tree.Count, deleted_files = files.Count });
        }

        private (int, object) RecursiveContent(Account acc, int id)
        {
            var fo = OwnFolder(acc, id);
            if (fo == null) return Err(404, "Pasta não encontrada.");
            var ids = new HashSet<int>(Subtree(fo).Select(x => x.id));
            var files = Files.Where(f => f.folder_id.HasValue && ids.Contains(f.folder_id.Value) && f.deleted_at == null && f.status == "success").ToList();
            return (200, new
            {
                folder_details = fo,
                total_size_bytes = files.Sum(f => f.file_size),
                total_files = files.Count,
                total_folders = ids.Count - 1,
                is_empty = IsEmpty(fo)
            });
        }

        private (int, object) Contents(Account acc, string parentId)
        {
            string err = ResolveParent(acc, parentId, out var g, out var folder);
            if (err != null) return Err(404, err);
            int? fid = folder?.id;
            var files = Files.Where(f => f.account_id == acc.id && f.group_id == g.id && f.folder_id == fid && f.deleted_at == null && f.status == "success")
                .OrderBy(f => f.name, StringComparer.OrdinalIgnoreCase)
                .Select(f => new { f.id, f.name, f.file_size, f.mime_type, f.q_parts, f.bot_id, f.thumbnail_id, f.group_id, f.folder_id, f.created_at, f.updated_at });
            var folders = Folders.Where(f => f.account_id == acc.id && f.group_id == g.id && f.parent_id == fid)
                .OrderBy(f => f.name, StringComparer.OrdinalIgnoreCase);
            return (200, new { parent_folder_id = parentId, group_id = g.id, files = new { data = files }, folders = new { data = folders } });
        }
    }
}
