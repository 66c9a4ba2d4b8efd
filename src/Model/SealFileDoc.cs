namespace SealManamer.Model
{
    /// <summary>
    /// A row of the file grids in UCRegist and DeatilInfo.
    /// </summary>
    public class SealFileDoc
    {
        public string FileId { get; set; }
        public string FileName { get; set; }
        public string FileNameWithOutPath { get; set; }
        public string Suffix { get; set; }
        public string FileType { get; set; }
        public string Operator { get; set; }
        public string OperatorPreview { get; set; }
    }
}
