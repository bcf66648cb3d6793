using System.Threading.Tasks;
using Abp.Logging;

namespace Peltafen.Compliance.Diagnostics
{
    /// <summary>
    /// Traza detallada de los agentes (respuestas de servicios externos); va al log de la
    /// aplicación con nivel Debug.
    /// </summary>
    public static class AgentExtendedLogger
    {
        public static Task TraceAsync(string message)
        {
            LogHelper.Logger.Debug(message);
            return Task.CompletedTask;
        }
    }
}
