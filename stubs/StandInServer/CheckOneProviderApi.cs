// Stands in for the screening provider's API (BRIBELIX) that CheckOneClient calls: Login,
// dataReference, report, the document download and the order post. Status codes: see Program.cs.

using System.Text.Json.Nodes;

namespace StandInServer;

public static class CheckOneProviderApi
{
    private record LoginBody(string? identifier, string? password);

    private record DataReferenceBody(string? dataValue, string? dataNombre, string? dataReferenceBlock);

    public static void MapCheckOneProviderApi(this WebApplication app)
    {
        app.MapPost("/Login", (LoginBody body, StandInStore store, IConfiguration configuration) =>
        {
            if (body.identifier != configuration["StandIn:Identifier"] || body.password != configuration["StandIn:Password"])
                return Results.Text("identificador o clave incorrectos", statusCode: StatusCodes.Status401Unauthorized);

            var lifetime = configuration.GetValue("StandIn:TokenLifetimeSeconds", 3600);
            return Results.Json(new { token = store.IssueToken(TimeSpan.FromSeconds(lifetime)), expiresIn = lifetime });
        });

        app.MapPost("/dataReference", (HttpRequest request, DataReferenceBody body, StandInStore store) =>
        {
            if (!store.HasValidToken(request))
                return Results.Unauthorized();

            var answer = store.Data["dataReference"]?[body.dataReferenceBlock ?? ""]?[body.dataValue ?? ""];
            if (answer == null)
                return Results.Text($"dato desconocido: {body.dataReferenceBlock} {body.dataValue}", statusCode: StatusCodes.Status404NotFound);
            return Results.Content(answer.ToJsonString(), "application/json");
        });

        app.MapPost("/report", (HttpRequest request, StandInStore store, IConfiguration configuration) =>
        {
            if (!store.HasValidToken(request))
                return Results.Unauthorized();
            if (!store.TryCountReport(configuration.GetValue("StandIn:ReportsPerDay", 100)))
                return Results.Text("limite diario de informes alcanzado", statusCode: StatusCodes.Status429TooManyRequests);

            var iddocumento = request.Headers["iddocumento"].ToString();
            var missingRequirements = store.Data["missingRequirements"]?.AsArray() ?? new JsonArray();
            if (missingRequirements.Any(d => d?.GetValue<string>() == iddocumento))
                return Results.Text($"requisitos faltantes para {iddocumento}", statusCode: StatusCodes.Status412PreconditionFailed);

            var report = store.Data["reports"]?[iddocumento];
            if (report == null)
                return Results.Text($"sin datos para {iddocumento}", statusCode: StatusCodes.Status404NotFound);
            return Results.Content(report.ToJsonString(), "application/json");
        });

        app.MapGet("/documento/{name}", (string name, StandInStore store) =>
        {
            var path = Path.Combine(store.DataDirectory, "documents", name);
            if (Path.GetFileName(name) != name || !File.Exists(path))
                return Results.NotFound();
            return Results.Bytes(File.ReadAllBytes(path), "application/pdf");
        });

        app.MapPost("/order", (HttpRequest request, JsonNode? body, StandInStore store) =>
        {
            if (!store.HasValidToken(request))
                return Results.Unauthorized();
            if (body is not JsonObject order)
                return Results.BadRequest("el pedido debe ser un objeto JSON");
            return Results.Content(store.RegisterOrder(order).ToJsonString(), "application/json");
        });

        app.MapGet("/standin/orders", (StandInStore store) => Results.Content(store.OrdersAsJson(), "application/json"));
    }
}
