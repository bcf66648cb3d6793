// Stand-in server for the outside services the project calls; it is not part of the product.
// It stands in for:
//   - the screening provider's API (BRIBELIX), used by CheckOneClient: CheckOneProviderApi.cs
//   - Riesgo Online's people search, used by RiesgoOnLineClient: RiesgoOnLineApi.cs
//   - the unirest service, used by UnirestClient (ApiUnirestBaseUrl = this server + /unirest):
//     UnirestApi.cs
// Each answer is worked out from its own data file (StandIn:DataFile, default data.json beside the
// program; documents/ beside that file) and from what it keeps in memory: the tokens it issued,
// the reports asked today and the orders received. Nothing survives a restart.
//
// Settings (appsettings.json, environment as StandIn__Password, or arguments as
// --StandIn:Password=x): StandIn:Identifier and StandIn:Password (the account Login accepts),
// StandIn:TokenLifetimeSeconds (3600), StandIn:ReportsPerDay (100), StandIn:RiesgoOnLineApiKey.
// It listens on --urls (default http://127.0.0.1:5099).
//
// Endpoints and status codes. "Bearer" ones answer 401 without a token issued by Login and not
// expired.
//   POST /Login            {"identifier","password"} -> 200 {"token","expiresIn"};
//                          401 wrong identifier or password.
//   POST /dataReference    Bearer. {"dataValue","dataNombre","dataReferenceBlock"} -> 200 the
//                          object stored under dataReference[block][value]; 404 unknown block or
//                          value.
//   POST /report           Bearer. Headers iddocumento, plan, nse, chk_element_count, tenant-id,
//                          tenant-name (only iddocumento is read) -> checked in this order:
//                          429 past StandIn:ReportsPerDay reports today (every report call that
//                          gets past the token counts, whatever it answers);
//                          412 the document is in missingRequirements ("missing requirements");
//                          404 no report for the document ("data not found");
//                          200 reports[iddocumento], verbatim: {"res":{"idtributaria",
//                          "documento","nombre","plan","nivelici","bloques":{...}}}.
//   GET  /documento/{name} the bytes of documents/{name} (application/pdf); 404 when there is no
//                          such file. No token: CheckOneClient.DownloadDocumentAsync sends none.
//   POST /order            Bearer. The order (CheckOneBatchControlRecord as JSON) -> 200
//                          {"bribelix_id","flujo","flujo_fecha","informe_fecha","numero","serie",
//                          "informe_ref","caso_nro"}; 400 when the body is not a JSON object.
//   GET  /standin/orders   the orders received so far, each {"order","answer"} (for tests).
//   GET  /buscador/search.php?q=&i=&p= with header x-api-key -> 200 {"List":[...],
//                          "TotalResults":n}: the people whose Nombre or Cuit contains q (ignoring
//                          case), in data-file order, page p (from 1) of i per page (default 100);
//                          f, recency and cache are ignored. A wrong key gets 200 with the plain
//                          text "apikey incorrecta", as the real service answers.
//   GET  /unirest/src/{userName}
//                          -> 200 {"password"} of unirest.srcs[userName]; 404 unknown user.
//   GET  /unirest/control/{consultaId}
//                          "Authorization: Bearer {token}" with one of unirest.tokens (the tokens
//                          the service issued, kept in its data), else 401 -> 200
//                          unirest.controls[consultaId], verbatim; 404 unknown control.
//
// Data file: {"dataReference":{"<block>":{"<value>":{...}}}, "reports":{"<iddocumento>":{...}},
// "missingRequirements":["<iddocumento>"], "people":[{"Cuit","Nombre","CreatedAt"}],
// "unirest":{"tokens":["<token>"],"srcs":{"<userName>":{"password"}},"controls":{"<consultaId>":{...}}}}.

using StandInServer;

var builder = WebApplication.CreateBuilder(new WebApplicationOptions
{
    Args = args,
    ContentRootPath = AppContext.BaseDirectory,
});
builder.Services.AddSingleton<StandInStore>();

var app = builder.Build();
app.MapCheckOneProviderApi();
app.MapRiesgoOnLineApi();
app.MapUnirestApi();
app.Run();
