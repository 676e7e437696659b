using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MelteTec.Services
{
    /// <summary>
    /// Controlador de Fluxo para API do Telegram.
    /// Garante que não ultrapassemos o limite de mensagens por minuto no mesmo Chat/Grupo.
    /// </summary>
    public class RateLimiter
    {
        // Dicionário que mantém os semáforos por ChatId para serialização de requisições
        // Isso garante que apenas uma requisição (Upload/Download) ocorra por vez em cada grupo
        private static readonly ConcurrentDictionary<string, SemaphoreSlim> _semaphores = new ConcurrentDictionary<string, SemaphoreSlim>();
        
        // Dicionário que rastreia o timestamp das ações para respeitar o limite de 20/min
        private static readonly ConcurrentDictionary<string, List<DateTime>> _history = new ConcurrentDictionary<string, List<DateTime>>();
        private readonly int _maxMessagesPerMinute;

        public RateLimiter(int maxMessagesPerMinute = 20)
        {
            _maxMessagesPerMinute = maxMessagesPerMinute;
        }

        /// <summary>
        /// Per chatId, callers pass one at a time, and each is admitted only if fewer than
        /// _maxMessagesPerMinute calls were admitted in the last 60 s. The dictionaries are static,
        /// so instances share history by chatId, while the limit is per instance. The semaphore
        /// also guards the List, which is not thread-safe.
        /// </summary>
        public async Task WaitToProceed(string chatId)
        {
            var semaphore = _semaphores.GetOrAdd(chatId, _ => new SemaphoreSlim(1, 1));
            
            // Aguarda a vez desta thread no grupo específico
            await semaphore.WaitAsync();
            try
            {
                var groupHistory = _history.GetOrAdd(chatId, _ => new List<DateTime>());
                
                while (true)
                {
                    var now = DateTime.UtcNow;
                    var oneMinuteAgo = now.AddSeconds(-60);

                    // Limpa o histórico de ações antigas (fora da janela de 60s)
                    groupHistory.RemoveAll(dt => dt < oneMinuteAgo);

                    if (groupHistory.Count < _maxMessagesPerMinute)
                    {
                        groupHistory.Add(now);
                        return; // Prossegue com a requisição
                    }
                    else
                    {
                        // Calcula o tempo que falta para o item mais antigo sair da janela de 60s
                        var oldestAction = groupHistory.First();
                        var timeSinceOldest = now - oldestAction;
                        // Entries are added in time order, so First() is the oldest. Wait until it
                        // leaves the window, plus 0.5 s. Oldest at 45 s gives a wait of 15.5 s.
                        var waitTime = TimeSpan.FromSeconds(60.5) - timeSinceOldest; // +0.5s de segurança

                        if (waitTime.TotalMilliseconds > 0)
                        {
                            await Task.Delay(waitTime);
                        }
                    }
                }
            }
            finally
            {
                semaphore.Release();
            }
        }
    }
}
