/*
 * A full seal record as the SealNote table holds it; SealDataAccess.AddSealNote stores it together
 * with its files, while GetSealNote reads it back without them.
 */
namespace SqliteData.Model
{
    /// <summary>
    /// One use of a seal. SignTime and CreateTime hold the "s" pattern, yyyy-MM-ddTHH:mm:ss.
    /// </summary>
    public class SealNoteModel
    {
        public string NoteId { get; set; }
        public string SealType { get; set; }
        public string SealDepartment { get; set; }
        public string SignApplyer { get; set; }
        public string SignApprover { get; set; }
        public string SealOperator { get; set; }
        public int SignNumber { get; set; }
        public string SignFileName { get; set; }
        public string SignReason { get; set; }
        public string SignTime { get; set; }
        public string CreateTime { get; set; }

        public SealFileModel[] SealFiles { get; private set; }

        /// <summary>
        /// This is the only way to set SealFiles; AddSealNote treats an array that was never set as
        /// no files.
        /// </summary>
        public void SetSealFiles(SealFileModel[] files)
        {
            SealFiles = files;
        }
    }
}
