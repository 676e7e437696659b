using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelteTec.Models
{
    public class LoginRequest
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }
    }

    public class LoginResponse
    {
        [JsonProperty("two_factor_required")]
        public bool TwoFactorRequired { get; set; }

        [JsonProperty("temp_token")]
        public string TempToken { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("user")]
        public UserData User { get; set; }
    }

    public class UserData
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }
    }

    public class ErrorResponse
    {
        [JsonProperty("message")]
        public string Message { get; set; }
    }

    // Grupo = chat do Telegram + bot que guarda as partes
    public class GroupModel
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("bot_token")]
        public string BotToken { get; set; }

        [JsonProperty("telegram_chat_id")]
        public string TelegramChatId { get; set; }
    }

    public class GroupListResponse
    {
        [JsonProperty("data")]
        public List<GroupModel> Data { get; set; } = new List<GroupModel>();
    }
}
