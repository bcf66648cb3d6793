/*
 * Reads a tenant's administrators, to whom batch evaluation notices are sent.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Abp.Domain.Repositories;
using Abp.Domain.Services;

namespace Peltafen.Compliance.Authorization.Users
{
    public class UserManager : DomainService
    {
        private readonly IRepository<User, long> _userRepository;

        public UserManager(IRepository<User, long> userRepository)
        {
            _userRepository = userRepository;
        }

        /// <summary>
        /// The tenant's admin users.
        /// </summary>
        public Task<List<User>> GetAdminsAsync(int tenantId)
        {
            // Host users have a null TenantId and never match; a tenant without admins gives an
            // empty list.
            return _userRepository.GetAllListAsync(u => u.TenantId == tenantId && u.IsAdmin);
        }
    }
}
