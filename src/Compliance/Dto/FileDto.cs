namespace Peltafen.Compliance.Dto
{
    /// <summary>
    /// A file kept in the temp file cache; the host gives it back by its token.
    /// </summary>
    public class FileDto
    {
        public string FileName { get; set; }
        public string FileType { get; set; }
        public string FileToken { get; set; }
    }
}
