namespace Peltafen.Compliance.BRIBELIX.SearchEngine.Clients
{
    /// <summary>
    /// Body of the provider's Login call; the names are the JSON keys the API takes.
    /// </summary>
    public class APILogin
    {
        public string identifier { get; set; }
        public string password { get; set; }
    }
}
