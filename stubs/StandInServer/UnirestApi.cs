// Stands in for the unirest service that UnirestClient calls: the password of a "BRIBELIX.src"
// user and the controls the reports are ordered for, from the data file's "unirest" section.
// Status codes: see Program.cs.

namespace StandInServer;

public static class UnirestApi
{
    public static void MapUnirestApi(this WebApplication app)
    {
        app.MapGet("/unirest/src/{userName}", (string userName, StandInStore store) =>
        {
            var password = store.Data["unirest"]?["srcs"]?[userName]?["password"];
            if (password == null)
                return Results.Text($"usuario desconocido: {userName}", statusCode: StatusCodes.Status404NotFound);
            return Results.Json(new { password = password.GetValue<string>() });
        });

        app.MapGet("/unirest/control/{consultaId}", (string consultaId, HttpRequest request, StandInStore store) =>
        {
            // The service's tokens are the ones in its data; it issues none here.
            var authorization = request.Headers.Authorization.ToString();
            var tokens = store.Data["unirest"]?["tokens"]?.AsArray() ?? new();
            if (!authorization.StartsWith("Bearer ", StringComparison.Ordinal)
                || !tokens.Any(t => t?.GetValue<string>() == authorization["Bearer ".Length..].Trim()))
                return Results.Unauthorized();

            var control = store.Data["unirest"]?["controls"]?[consultaId];
            if (control == null)
                return Results.Text($"control desconocido: {consultaId}", statusCode: StatusCodes.Status404NotFound);
            return Results.Content(control.ToJsonString(), "application/json");
        });
    }
}
