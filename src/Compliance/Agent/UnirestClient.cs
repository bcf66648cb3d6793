using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Abp.Dependency;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json.Linq;
using Peltafen.Compliance.Configuration;

namespace Peltafen.Compliance.Agent
{
    /// <summary>
    /// Client of the unirest service: the password of a "BRIBELIX.src" user and the controls the
    /// reports are ordered for. Its address is the app's configuration key ApiUnirestBaseUrl.
    /// </summary>
    public class UnirestClient : ITransientDependency
    {
        /// <summary>
        /// The user's password; null when there is no user or the service does not know it.
        /// </summary>
        public async Task<string> GetSrcById(string userName)
        {
            if (string.IsNullOrEmpty(userName))
                return null;

            using (var client = new HttpClient())
            {
                var response = await client.GetAsync($"{BaseUrlWithoutSlash()}/src/{Uri.EscapeDataString(userName)}");
                if (response.StatusCode == HttpStatusCode.NotFound)
                    return null;
                response.EnsureSuccessStatusCode();
                return (string)JObject.Parse(await response.Content.ReadAsStringAsync())["password"];
            }
        }

        /// <summary>
        /// The control as the service gives it; a token the service did not issue, or a control it
        /// does not have, throws.
        /// </summary>
        public async Task<JObject> GetControl(long consultaId, string token)
        {
            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
                var response = await client.GetAsync($"{BaseUrlWithoutSlash()}/control/{consultaId}");
                response.EnsureSuccessStatusCode();
                return JObject.Parse(await response.Content.ReadAsStringAsync());
            }
        }

        private static string BaseUrlWithoutSlash()
        {
            var baseUrl = AppConfigurations.Configuration.GetValue<string>("ApiUnirestBaseUrl");
            if (string.IsNullOrEmpty(baseUrl))
                throw new InvalidOperationException("ApiUnirestBaseUrl no está configurado");
            return baseUrl.TrimEnd('/');
        }
    }
}
