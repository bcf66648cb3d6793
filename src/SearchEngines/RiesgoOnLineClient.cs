/*
 * Queries a remote people-search API for one term and page and returns the parsed response, sorted
 * newest first. Progress is reported through three stopwatch events fired in sequence, and each
 * one receives the time elapsed since the call began, not the time of its own step. No failure
 * escapes. A non-200 status, a rejected-key reply or any exception adds an Error to
 * ErrorCollection and returns null, so callers must treat null as failure and look in
 * ErrorCollection for the reason.
 */
using Abp.Configuration;
using Abp.Domain.Uow;
using Abp.IO.Extensions;
using Abp.Json;
using Abp.Net.Mail;
using Abp.Runtime.Session;
using Microsoft.EntityFrameworkCore.Internal;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Threading.Tasks;
using Peltafen.Compliance.Configuration;
using Peltafen.Compliance.Diagnostics;
using Peltafen.Compliance.Errors;
using Peltafen.Compliance.SettingsModels;
using Abp.Domain.Repositories;
using Microsoft.EntityFrameworkCore;
using System.Transactions;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Diagnostics;

namespace Peltafen.Compliance.BribelixModule.SearchEngines
{
    internal sealed class RiesgoOnLineClient
    {
        /// <summary>
        /// All three events may have no subscribers; each invocation uses ?. so an unsubscribed
        /// event is skipped.
        /// </summary>
        public event StopwatchEventHandler PreparationDuration;
        public event StopwatchEventHandler GatewayDuration;
        public event StopwatchEventHandler ProcessDuration;

        public async Task<ROLPersonasResponse> GetPeopleListAsync(string term, int page = 1)
        {
            string responseBody = null;
            string requestKey = null;
            try
            {
                var stopwatch = Stopwatch.StartNew();

                //set URI
                var rutaFinal = $"{AppConfigurations.Configuration["RiesgoOnLineSearchUrl"] ?? "https://api.riesgoonline.com/buscador/search.php"}?q={term}&f=0&i=100&p={page}&recency=30&cache=false";

                using var client = new HttpClient();

                //Set the Accept
                client.DefaultRequestHeaders.Accept.Clear();
                // The API key is read from configuration on every call, with a fallback value when
                // the setting is absent.
                client.DefaultRequestHeaders.Add("x-api-key", AppConfigurations.Configuration["RiesgoOnLineApiKey"] ?? "<api-key>");
                // The Host header is set to the authority of the final URI, so it follows
                // whichever base URL configuration supplies.
                client.DefaultRequestHeaders.Add("Host", new Uri(rutaFinal).Authority);
                // Content-Type is a content header, so plain Add on request headers would throw;
                // TryAddWithoutValidation skips that check.
                client.DefaultRequestHeaders.TryAddWithoutValidation("Content-Type", "application/json");

                PreparationDuration?.Invoke(this, stopwatch.Elapsed, "Peticion AFIP");

                using var response = await client.GetAsync(rutaFinal);
                GatewayDuration?.Invoke(this, stopwatch.Elapsed, "On Gateway");

                // Only 200 counts as success; any other status, including other 2xx codes, is
                // recorded and yields null.
                if (response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    Error error = new Error()
                    {
                        ServiceName = ErrorService.ROL,
                        ContentKey = requestKey,
                        StatusCode = response.StatusCode,
                        ReasonPhrase = response.ReasonPhrase,
                        MethodName = "api/respuesta",
                        ErrorType = ErrorType.Api,
                        ErrorLevel = ErrorLevel.Error,
                        Title = ApplicationErrors.SendInitializeDocument,
                    };
                    ErrorCollection.Add(error);
                    return null;
                }
                var stringResult = await response.Content.ReadAsStringAsync();
                ProcessDuration?.Invoke(this, stopwatch.Elapsed, "Respuesta AFIP");
                // The provider signals a rejected key with plain text and not JSON. The check runs
                // before parsing, so this case is recorded as a login error and not as a generic
                // parse failure in the catch block.
                if (stringResult.Trim() == "apikey incorrecta")
                {
                    Error error = new Error()
                    {
                        ServiceName = ErrorService.ROL,
                        ContentKey = "",
                        StatusCode = response.StatusCode,
                        ReasonPhrase = response.ReasonPhrase,
                        MethodName = "api/login",
                        ErrorType = ErrorType.Api,
                        ErrorLevel = ErrorLevel.Error,
                        Title = ApplicationErrors.SendLoginDocument,
                        Message = $@"La empresa proveedora indica: '{stringResult.Trim()}'",
                    };
                    ErrorCollection.Add(error);
                    return null;
                }

                // Ignoring nulls leaves those members at their defaults instead of overwriting
                // them with null.
                var result = JsonConvert.DeserializeObject<ROLPersonasResponse>(stringResult,
                new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });

                // If the body deserialises to null or has no List, this line throws, and the catch
                // block below records the error and returns null.
                result.List = result.List.OrderByDescending(p => p.CreatedAt).ToList();

                // Reference loops are ignored so the trace serialisation does not fail on cyclic
                // object graphs.
                AgentExtendedLogger.TraceAsync(JsonConvert.SerializeObject(
                          result, Formatting.None,
                          new JsonSerializerSettings
                          {
                              ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                          }));
                return result;
            }
            catch (Exception ex)
            {
                // Every exception, whether network, timeout or JSON, is recorded the same way with
                // a BadRequest status; only the stored exception tells these cases apart.
                Error error = new Error()
                {
                    ServiceName = ErrorService.ROL,
                    ContentKey = requestKey,
                    StatusCode = HttpStatusCode.BadRequest,
                    ReasonPhrase = null,
                    MethodName = "api/respuesta",
                    ErrorType = ErrorType.Application,
                    ErrorLevel = ErrorLevel.Error,
                    Title = ApplicationErrors.ClienteHTTP,
                    Exception = ex,
                    Reference = null,
                    Message = $@"La empresa proveedora dice: '{ex.Message}'",
                };
                ErrorCollection.Add(error);
                return null;
            }
        }
    }
}
