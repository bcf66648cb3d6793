using Abp.Dependency;
using Microsoft.AspNetCore.Http;

namespace Peltafen.Compliance.BribelixModule.Settings
{
    /// <summary>
    /// Gives the path of a file of the app as the app serves it: under the request's path base
    /// when there is a request, unchanged otherwise.
    /// </summary>
    public class ContentUrlHelper : ITransientDependency
    {
        public IHttpContextAccessor HttpContextAccessor { get; set; }

        public string Content(string path)
        {
            return (HttpContextAccessor?.HttpContext?.Request.PathBase ?? PathString.Empty) + path;
        }
    }
}
