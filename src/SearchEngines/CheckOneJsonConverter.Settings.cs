namespace Peltafen.Compliance.BribelixModule.SearchEngines
{
    internal partial class CheckOneJsonConverter
    {
        /// <summary>
        /// The same settings as CheckOneClient, so DocumentUrl comes from the app's configuration.
        /// </summary>
        public CheckOneClientSettings Settings { get; } = new CheckOneClientSettings();
    }
}
