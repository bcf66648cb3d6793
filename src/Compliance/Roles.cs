namespace Peltafen.Compliance
{
    /// <summary>
    /// Nombres de roles. Los usuarios no guardan roles: el rol maestro es el de los administradores
    /// del tenant.
    /// </summary>
    public static class Roles
    {
        public const string MASTER_ROLE = "Master";
    }
}
