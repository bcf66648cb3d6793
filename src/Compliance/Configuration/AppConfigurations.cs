using Microsoft.Extensions.Configuration;

namespace Peltafen.Compliance.Configuration
{
    /// <summary>
    /// The application's configuration (appsettings and environment), set by the host when it
    /// starts, for the clients that are created with new.
    /// </summary>
    public static class AppConfigurations
    {
        public static IConfiguration Configuration { get; set; } = new ConfigurationBuilder().Build();
    }
}
