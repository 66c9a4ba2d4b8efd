/*
 * Holds one stored file's metadata and keeps its content object apart, attached only through
 * SetFileContent.
 */
namespace SqliteData.Model
{
    /// <summary>
    /// A file of a record. FileType "1" marks documents and "2" photos.
    /// </summary>
    public class SealFileModel
    {
        public string FileId { get; set; }
        public string NoteId { get; set; }
        public string FileName { get; set; }
        public int FileSize { get; set; }
        public string FileSuffix { get; set; }
        public string FileType { get; set; }
        public string CreateTime { get; set; }

        /// <summary>
        /// Stays null until SetFileContent is called, because the private setter lets code outside
        /// the class read this property but not assign it.
        /// </summary>
        public SealFileDataModel FileContent { get; private set; }

        public void SetFileContent(SealFileDataModel content)
        {
            FileContent = content;
        }
    }
}
