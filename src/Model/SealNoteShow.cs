/*
 * A query-grid row in which every field is text, SignNumber and SignTime included, whereas
 * SealNotePagingDataModel holds an int and a DateTime for them.
 */
namespace SealManamer.Model
{
    /// <summary>
    /// A row of the query grid in UCQuery.
    /// </summary>
    public class SealNoteShow
    {
        public string noteId { get; set; }
        public string SealType { get; set; }
        public string SealDepartment { get; set; }
        public string SealApplyer { get; set; }
        public string SealApprover { get; set; }
        public string SealOperator { get; set; }
        public string SignReason { get; set; }
        public string SignNumber { get; set; }
        public string SignTime { get; set; }
        public string Operator { get; set; }
    }
}
