namespace Peltafen.Compliance
{
    /// <summary>
    /// Tipos de usuario a los que se dirige un aviso.
    /// </summary>
    public static class UserIdentifierHelper
    {
        /// <summary>
        /// Los administradores del tenant (User.IsAdmin).
        /// </summary>
        public const string TYPE_ADMIN = "admin";
    }
}
