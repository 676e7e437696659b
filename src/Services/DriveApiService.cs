/*
 * Client for a JSON HTTP API that handles login (including a two-factor step), the user's groups,
 * file records and chunked part uploads, folder browsing, rename/move/delete, and the trash. All
 * calls share one static HttpClient. The bearer token lives in CurrentToken. Most calls build a
 * fresh HttpRequestMessage through CreateRequest, which copies the token onto that request. Others
 * (groups, listing, rename, move, delete, icon) rely on the client's default Authorization header,
 * which only SetAuthToken, RenameItem, DeleteItem and MoveItem set. LoginAsync and Verify2FAAsync
 * only return the parsed response; the token is stored by LoginAsync_A, CheckAuthAsync or a direct
 * SetAuthToken call.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using MelteTec.Models;
using Newtonsoft.Json;

namespace MelteTec.Services
{
    /// <summary>
    /// Stateless apart from three static members, so every caller in the process shares the same
    /// connection pool, base address, token and signed-in user.
    /// </summary>
    public static class DriveApiService
    {
        /// <summary>
        /// Created once in the static constructor and reused for every request; its default headers
        /// act as process-wide state that several methods overwrite.
        /// </summary>
        private static readonly HttpClient _client;
        /// <summary>
        /// Set only through SetAuthToken or cleared by LogoutAsync and the offline branch of
        /// CheckAuthAsync; CreateRequest reads it on every call, so a change affects requests built
        /// afterwards.
        /// </summary>
        public static string CurrentToken { get; private set; }

        /// <summary>
        /// Filled by LoginAsync_A and CheckAuthAsync and set to null by LogoutAsync; no method here
        /// reads it.
        /// </summary>
        public static UserData CurrentUser { get; set; }

        // ----------------------------------------------------------------
        // 1. CONSTRUTOR ESTÁTICO (Inicialização)
        // ----------------------------------------------------------------
        static DriveApiService()
        {
            // The trailing slash matters because relative paths such as "login" are resolved
            // against BaseAddress: a base ending in "/api" would resolve "login" to a sibling of
            // "api", while "/api/" resolves to "api/login".
            _client = new HttpClient();
            // Garante que a BaseAddress termine com barra para concatenação segura
            _client.BaseAddress = new Uri(Config.API_URL.EndsWith("/") ? Config.API_URL : Config.API_URL + "/");

            // The timeout applies to every call on this shared client, not just uploads, so a
            // stalled login or listing can also wait up to five minutes before failing.
            _client.Timeout = TimeSpan.FromMinutes(5); // Timeout maior para uploads grandes

            // Define cabeçalhos padrão
            _client.DefaultRequestHeaders.Accept.Clear();
            _client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // Default headers are sent with requests that do not go through CreateRequest, such as
            // PostAsync, GetAsync and PutAsync calls.
            _client.DefaultRequestHeaders.UserAgent.ParseAdd(Config.UserAgentZalriTia);
        }

        // ----------------------------------------------------------------
        // 2. AUTENTICAÇÃO (Login & Token)
        // ----------------------------------------------------------------
        public static async Task<LoginResponse> LoginAsync_A(string email, string password)
        {
            // Older login path that posts only email and password and, on success, persists the
            // token both in memory and in the application settings.
            var request = new LoginRequest { Email = email, Password = password };
            var jsonContent = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json");

            try
            {
                var response = await _client.PostAsync("login", jsonContent);
                var responseString = await response.Content.ReadAsStringAsync();

                // A success response is trusted to contain AccessToken and User; a null body would
                // make the next lines throw, and that is then wrapped by the catch below.
                if (response.IsSuccessStatusCode)
                {
                    var loginData = JsonConvert.DeserializeObject<LoginResponse>(responseString);

                    // Salva o token na memória e define no header
                    SetAuthToken(loginData.AccessToken);
                    CurrentUser = loginData.User;

                    // Saving the token lets CheckAuthAsync restore the session on the next start
                    // without asking for credentials again.
                    Properties.Settings.Default.AuthToken = loginData.AccessToken;
                    Properties.Settings.Default.Save();

                    return loginData;
                }
                else
                {
                    // When the error body lacks a message, or deserializes to null, the localized
                    // unknown-error text is used instead.
                    var error = JsonConvert.DeserializeObject<ErrorResponse>(responseString);
                    throw new Exception(error?.Message ?? Properties.Resources.Msg_Unknown_authentication_error);
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the API error thrown just above, is rewrapped here, so
                // callers always see the connection-failed prefix followed by the inner message.
                throw new Exception($"{Properties.Resources.Msg_Connection_failed}: {ex.Message}");
            }
        }

        /// <summary>
        /// Current login path. It reports device name, IANA timezone, software id and user agent,
        /// and returns the parsed body whatever the HTTP status. It neither stores the token nor
        /// checks for a two-factor requirement; that is left to the caller through the returned
        /// LoginResponse.
        /// </summary>
        public static async Task<LoginResponse> LoginAsync(string email, string password)
        {
            // Converte timezone windows para IANA
            string timezone = TimeZoneConverter.TZConvert.WindowsToIana(
                TimeZoneInfo.Local.Id,
                "001"
            );

            // Anonymous object whose snake_case property names become the JSON keys the API
            // expects, because Newtonsoft serializes property names as written.
            var requestData = new
            {
                email = email,
                password = password,
                device_name = Environment.MachineName,
                timezone = timezone,
                software_id = Config.SoftwareTitle,
                user_agent = Config.UserAgentZalriTia
            };

            // CreateRequest adds a Bearer header only if CurrentToken is already set, so a login
            // attempt after an earlier session carries the old token along.
            var request = CreateRequest(HttpMethod.Post, "login", requestData);

            using (var response = await _client.SendAsync(request))
            {
                var json = await response.Content.ReadAsStringAsync();

                // Converte resposta
                return JsonConvert.DeserializeObject<LoginResponse>(json);
            }
        }


        // Valida o código 2FA e devolve a resposta com o token definitivo
        public static async Task<LoginResponse> Verify2FAAsync(string tempToken, string code)
        {
            // int.Parse runs before any request is sent, so a code with non-digit characters or
            // one too large for int throws FormatException or OverflowException locally.
            var requestData = new
            {
                two_factor_token = tempToken,
                code = int.Parse(code)
            };

            var request = CreateRequest(HttpMethod.Post, "login/2fa", requestData);

            using (var response = await _client.SendAsync(request))
            {
                var json = await response.Content.ReadAsStringAsync();

                // The error message is read from a dynamic "message" field; if that field is
                // absent the localized invalid-code text is thrown, and an unparseable body makes
                // the deserializer throw instead.
                if (!response.IsSuccessStatusCode)
                {
                    var msg = JsonConvert.DeserializeObject<dynamic>(json)?.message;
                    throw new Exception(msg ?? Properties.Resources.Msg_Invalid_code);
                }

                return JsonConvert.DeserializeObject<LoginResponse>(json);
            }
        }

        /// <summary>
        /// Asks the API to send a new two-factor code for the temporary token, sending the same
        /// device details as LoginAsync so the server can identify the session.
        /// </summary>
        public static async Task Resend2FAAsync(string tempToken)
        {
            string timezone = TimeZoneConverter.TZConvert.WindowsToIana(
                TimeZoneInfo.Local.Id,
                "001"
            );

            var requestData = new
            {
                two_factor_token = tempToken,
                device_name = Environment.MachineName,
                timezone = timezone,
                software_id = Config.SoftwareTitle,
                user_agent = Config.UserAgentZalriTia
            };

            // Endpoint de reenvio na API
            var request = CreateRequest(HttpMethod.Post, "login/verify-two-factor/resend", requestData);

            using (var response = await _client.SendAsync(request))
            {
                var json = await response.Content.ReadAsStringAsync();
                // The body is parsed twice as dynamic, once for "message" and once for
                // "wait_seconds"; both are null when the fields are missing.
                if (!response.IsSuccessStatusCode)
                {
                    var msg = JsonConvert.DeserializeObject<dynamic>(json)?.message;

                    // === TRATAMENTO DE THROTTLING ===
                    // Extrai o número de segundos que a API mandou
                    var waitSeconds = JsonConvert.DeserializeObject<dynamic>(json)?.wait_seconds;
                    // Only a 429 carrying wait_seconds gets the wait message; for example, a 429
                    // with wait_seconds 30 throws "Aguarde 30 segundos.", while a 429 without it
                    // falls through to the generic message.
                    if (response.StatusCode == (System.Net.HttpStatusCode)429 && waitSeconds != null)
                    {
                        throw new Exception($"Aguarde {waitSeconds} segundos.");
                    }

                    throw new Exception(msg ?? "Erro ao reenviar o código.");
                }
            }
        }

        /// <summary>
        /// Central place to switch identity: it updates both the value CreateRequest copies per
        /// request and the default header used by the direct GetAsync/PutAsync/DeleteAsync calls.
        /// </summary>
        public static void SetAuthToken(string token)
        {
            CurrentToken = token;
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }

        /// <summary>
        /// Runs in three phases: a server notice, then clearing memory, then clearing disk. The
        /// local clearing happens even when the server call fails or CurrentToken is already empty,
        /// so calling it twice is harmless.
        /// </summary>
        public static async Task LogoutAsync()
        {
            // 1. Tenta avisar a API (Melhor esforço, não trava se falhar)
            if (!string.IsNullOrEmpty(CurrentToken))
            {
                try
                {
                    // Built by hand and given the token explicitly, so the notice is sent with the
                    // token captured at this point even if the default header has changed.
                    var request = new HttpRequestMessage(HttpMethod.Post, "logout");
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", CurrentToken);
                    request.Content = new StringContent("{}", Encoding.UTF8, "application/json");

                    using (var response = await _client.SendAsync(request))
                    {
                        var responseContent = await response.Content.ReadAsStringAsync();
                        Console.WriteLine("Servidor respondeu ao logout: " + responseContent);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Falha ao comunicar logout ao servidor: {ex.Message}");
                }
            }

            // 2. Limpa dados locais
            CurrentToken = null;
            CurrentUser = null;
            // Removing the default header stops the direct-call methods from sending the old
            // token; requests from CreateRequest stop carrying it because CurrentToken is now
            // null.
            _client.DefaultRequestHeaders.Authorization = null;

            // 3. Limpa disco
            Properties.Settings.Default.AuthToken = "";
            // Writing an empty string makes the next CheckAuthAsync return false straight away
            // without a network call.
            Properties.Settings.Default.Save();
        }

        // Criar uma cópia para que possa realizar download de partes paralelamente
        /// <summary>
        /// Cria uma nova instância de requisição para permitir paralelismo com segurança
        /// </summary>
        private static HttpRequestMessage CreateRequest(HttpMethod method, string url, object content = null)
        {
            // Each call returns a new message because an HttpRequestMessage can be sent only once;
            // retry loops such as SavePart depend on this to rebuild the request on each attempt.
            var request = new HttpRequestMessage(method, url);

            // Montando o token que foi atribuido no login
            if (!string.IsNullOrEmpty(CurrentToken))
            {
                // The token is read at build time, so a request built before a logout or login
                // still carries the token that was current then.
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", CurrentToken);
            }

            // Accept e User-Agent
            request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            request.Headers.UserAgent.ParseAdd(Config.UserAgentZalriTia);

            // Content
            if (content != null)
            {
                // A null content means no body at all, used for GET and for DELETE calls like
                // ForceDelete.
                var json = JsonConvert.SerializeObject(content);
                request.Content = new StringContent(json, Encoding.UTF8, "application/json");
            }

            return request;
        }
        // ----------------------------------------------------------------
        // 3. GERENCIAMENTO DE USUÁRIO/GRUPOS
        // ----------------------------------------------------------------
        public static async Task<List<GroupModel>> GetGroupsAsync()
        {
            // Fails fast without a network call when no token is set; the groups call relies on
            // the default Authorization header.
            if (string.IsNullOrEmpty(CurrentToken))
                throw new Exception(Properties.Resources.Msg_Unauthenticated_user);

            try
            {
                var response = await _client.GetAsync("groups");
                var responseString = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    var groupResponse = JsonConvert.DeserializeObject<GroupListResponse>(responseString);
                    // Returns only the Data list from the wrapper, which may be null if the API
                    // omits it.
                    return groupResponse.Data;
                }
                else
                {
                    throw new Exception($"{Properties.Resources.Msg_Failed_to_find_groups}: {response.ReasonPhrase}");
                }
            }
            catch (Exception ex)
            {
                // Like LoginAsync_A, this also rewraps the failed-to-find-groups exception above,
                // so the message carries both prefixes.
                throw new Exception($"{Properties.Resources.Msg_Connection_error}: {ex.Message}");
            }
        }

        /// <summary>
        /// Restores a saved session at startup. It returns true and fills CurrentUser when the
        /// "user" endpoint accepts the stored token. A network exception returns false but keeps
        /// the token on disk. A non-success response (for example 401) logs out and erases the
        /// saved token.
        /// </summary>
        public static async Task<bool> CheckAuthAsync()
        {
            // An empty or missing saved token means there is nothing to restore, so no request is
            // made.
            string token = Properties.Settings.Default.AuthToken;
            if (string.IsNullOrEmpty(token)) return false;

            try
            {
                // SetAuthToken must run before CreateRequest, because CreateRequest copies
                // CurrentToken into the request.
                SetAuthToken(token); // Configura o header

                var request = CreateRequest(HttpMethod.Get, "user");

                using (var response = await _client.SendAsync(request))
                {
                    if (response.IsSuccessStatusCode)
                    {
                        var json = await response.Content.ReadAsStringAsync();
                        // The "user" endpoint is parsed directly as UserData, unlike login
                        // responses, which wrap the user inside LoginResponse.
                        CurrentUser = JsonConvert.DeserializeObject<UserData>(json);
                        return true;
                    }
                }
            }
            catch { CurrentToken = null; return false; } // sem rede/servidor: o token salvo fica para a próxima vez

            // Reached only after a response that is not a success. LogoutAsync still sees the
            // rejected token in CurrentToken, so it tries the server logout before clearing
            // everything locally.
            await LogoutAsync(); // esperado: o Save de LogoutAsync e o daqui não podem correr juntos
            Properties.Settings.Default.AuthToken = "";
            Properties.Settings.Default.Save();

            return false;
        }

        // ----------------------------------------------------------------
        // 4. GERENCIAMENTO DE ARQUIVOS (Upload/Download)
        // ----------------------------------------------------------------
        public static async Task<FileRecord> CreateFileRecord(object payload)
        {
            // Certifique-se de que o CreateRequest gera um novo objeto HttpRequestMessage a cada chamada
            var request = CreateRequest(HttpMethod.Post, "files", payload);

            // Creates the server-side record for a file before its parts are sent; a non-success
            // status throws with the status code and raw body so the API's validation details
            // reach the caller.
            using (var response = await _client.SendAsync(request))
            {
                var content = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                    throw new Exception($"Error API ({response.StatusCode}): {content}");

                return JsonConvert.DeserializeObject<FileRecord>(content);
            }
        }

        /// <summary>
        /// Reads the account's storage quota; errors carry the status code and raw body, like
        /// CreateFileRecord.
        /// </summary>
        public static async Task<QuotaResponse> QuotaLimits()
        {
            var request = CreateRequest(HttpMethod.Get, "quota");

            using (var response = await _client.SendAsync(request))
            {
                var content = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                    throw new Exception($"Error API ({response.StatusCode}): {content}");

                return JsonConvert.DeserializeObject<QuotaResponse>(content);
            }
        }

        /// <summary>
        /// Uploads one file part with up to three attempts. Server errors (5xx) and 409 Conflict
        /// are retried after 2 s and then 4 s, and the last failure is rethrown. Any other
        /// non-success status is treated as fatal and rethrown on the first attempt.
        /// </summary>
        public static async Task SavePart(FilePartPayload payload)
        {
            // Counts total attempts, not extra retries: three means one first try plus two
            // retries.
            int maxRetries = 3;
            int currentRetry = 0;

            while (currentRetry < maxRetries)
            {
                try
                {
                    // Cria uma NOVA requisição a cada tentativa (Thread Safe)
                    var request = CreateRequest(HttpMethod.Post, "file-parts", payload);

                    // Envia usando o cliente estático
                    using (var response = await _client.SendAsync(request))
                    {
                        // Any 2xx ends the method without reading the body.
                        if (response.IsSuccessStatusCode) return; // Sucesso, sai do método

                        // Se não foi sucesso, lê o erro
                        var errorContent = await response.Content.ReadAsStringAsync();

                        // Lança exceção para cair no catch e tentar novamente
                        if ((int)response.StatusCode >= 500 || response.StatusCode == System.Net.HttpStatusCode.Conflict)
                            throw new Exception($"{Properties.Resources.Msg_Temporary_error}: {errorContent}");
                        else
                        {
                            // Setting the counter to the limit makes the catch below increment it
                            // past maxRetries and rethrow at once, skipping the delay; for
                            // example, a 400 fails after one attempt.
                            currentRetry = maxRetries; // fatal: não adianta retentar
                            throw new Exception($"Fatal error: {errorContent}");
                        }
                    }
                }
                catch
                {
                    // Network exceptions and timeouts land here too, so they are retried the same
                    // way as 5xx and 409 responses.
                    currentRetry++;
                    if (currentRetry >= maxRetries)
                    {
                        // Se esgotou as tentativas, deixa o erro subir para abortar upload
                        throw;
                    }
                    // Espera 2s, 4s antes de retentar
                    await Task.Delay(1000 * (int)Math.Pow(2, currentRetry));
                }
            }
        }

        /// <summary>
        /// Sends only the status field in a PUT to the file record; the server decides which status
        /// strings it accepts.
        /// </summary>
        public static async Task UpdateFileStatus(int fileId, string newStatus)
        {
            var payload = new { status = newStatus };

            var request = CreateRequest(HttpMethod.Put, $"files/{fileId}", payload);

            using (var response = await _client.SendAsync(request))
            {
                if (!response.IsSuccessStatusCode)
                {
                    var err = await response.Content.ReadAsStringAsync();
                    throw new Exception("Error UpdateStatus: " + err);
                }
            }
            
        }

        // ----------------------------------------------------------------
        // MODELO DE RESPOSTA (CheckStatusResponse)
        // ----------------------------------------------------------------
        public class CheckStatusResponse
        {
            /// <summary>
            /// JsonProperty maps the API's lowercase keys onto these properties regardless of the
            /// C# names.
            /// </summary>
            [JsonProperty("status")]
            public string Status { get; set; } // "new", "completed", "resumed"

            [JsonProperty("file_data")]
            public FileRecord FileData { get; set; }
        }

        // ----------------------------------------------------------------
        // VERIFICAÇÃO DE ESTADO DO ARQUIVO (CheckFileStatus)
        // ----------------------------------------------------------------
        public static async Task<CheckStatusResponse> CheckFileStatus(string sha256, int groupId, string parentId)
        {
            // Asks whether content with this SHA-256 hash already exists in the given group and
            // parent folder, so the caller can skip, resume or start an upload.
            var payload = new
            {
                hash = sha256,
                group_id = groupId,
                parent_id = parentId
            };

            var request = CreateRequest(HttpMethod.Post, "files/check-status", payload);

            using (var response = await _client.SendAsync(request))
            {
                var json = await response.Content.ReadAsStringAsync();

                // Any non-success status is reported as "new" rather than thrown, so an API
                // failure here leads the caller to a fresh upload instead of an error.
                if (response.IsSuccessStatusCode)
                    return JsonConvert.DeserializeObject<CheckStatusResponse>(json);
                else
                    return new CheckStatusResponse { Status = "new" };
            }
        }
        /// <summary>
        /// Fetches a single file record; the exception carries only the HTTP reason phrase, not the
        /// body.
        /// </summary>
        public static async Task<FileRecord> GetFileDetails(int fileId)
        {
            using (var response = await _client.SendAsync(CreateRequest(HttpMethod.Get, $"files/{fileId}")))
            {
                var json = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                    return JsonConvert.DeserializeObject<FileRecord>(json);

                throw new Exception($"{Properties.Resources.Msg_Error_retrieving_file_details}: {response.ReasonPhrase}");
            }
        }

        // ----------------------------------------------------------------
        // 5. GERENCIAMENTO DE PASTAS E NAVEGAÇÃO
        // ----------------------------------------------------------------
        public static async Task<FolderResponse> CreateFolder(CreateFolderRequest payload)
        {
            // Three attempts in total with a fixed 3-second pause between them; every non-success
            // status and every exception is retried alike, including ones that would fail again.
            int maxRetries = 3;
            int currentRetry = 0;

            while (currentRetry < maxRetries)
            {
                try
                {
                    using (var response = await _client.SendAsync(CreateRequest(HttpMethod.Post, "folders", payload)))
                    {
                        if (response.IsSuccessStatusCode)
                            return JsonConvert.DeserializeObject<FolderResponse>(await response.Content.ReadAsStringAsync());

                        // Throwing turns a non-success status into the same path as a network
                        // error, so the catch handles both.
                        throw new Exception($"Status {response.StatusCode}");
                    }
                }
                catch
                {
                    currentRetry++;
                    if (currentRetry >= maxRetries) throw;
                    await Task.Delay(3000); // Espera 3 segundos
                }
            }
            // The loop either returns or rethrows on the last attempt, so this line cannot run; it
            // only satisfies the compiler's requirement for a return on every path.
            return null; // Não chega aqui
        }

        public static async Task<DriveContentResponse> GetFolderContents(string parentId)
        {
            // Uses the client's default headers, so the listing carries whatever token
            // SetAuthToken or the action methods last placed there; parentId is inserted into the
            // query string as given.
            var response = await _client.GetAsync($"contents?parent_folder_id={parentId}");
            var json = await response.Content.ReadAsStringAsync();
            if (response.IsSuccessStatusCode)
                return JsonConvert.DeserializeObject<DriveContentResponse>(json);
            throw new Exception($"Error listing: {response.StatusCode}");
        }

        // ----------------------------------------------------------------
        // 6. AÇÕES (Rename, Move, Delete)
        // ----------------------------------------------------------------

        public static async Task RenameItem(int id, string newName, bool isFolder)
        {
            // Rename sends only the name; the same body shape is used for folders and files, and
            // only the route differs.
            var payload = new { name = newName };
            var content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");

            // Overwrites the shared default header with CurrentToken before the direct PutAsync;
            // this affects every later request made without CreateRequest.
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", CurrentToken);

            // For example, id 7 with isFolder false targets "files/7", and with isFolder true
            // targets "folders/7".
            string endpoint = isFolder ? $"folders/{id}" : $"files/{id}";

            var response = await _client.PutAsync(endpoint, content);

            if (!response.IsSuccessStatusCode)
            {
                throw new Exception(Properties.Resources.Msg_Failed_to_rename);
            }
        }

        public static async Task DeleteItem(int id, bool isFolder)
        {
            // Same default-header update as RenameItem, because DeleteAsync sends no per-request
            // headers.
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", CurrentToken);

            string endpoint = isFolder ? $"folders/{id}" : $"files/{id}";

            var response = await _client.DeleteAsync(endpoint);
            if (!response.IsSuccessStatusCode)
            {
                throw new Exception(Properties.Resources.Msg_Failed_to_delete);
            }
        }

        /// <summary>
        /// Moves an item to another parent. Folders and files use different routes and different
        /// body keys, parent_id and folder_id, so two bodies are built.
        /// </summary>
        public static async Task MoveItem(int id, string newParentId, bool isFolder)
        {
            // Pasta usa 'parent_id', arquivo usa 'folder_id'
            var payload = new { parent_id = newParentId };
           
            var content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");

            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", CurrentToken);

            // The content built above with parent_id is used only in this branch; files get their
            // own body below.
            if (isFolder)
            {
                // PASTA
                var response = await _client.PutAsync($"folders/{id}/move", content);
                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception(Properties.Resources.Msg_Failed_to_move_folder);
                }
            }
            else
            {
                // ARQUIVO
                var payloadFile = new { folder_id = newParentId };
                var contentFile = new StringContent(JsonConvert.SerializeObject(payloadFile), Encoding.UTF8, "application/json");

                // Files are moved by a plain update of the file record with a new folder_id, not
                // by a dedicated move route.
                var response = await _client.PutAsync($"files/{id}", contentFile);

                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception(Properties.Resources.Msg_Failed_to_move_file);
                }
            }
        }

        // ----------------------------------------------------------------
        // OBTER PROPRIEDADES DE PASTA
        // ----------------------------------------------------------------
        public static async Task<FolderPropertiesResponse> GetFolderPropertiesAsync(int folderId)
        {

            // Criando dinamicamente
            var request = CreateRequest(HttpMethod.Get, $"folders/{folderId}/recursive-content", null);

            // Any failure, including the API error thrown inside, is rewrapped with the
            // communication-failure prefix.
            try
            {
                using (var response = await _client.SendAsync(request))
                {

                    var responseString = await response.Content.ReadAsStringAsync();

                    if (response.IsSuccessStatusCode)
                    {
                        // Deserializa o JSON retornado pela API
                        return JsonConvert.DeserializeObject<FolderPropertiesResponse>(responseString);
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorResponse>(responseString);
                        throw new Exception(error?.Message ?? $"Error {response.StatusCode} {Properties.Resources.Msg_when_retrieving_folder_properties}");
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"{Properties.Resources.Msg_Failure_to_communicate_with_the_API}: {ex.Message}");
            }
        }

        /// <summary>
        /// Attaches a PNG icon to a file record without stopping the caller's flow: a null array
        /// returns at once, and both failed statuses and exceptions are ignored.
        /// </summary>
        public static async Task UploadIconAsync(int fileId, byte[] iconBytes)
        {
            if (iconBytes == null) return;

            // Criar dinamicamente uma requisição pois usaremos Multipart/Form-Data
            // Por isso não é possível usar o CreateRequest e Header seria quebrado
            var request = new HttpRequestMessage(HttpMethod.Post, $"files/{fileId}/icon");

            // Multipart content sets its own Content-Type with a boundary, which is why the
            // request is not given a JSON body.
            var content = new MultipartFormDataContent();
            
            var fileContent = new ByteArrayContent(iconBytes);
            fileContent.Headers.ContentType = new MediaTypeHeaderValue("image/png");

            // The server receives a form field named "icon" with file name "icon.png"; the bytes
            // are labeled image/png whatever their real format.
            content.Add(fileContent, "icon", "icon.png");
            request.Content = content;



            // Authorization comes only from the client's default header here, since the request
            // was built by hand without a token.
            try
            {
                using (var response = await _client.SendAsync(request))
                {
                    // Se der sucesso, ótimo. Se falhar, não tem problema.
                }
            }
            catch { }
        }

        // ----------------------------------------------------------------
        // LIXEIRA
        // ----------------------------------------------------------------

        public static async Task<FileRecord> GetTrashFileDetails(int id)
        {
            // Reads a trashed item's record from the trash route; any non-success status throws
            // the localized message without status or body.
            var request = CreateRequest(HttpMethod.Get, $"trash/{id}", null);
            using (var response = await _client.SendAsync(request))
            {
                var json = await response.Content.ReadAsStringAsync();
                if (response.IsSuccessStatusCode)
                    return JsonConvert.DeserializeObject<FileRecord>(json);
                throw new Exception(Properties.Resources.Msg_Error_retrieving_details_from_the_trash);
            }
        }

        // ----------------------------------------------------------------
        // VERIFICAR SE A PASTA ESTÁ VAZIA
        // ----------------------------------------------------------------
        public static async Task<bool> IsFolderEmptyAsync(int folderId)
        {
            // Although the route is specific to emptiness, the body is parsed as
            // FolderPropertiesResponse and only its IsEmpty flag is used.
            var request = CreateRequest(HttpMethod.Get, $"folders/is-empty/{folderId}", null);

            try
            {
                using (var response = await _client.SendAsync(request))
                {

                    var responseString = await response.Content.ReadAsStringAsync();

                    if (response.IsSuccessStatusCode)
                    {
                        // Deserializa o JSON retornado pela API
                        var properties = JsonConvert.DeserializeObject<FolderPropertiesResponse>(responseString);

                        // A success with an empty or "null" body yields false, so the folder is
                        // treated as not empty.
                        if (properties == null)
                        {
                            return false;
                        }

                        return properties.IsEmpty;
                    }
                    else
                    {
                        var error = JsonConvert.DeserializeObject<ErrorResponse>(responseString);
                        throw new Exception(error?.Message ?? $"Error {response.StatusCode} {Properties.Resources.Msg_when_retrieving_folder_properties}");
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception($"{Properties.Resources.Msg_Failure_to_communicate_with_the_API}: {ex.Message}");
            }
        }
        /// <summary>
        /// Deletes a folder through the force-delete route; any non-success status throws the
        /// localized error with no server details.
        /// </summary>
        public static async Task ForceDelete(int id)
        {
            var request = CreateRequest(HttpMethod.Delete, $"folders/{id}/force-delete", null);
            using (var response = await _client.SendAsync(request))
            {
                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception(Properties.Resources.Msg_Error_deleting_record_in_API);
                }
            }
        }
    }
}
