/*
 * One row of a record query, with SignTime parsed into a DateTime (DateTime.MinValue where the
 * column is NULL) and without the file name or creation time.
 */
using System;

namespace SqliteData.Model
{
    public class SealNotePagingDataModel
    {
        public string NoteId { get; set; }
        public string SealType { get; set; }
        public string SealDepartment { get; set; }
        public string SignApplyer { get; set; }
        public string SignApprover { get; set; }
        public string SealOperator { get; set; }
        public int SignNumber { get; set; }
        public string SignReason { get; set; }
        public DateTime SignTime { get; set; }
    }
}
