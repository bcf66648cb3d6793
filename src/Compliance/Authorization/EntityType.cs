namespace Peltafen.Compliance.Authorization
{
    /// <summary>
    /// Who a change is made for: the ABP user id of the session (null when nobody is logged in).
    /// </summary>
    public class EntityType
    {
        public long? AbpUsersId { get; set; }
    }
}
