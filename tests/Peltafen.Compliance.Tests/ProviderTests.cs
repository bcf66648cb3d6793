/*
 * Calls the three Bribelix lookups through the host's HTTP API as the admin, and calls the people
 * search service directly. It checks both the values the providers return and how failures show
 * up. A lookup failure does not fail the request: it comes back as an item whose error field names
 * the step that failed. A bad people-search key gives an empty list and a recorded error. Tests
 * that change a configuration key put the value back in a finally block, because the "host"
 * collection shares one fixture.
 */
using System.Linq;
using System.Threading.Tasks;
using Peltafen.Compliance.BribelixModule.SearchEngines;
using Peltafen.Compliance.Configuration;
using Peltafen.Compliance.Errors;

namespace Peltafen.Compliance.Tests
{
    [Collection("host")]
    public class ProviderTests
    {
        private readonly HostFixture _host;

        public ProviderTests(HostFixture host) => _host = host;

        /// <summary>
        /// Builds /api/services/app/Bribelix/{method}?{param}={value}, unwraps the body with
        /// HostFixture.Result and requires exactly one item, since Single throws on an empty list
        /// or on several items.
        /// </summary>
        private async Task<Newtonsoft.Json.Linq.JToken> Lookup(string method, string param, string value) =>
            (await HostFixture.Result(await _host.Client(HostFixture.AdminId).GetAsync($"/api/services/app/Bribelix/{method}?{param}={value}"))).Single();

        [Fact]
        public async Task Each_lookup_gives_the_providers_values_for_a_known_value()
        {
            var pri = await Lookup("GetPredictorIngresoList", "valPRI", "20123456789");
            var cmi = await Lookup("GetCMIList", "valCMI", "20123456789");
            var stb = await Lookup("GetSTBList", "valSTB", "30712345674");

            Assert.Equal(("ALTO", 1050000), ((string)pri["predictor"], (int)pri["seleccionado"]));
            Assert.Equal(("CMI-7", "B"), ((string)cmi["cmi"], (string)cmi["categoria"]));
            Assert.Equal(("1", "Normal"), ((string)stb["situacion"], (string)stb["descripcion"]));
            Assert.Null((string)pri["error"]);
        }

        [Fact]
        public async Task An_unknown_value_and_a_wrong_password_end_in_an_item_with_Error()
        {
            // "999" is not known to the provider, so the item carries an error naming
            // GetDataReferenceAsync and its cmi stays null.
            var unknown = await Lookup("GetCMIList", "valCMI", "999");
            Assert.Contains("GetDataReferenceAsync", (string)unknown["error"]);
            Assert.Null((string)unknown["cmi"]);

            // A wrong password makes the login step fail, and the error names LoginAsync; the
            // finally block restores the value so later tests can still log in.
            AppConfigurations.Configuration["ApiCheckOnePassword"] = "wrong";
            try
            {
                Assert.Contains("LoginAsync", (string)(await Lookup("GetSTBList", "valSTB", "20123456789"))["error"]);
            }
            finally { AppConfigurations.Configuration["ApiCheckOnePassword"] = "standin-pass"; }
        }

        [Fact]
        public async Task The_people_search_gives_matches_newest_first_and_a_bad_key_an_empty_list()
        {
            var people = await new RiesgoOnLineProcessService().GetPeopleListAsync("pérez", null);
            // The names are compared as an ordered sequence, so the test checks both which people
            // match and the order they come back in.
            Assert.Equal(new[] { "Pedro Pérez", "Ana Pérez Ruiz", "Juan Carlos Pérez" }, people.Select(p => p.Nombre));

            AppConfigurations.Configuration["RiesgoOnLineApiKey"] = "bad";
            try
            {
                Assert.Empty(await new RiesgoOnLineProcessService().GetPeopleListAsync("pérez", null));
                // Last() reads the error recorded by the failed search just above, which carries
                // the provider's message.
                Assert.Contains("apikey incorrecta", ErrorCollection.Recorded.Last().Message);
            }
            finally { AppConfigurations.Configuration["RiesgoOnLineApiKey"] = "standin-rol-key"; }
        }
    }
}
