/*
 * Wraps four HTTP calls to a remote service: logging in with configured credentials, fetching a
 * data reference, fetching a report as raw JSON, and downloading a document as bytes. Each method
 * builds and disposes its own HttpClient and takes its base address from
 * Settings.BaseUrlWithoutSlash(). The JSON calls post to an absolute URL made of that base, a
 * slash and a fixed endpoint name. Only GetDataReferenceAsync and GetReportAsRawJsonAsync send the
 * caller's token as a bearer Authorization header. Every call times its request and passes the
 * method name and elapsed time to OnGatewayDurationEvent in a finally block. Every failure is
 * recorded through Report.Error before an Exception carrying the error collection's text is
 * thrown.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Peltafen.Compliance.Diagnostics;
using Peltafen.Compliance.BRIBELIX.SearchEngine.Clients;
using Peltafen.Compliance.Errors;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Primitives;

namespace Peltafen.Compliance.BribelixModule.SearchEngines
{
    internal sealed partial class CheckOneClient
    {
        public event StopwatchEventHandler PreparationDuration;

        public event StopwatchEventHandler GatewayDuration;

        public event StopwatchEventHandler ProcessDuration;

        /// <summary>
        /// Posts a JSON object with the keys dataValue, dataNombre and dataReferenceBlock to
        /// base/dataReference and returns the response body as text. Only status 200 counts as
        /// success; any other status, including other 2xx codes, is reported and thrown inside the
        /// try. The catch below then reports it a second time and rethrows, so callers see the
        /// catch's message, which names the value rather than the status code.
        /// </summary>
        public async Task<string> GetDataReferenceAsync(string value, string dataReferenceBlock, string token)
        {
            var methodName = $@"{ClientName}.{nameof(GetDataReferenceAsync)}";

            var mediaType = new MediaTypeWithQualityHeaderValue("application/json");
            // A new client per call is disposed when the using block ends, so the headers set here
            // stay with this one request. The base address is set, but the POST below passes an
            // absolute URL, which HttpClient sends as given.
            using (var client = new HttpClient())
            {
                client.BaseAddress = new Uri(this.Settings.BaseUrlWithoutSlash());
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(mediaType);
                client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);

                var endpointName = $@"dataReference";
                var endpoint = $@"{this.Settings.BaseUrlWithoutSlash()}/{endpointName}";

                // Started after header setup, so the recorded time covers body serialization, the
                // round trip and reading the body, whether the call returns or throws.
                var gatewayDuration = Stopwatch.StartNew();
                try
                {
                    // An ExpandoObject serializes as a plain JSON object keyed by its member names
                    // in assignment order.
                    dynamic apiBlock = new System.Dynamic.ExpandoObject();
                    apiBlock.dataValue = value;
                    apiBlock.dataNombre = "";
                    apiBlock.dataReferenceBlock = dataReferenceBlock;

                    var json = JsonConvert.SerializeObject(apiBlock, Formatting.Indented);
                    var stringContent = new StringContent(json, Encoding.UTF8, "application/json");

                    HttpResponseMessage response = await client.PostAsync(endpoint, stringContent);

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        return await response.Content.ReadAsStringAsync();
                    }
                    else
                    {
                        var error = Error.Internal(methodName).WithProperties(new { Endpoint = endpointName, ResponseStatusCode = (int)response.StatusCode});
                        var errorCollection = ErrorCollection.From(error);

                        Report.Error(errorCollection);
                        throw new Exception(errorCollection.ToString());
                    }
                }
                catch (global::System.Exception exc)
                {
                    var error = Error.Internal(methodName).WithProperties(new { Endpoint = endpointName, value = value });
                    var errorCollection = ErrorCollection.From(error);

                    Report.Error(errorCollection);
                    throw new Exception(errorCollection.ToString());
                }
                finally
                {
                    // Runs on the success path and on every throwing path, so each call produces
                    // one timing report tagged with methodName.
                    var gatewayDurationFinal = gatewayDuration.Elapsed;
                    this.OnGatewayDurationEvent((methodName, gatewayDurationFinal));
                }


            }
        }

        /// <summary>
        /// Fetches url with GET and returns the body bytes, with no Authorization header. A
        /// relative url is resolved against the base address by standard Uri rules, and an absolute
        /// one is used unchanged. A non-200 status is reported twice, first with its status code
        /// and then by the catch. Here, unlike in the other calls, the final exception keeps the
        /// caught one as its InnerException.
        /// </summary>
        public async Task<byte[]> DownloadDocumentAsync(string url)
        {
            var methodName = $@"{ClientName}.{nameof(DownloadDocumentAsync)}";

            var mediaType = new MediaTypeWithQualityHeaderValue("application/pdf");
            using (var client = new HttpClient())
            {
                client.BaseAddress = new Uri(this.Settings.BaseUrlWithoutSlash());

                var gatewayDuration = Stopwatch.StartNew();
                try
                {
                    HttpResponseMessage response = await client.GetAsync(url);

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        return await response.Content.ReadAsByteArrayAsync();
                    }
                    else
                    {
                        var error = Error.Internal(methodName).WithProperties(new { Endpoint = url, ResponseStatusCode = (int)response.StatusCode });
                        var errorCollection = ErrorCollection.From(error);

                        Report.Error(errorCollection);
                        throw new Exception(errorCollection.ToString());
                    }
                }
                catch (global::System.Exception exc)
                {
                    var error = Error.Internal(methodName).WithProperties(new { Endpoint = url });
                    var errorCollection = ErrorCollection.From(error);

                    Report.Error(errorCollection);
                    throw new Exception(errorCollection.ToString(), exc);
                }
                finally
                {
                    var gatewayDurationFinal = gatewayDuration.Elapsed;
                    this.OnGatewayDurationEvent((methodName, gatewayDurationFinal));
                }
            }
        }

        /// <summary>
        /// Requests a report by posting an empty APIBlock to base/report; the method's arguments go
        /// as headers on the request content, not in the body. A 200 body is returned unparsed, and
        /// other statuses follow the same report-then-rethrow path as GetDataReferenceAsync.
        /// </summary>
        public async Task<string> GetReportAsRawJsonAsync(string token, string iddocumento, string plan, bool nse, int? cantElementos, int tenantId, string tenantName)
        {
            var methodName = $@"{ClientName}.{nameof(GetReportAsRawJsonAsync)}";

            var mediaType = new MediaTypeWithQualityHeaderValue("application/json");
            using (var client = new HttpClient())
            {
                client.BaseAddress = new Uri(this.Settings.BaseUrlWithoutSlash());
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(mediaType);
                client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);

                var endpointName = $@"report";
                var endpoint = $@"{this.Settings.BaseUrlWithoutSlash()}/{endpointName}";


                var gatewayDuration = Stopwatch.StartNew();
                try
                {
                    APIBlock apiBlock = new APIBlock();
                    var json = JsonConvert.SerializeObject(apiBlock, Formatting.Indented);
                    var stringContent = new StringContent(json, Encoding.UTF8, "application/json");

                    // The tenant name is sent as a compact one-element JSON array, so a name Alpha
                    // goes out as ["Alpha"], with JSON escaping applied to quotes and control
                    // characters.
                    var jsonTenantName = new JArray();
                    jsonTenantName.Add(tenantName);
                    // TryAddWithoutValidation skips header-format checks and returns false instead
                    // of throwing when a value is refused; the return values are not checked here,
                    // so a refused header is left off the request.
                    stringContent.Headers.TryAddWithoutValidation("tenant-name", jsonTenantName.ToString(Formatting.None));
                    stringContent.Headers.TryAddWithoutValidation("tenant-id", tenantId+"");
                    // Appending an empty string turns a null iddocumento or plan into an empty
                    // header value instead of throwing.
                    stringContent.Headers.TryAddWithoutValidation("iddocumento", iddocumento + "");
                    stringContent.Headers.TryAddWithoutValidation("plan", plan + "");
                    // A bool converts to True or False with a capital first letter.
                    stringContent.Headers.TryAddWithoutValidation("nse", nse + "");
                    // A null count falls back to 100; otherwise the number itself is sent, so 25
                    // becomes "25".
                    string cantElementos2 = (cantElementos==null) ? "100" : cantElementos.Value.ToString();
                    stringContent.Headers.TryAddWithoutValidation("chk_element_count", cantElementos2);

                    HttpResponseMessage response = await client.PostAsync(endpoint, stringContent);

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        return await response.Content.ReadAsStringAsync();
                    }
                    else
                    {
                        var error = Error.Internal(methodName).WithProperties(new { Endpoint = endpointName, ResponseStatusCode = (int)response.StatusCode });
                        var errorCollection = ErrorCollection.From(error);

                        Report.Error(errorCollection);
                        throw new Exception(errorCollection.ToString());
                    }
                }
                catch (global::System.Exception exc)
                {
                    var error = Error.Internal(methodName).WithProperties(new { Endpoint = endpointName });
                    var errorCollection = ErrorCollection.From(error);

                    Report.Error(errorCollection);
                    throw new Exception(errorCollection.ToString());
                }
                finally
                {
                    var gatewayDurationFinal = gatewayDuration.Elapsed;
                    this.OnGatewayDurationEvent((methodName, gatewayDurationFinal));
                }
            }
        }

        /// <summary>
        /// Logs in by posting an APILogin whose identifier and password come from the configuration
        /// keys ApiCheckOneIdentifier and ApiCheckOnePassword, then deserializes a 200 body into
        /// BRIBELIXLoginResponse. A missing key yields null, which is serialized as a null value
        /// rather than left out.
        /// </summary>
        public async Task<BRIBELIXLoginResponse> LoginAsync()
        {
            var methodName = $@"{ClientName}.{nameof(LoginAsync)}";

            var mediaType = new MediaTypeWithQualityHeaderValue("application/json");
            using (var client = new HttpClient())
            {
                client.BaseAddress = new Uri(this.Settings.BaseUrlWithoutSlash());
                client.DefaultRequestHeaders.Accept.Clear();
                client.DefaultRequestHeaders.Accept.Add(mediaType);

                var endpointName = $@"Login";
                var endpoint = $@"{this.Settings.BaseUrlWithoutSlash()}/{endpointName}";

                var gatewayDuration = Stopwatch.StartNew();
                try
                {
                    APILogin aPILogin = new APILogin();
                    aPILogin.identifier = this.Settings.Configurations.GetValue<string>("ApiCheckOneIdentifier");

                    aPILogin.password = this.Settings.Configurations.GetValue<string>("ApiCheckOnePassword");

                    var json = JsonConvert.SerializeObject(aPILogin, Formatting.Indented);
                    var stringContent = new StringContent(json, Encoding.UTF8, "application/json");

                    HttpResponseMessage response = await client.PostAsync(endpoint, stringContent);
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        try
                        {
                            var robj = await response.Content.ReadAsStringAsync();
                            // A body that is not valid JSON for BRIBELIXLoginResponse is reported with
                            // the 200 status, then reported again by the outer catch.
                            BRIBELIXLoginResponse apiResult = JsonConvert.DeserializeObject<BRIBELIXLoginResponse>(robj);
                            // A body holding just the JSON literal null deserializes to null
                            // without an exception, so the caller can receive null.
                            return apiResult;
                        }
                        catch (Exception e)
                        {
                            var error = Error.Internal(methodName).WithProperties(new { Endpoint = endpointName, ResponseStatusCode = (int)response.StatusCode });
                            var errorCollection = ErrorCollection.From(error);

                            Report.Error(errorCollection);
                            throw new Exception(errorCollection.ToString());
                        }
                    }
                    else
                    {
                        var error = Error.Internal(methodName).WithProperties(new { Endpoint = endpointName, ResponseStatusCode = (int)response.StatusCode });
                        var errorCollection = ErrorCollection.From(error);

                        Report.Error(errorCollection);


                        throw new Exception(errorCollection.ToString());

                    }
                }
                catch (global::System.Exception exc)
                {
                    // The caught exception's message is reported under the property test. For
                    // failures raised above, it repeats the earlier error collection's text; for
                    // transport errors, it carries HttpClient's own message.
                    var error = Error.Internal(methodName).WithProperties(new { Endpoint = endpointName, test = exc.Message });
                    var errorCollection = ErrorCollection.From(error);

                    Report.Error(errorCollection);
                    throw new Exception(errorCollection.ToString());
                }
                finally
                {
                    var gatewayDurationFinal = gatewayDuration.Elapsed;
                    this.OnGatewayDurationEvent((methodName, gatewayDurationFinal));
                }
            }
        }
    }
}
