using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Abp.Dependency;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Peltafen.Compliance.BribelixModule.Batch;
using Peltafen.Compliance.Configuration;
using Peltafen.Compliance.Errors;
using Peltafen.Compliance.SettingsModels;

namespace Peltafen.Compliance.BribelixModule.SearchEngines
{
    /// <summary>
    /// Client of the screening provider's API. The address, identifier and password come from the
    /// app's configuration (ApiCheckOneBaseUrl, ApiCheckOneIdentifier, ApiCheckOnePassword); a base
    /// URL given to the constructor takes the place of ApiCheckOneBaseUrl.
    /// </summary>
    internal sealed partial class CheckOneClient : ITransientDependency
    {
        // Bloques de dataReference de las consultas en línea.
        private const string PredictorIngresoBlock = "LDISASPRI_MNT";
        private const string CMIBlock = "LDISASCMI_MNT";
        private const string STBBlock = "LDISASSTB_MNT";

        private const string ThrottlingStateKey = "throttling_state";

        /// <summary>
        /// The session token is renewed when it has less than this left.
        /// </summary>
        private static readonly TimeSpan TokenRefreshMargin = TimeSpan.FromMinutes(1);

        // Sesión del proceso (TryLogin) y fallos seguidos de registro (login y pedidos), que
        // comparten todas las instancias.
        private static readonly object _sessionLock = new object();
        private static CheckOneClient _sessionClient;
        private static CheckOnePersonIdentifier _sessionIdentifier;
        private static CheckOnePersonType _sessionPersonType;
        private static string _sessionToken;
        private static DateTime _sessionExpiresAt;
        private static int _registerConstraintsFailureCount;
        private static DateTime _lastRegisterConstraintsFailure;

        public CheckOneClient() : this(null)
        {
        }

        public CheckOneClient(string baseUrl)
        {
            Settings = new CheckOneClientSettings(baseUrl);
        }

        public string ClientName => nameof(CheckOneClient);

        public CheckOneClientSettings Settings { get; }

        /// <summary>
        /// The token of the last successful TryLogin, kept alive by RefreshTokenIfNeeded; null before.
        /// </summary>
        public static string SessionToken
        {
            get { lock (_sessionLock) return _sessionToken; }
        }

        private void OnGatewayDurationEvent((string stage, TimeSpan elapsed) duration)
        {
            GatewayDuration?.Invoke(this, duration.elapsed, duration.stage);
        }

        /// <summary>
        /// Logs in and returns the raw dataReference answer for the income predictor of the value.
        /// </summary>
        public async Task<string> GetPredictorIngresoAsync(string valPRI)
        {
            var login = await LoginAsync();
            return await GetDataReferenceAsync(valPRI, PredictorIngresoBlock, login.token);
        }

        public async Task<string> GetCMIAsync(string valCMI)
        {
            var login = await LoginAsync();
            return await GetDataReferenceAsync(valCMI, CMIBlock, login.token);
        }

        public async Task<string> GetSTBAsync(string valSTB)
        {
            var login = await LoginAsync();
            return await GetDataReferenceAsync(valSTB, STBBlock, login.token);
        }

        /// <summary>
        /// The provider's endpoint as configured. EndpointProperties["throttling_state"] is true
        /// while RegisterConstraintsFailureCount >= ThrottlingRegisterConstraintsFailure (setting
        /// ApiCheckOneThrottlingRegisterConstraintsFailure, default 5 failed logins or orders in a
        /// row); it clears ApiCheckOneThrottlingMinutes (default 30) after the last failure.
        /// </summary>
        public static Task<ExternalServiceEndpoint> GetServiceEndpoint()
        {
            var configurations = AppConfigurations.Configuration;
            var throttlingRegisterConstraintsFailure = configurations.GetValue("ApiCheckOneThrottlingRegisterConstraintsFailure", 5);
            var throttlingMinutes = configurations.GetValue("ApiCheckOneThrottlingMinutes", 30);

            var endpoint = new ExternalServiceEndpoint
            {
                Name = "BRIBELIX",
                BaseUrl = configurations.GetValue<string>("ApiCheckOneBaseUrl"),
                UserName = configurations.GetValue<string>("ApiCheckOneIdentifier"),
            };
            lock (_sessionLock)
            {
                if (_registerConstraintsFailureCount >= throttlingRegisterConstraintsFailure
                    && DateTime.UtcNow - _lastRegisterConstraintsFailure > TimeSpan.FromMinutes(throttlingMinutes))
                    _registerConstraintsFailureCount = 0;
                endpoint.EndpointProperties[ThrottlingStateKey] = _registerConstraintsFailureCount >= throttlingRegisterConstraintsFailure;
            }
            return Task.FromResult(endpoint);
        }

        /// <summary>
        /// Logs in with the configured account and keeps the token as the process's session.
        /// Never throws: a failure comes back in FailureReason and counts towards throttling.
        /// </summary>
        public async Task<CheckOneLoginResult> TryLogin(CheckOnePersonIdentifier identifier, CheckOnePersonType personType)
        {
            try
            {
                var login = await LoginAsync();
                if (string.IsNullOrEmpty(login?.token))
                    throw new Exception("El proveedor no devolvió token");

                lock (_sessionLock)
                {
                    _sessionClient = this;
                    _sessionIdentifier = identifier;
                    _sessionPersonType = personType;
                    _sessionToken = login.token;
                    _sessionExpiresAt = DateTime.UtcNow.AddSeconds(login.expiresIn);
                    _registerConstraintsFailureCount = 0;
                }
                return new CheckOneLoginResult { IsSuccess = true };
            }
            catch (Exception exc)
            {
                RegisterConstraintsFailure();
                return new CheckOneLoginResult { IsSuccess = false, FailureReason = exc.Message };
            }
        }

        /// <summary>
        /// Logs in again with the session's client when its token is about to expire; does nothing
        /// before the first TryLogin.
        /// </summary>
        public static async Task RefreshTokenIfNeeded()
        {
            CheckOneClient client;
            CheckOnePersonIdentifier identifier;
            CheckOnePersonType personType;
            lock (_sessionLock)
            {
                if (_sessionClient == null || DateTime.UtcNow < _sessionExpiresAt - TokenRefreshMargin)
                    return;
                client = _sessionClient;
                identifier = _sessionIdentifier;
                personType = _sessionPersonType;
            }
            await client.TryLogin(identifier, personType);
        }

        /// <summary>
        /// Logs in and posts the order to the provider; returns its workflow fields. Any failure is
        /// reported, counts towards throttling and is thrown.
        /// </summary>
        public async Task<CheckOnePostResult> CheckOnePost(CheckOneBatchControlRecord registry)
        {
            var methodName = $@"{ClientName}.{nameof(CheckOnePost)}";
            var endpointName = $@"order";
            var gatewayDuration = Stopwatch.StartNew();
            try
            {
                var login = await LoginAsync();
                using (var client = new HttpClient())
                {
                    client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    client.DefaultRequestHeaders.Add("Authorization", "Bearer " + login.token);

                    var json = JsonConvert.SerializeObject(registry, Formatting.Indented);
                    var stringContent = new StringContent(json, Encoding.UTF8, "application/json");
                    HttpResponseMessage response = await client.PostAsync($@"{this.Settings.BaseUrlWithoutSlash()}/{endpointName}", stringContent);
                    if (response.StatusCode != HttpStatusCode.OK)
                        throw new Exception($"ResponseStatusCode {(int)response.StatusCode}");

                    var result = JsonConvert.DeserializeObject<CheckOnePostResult>(await response.Content.ReadAsStringAsync());
                    lock (_sessionLock)
                        _registerConstraintsFailureCount = 0;
                    return result;
                }
            }
            catch (Exception exc)
            {
                RegisterConstraintsFailure();
                var error = Error.Internal(methodName).WithProperties(new { Endpoint = endpointName, registry.informe_ref });
                error.Message = exc.Message;
                var errorCollection = ErrorCollection.From(error);

                Report.Error(errorCollection);
                throw new Exception(errorCollection.ToString(), exc);
            }
            finally
            {
                this.OnGatewayDurationEvent((methodName, gatewayDuration.Elapsed));
            }
        }

        private static void RegisterConstraintsFailure()
        {
            lock (_sessionLock)
            {
                _registerConstraintsFailureCount++;
                _lastRegisterConstraintsFailure = DateTime.UtcNow;
            }
        }
    }

    /// <summary>
    /// Where the provider's API is and the app's configuration it is read from. Shared by the client
    /// and CheckOneJsonConverter.
    /// </summary>
    internal sealed class CheckOneClientSettings
    {
        private readonly string _baseUrl;

        public CheckOneClientSettings(string baseUrl = null)
        {
            _baseUrl = baseUrl;
        }

        /// <summary>
        /// Read on every access, so the configuration the host sets at startup is the one used.
        /// </summary>
        public IConfiguration Configurations => AppConfigurations.Configuration;

        public string BaseUrlWithoutSlash()
        {
            var baseUrl = string.IsNullOrEmpty(_baseUrl) ? Configurations.GetValue<string>("ApiCheckOneBaseUrl") : _baseUrl;
            if (string.IsNullOrEmpty(baseUrl))
                throw new InvalidOperationException("ApiCheckOneBaseUrl no está configurado");
            return baseUrl.TrimEnd('/');
        }
    }

    /// <summary>
    /// Which person logs in; only the configured account exists.
    /// </summary>
    internal enum CheckOnePersonIdentifier
    {
        Default = 0,
    }

    internal enum CheckOnePersonType
    {
        Master = 0,
    }

    internal sealed class CheckOneLoginResult
    {
        public bool IsSuccess { get; set; }
        public string FailureReason { get; set; }
    }

    /// <summary>
    /// The provider's answer to an order: its workflow fields, under the API's JSON names.
    /// </summary>
    internal sealed class CheckOnePostResult
    {
        public string bribelix_id { get; set; }
        public string flujo { get; set; }
        public string flujo_fecha { get; set; }
        public string informe_fecha { get; set; }
        public string numero { get; set; }
        public string serie { get; set; }
        public string informe_ref { get; set; }
        public string caso_nro { get; set; }
    }
}
