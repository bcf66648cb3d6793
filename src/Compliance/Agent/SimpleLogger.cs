using System;
using System.Threading.Tasks;
using Abp.Logging;

namespace Peltafen.Compliance.Agent
{
    /// <summary>
    /// Log de los procesos de los agentes: mensajes como Info, excepciones como Error.
    /// </summary>
    public static class SimpleLogger
    {
        public static Task LogAsync(string message)
        {
            LogHelper.Logger.Info(message);
            return Task.CompletedTask;
        }

        public static Task LogAsync(Exception exception)
        {
            LogHelper.Logger.Error(exception.Message, exception);
            return Task.CompletedTask;
        }
    }
}
