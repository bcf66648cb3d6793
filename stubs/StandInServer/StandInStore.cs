// The stand-in's state, shared by the services it stands in for: the data file they answer from
// and what the real services would keep themselves (issued tokens, reports asked per day, orders
// received).

using System.Text.Json.Nodes;

namespace StandInServer;

public sealed class StandInStore
{
    private readonly object _lock = new();
    private readonly Dictionary<string, DateTime> _tokens = new();
    private readonly JsonArray _orders = new();
    private DateOnly _reportDay;
    private int _reportCount;

    public StandInStore(IConfiguration configuration, IHostEnvironment environment)
    {
        var dataFile = Path.Combine(environment.ContentRootPath, configuration["StandIn:DataFile"] ?? "data.json");
        Data = JsonNode.Parse(File.ReadAllText(dataFile))!.AsObject();
        DataDirectory = Path.GetDirectoryName(Path.GetFullPath(dataFile))!;
    }

    public JsonObject Data { get; }

    public string DataDirectory { get; }

    public string IssueToken(TimeSpan lifetime)
    {
        var token = Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(24));
        lock (_lock)
            _tokens[token] = DateTime.UtcNow + lifetime;
        return token;
    }

    /// <summary>
    /// True when the request carries "Authorization: Bearer {token}" with a token issued here and
    /// not expired.
    /// </summary>
    public bool HasValidToken(HttpRequest request)
    {
        var authorization = request.Headers.Authorization.ToString();
        if (!authorization.StartsWith("Bearer ", StringComparison.Ordinal))
            return false;
        lock (_lock)
            return _tokens.TryGetValue(authorization["Bearer ".Length..].Trim(), out var expiresAt) && DateTime.UtcNow < expiresAt;
    }

    /// <summary>
    /// Counts one report for today; false (and not counted) when today already has the limit.
    /// </summary>
    public bool TryCountReport(int reportsPerDay)
    {
        lock (_lock)
        {
            var today = DateOnly.FromDateTime(DateTime.Now);
            if (_reportDay != today)
            {
                _reportDay = today;
                _reportCount = 0;
            }
            if (_reportCount >= reportsPerDay)
                return false;
            _reportCount++;
            return true;
        }
    }

    /// <summary>
    /// Registers an order and gives back the workflow fields the provider answers with.
    /// </summary>
    public JsonObject RegisterOrder(JsonObject order)
    {
        lock (_lock)
        {
            var numero = _orders.Count + 1;
            var casoNro = order["caso_nro"]?.GetValue<string>();
            var answer = new JsonObject
            {
                ["bribelix_id"] = $"BX{numero:D6}",
                ["flujo"] = "PENDIENTE",
                ["flujo_fecha"] = DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"),
                ["informe_fecha"] = null,
                ["numero"] = numero.ToString("D8"),
                ["serie"] = order["rpt_serie"]?.GetValue<string>() ?? "A",
                ["informe_ref"] = order["informe_ref"]?.GetValue<string>(),
                ["caso_nro"] = string.IsNullOrEmpty(casoNro) ? $"C{numero:D6}" : casoNro,
            };
            _orders.Add(new JsonObject { ["order"] = order.DeepClone(), ["answer"] = answer.DeepClone() });
            return answer;
        }
    }

    public string OrdersAsJson()
    {
        lock (_lock)
            return _orders.ToJsonString();
    }
}
