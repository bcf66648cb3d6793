using Abp.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc;
using Peltafen.Compliance.Dto;
using Peltafen.Compliance.Storage;

namespace Peltafen.Compliance.Web.Controllers
{
    /// <summary>
    /// Gives back a file of the temp file cache (such as the checks export) by the FileDto the service
    /// returned: GET /File/DownloadTempFile?fileToken=...&amp;fileName=...&amp;fileType=...
    /// </summary>
    [Route("File/[action]")]
    public class FileController : AbpController
    {
        private readonly ITempFileCacheManager _tempFileCacheManager;

        public FileController(ITempFileCacheManager tempFileCacheManager)
        {
            _tempFileCacheManager = tempFileCacheManager;
        }

        [HttpGet]
        public IActionResult DownloadTempFile(FileDto file)
        {
            var bytes = _tempFileCacheManager.GetFile(file.FileToken);
            if (bytes == null)
                return NotFound();

            return File(bytes, file.FileType ?? "application/octet-stream", file.FileName);
        }
    }
}
