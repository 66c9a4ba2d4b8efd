/*
 * One file's stored bytes, a row of the SealFileData table.
 */
namespace SqliteData.Model
{
    public class SealFileDataModel
    {
        public string FileId { get; set; }
        public byte[] FileData { get; set; }
    }
}
