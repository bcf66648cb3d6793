namespace Peltafen.Compliance.BRIBELIX.SearchEngine.Clients
{
    /// <summary>
    /// Answer of the provider's Login call: the bearer token for the other calls and its life in
    /// seconds.
    /// </summary>
    public class BRIBELIXLoginResponse
    {
        public string token { get; set; }
        public int expiresIn { get; set; }
    }
}
