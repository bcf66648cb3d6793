// Stands in for Riesgo Online's people search (GET /buscador/search.php) that RiesgoOnLineClient
// calls. Status codes and paging: see Program.cs.

using System.Text.Json.Nodes;

namespace StandInServer;

public static class RiesgoOnLineApi
{
    public static void MapRiesgoOnLineApi(this WebApplication app)
    {
        app.MapGet("/buscador/search.php", (HttpRequest request, StandInStore store, IConfiguration configuration) =>
        {
            // The real service answers a bad key with 200 and this plain text.
            if (request.Headers["x-api-key"].ToString() != configuration["StandIn:RiesgoOnLineApiKey"])
                return Results.Text("apikey incorrecta");

            var term = request.Query["q"].ToString().Trim();
            var pageSize = int.TryParse(request.Query["i"], out var i) && i > 0 ? i : 100;
            var page = int.TryParse(request.Query["p"], out var p) && p > 0 ? p : 1;

            var matches = (store.Data["people"]?.AsArray() ?? new JsonArray())
                .Where(person => Contains(person?["Nombre"], term) || Contains(person?["Cuit"], term))
                .ToList();
            var list = new JsonArray(matches.Skip((page - 1) * pageSize).Take(pageSize).Select(person => person!.DeepClone()).ToArray());
            return Results.Content(new JsonObject { ["List"] = list, ["TotalResults"] = matches.Count }.ToJsonString(), "application/json");
        });
    }

    private static bool Contains(JsonNode? field, string term)
    {
        return field != null && field.GetValue<string>().Contains(term, StringComparison.OrdinalIgnoreCase);
    }
}
