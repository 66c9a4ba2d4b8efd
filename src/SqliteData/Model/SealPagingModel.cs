using System;

namespace SqliteData.Model
{
    /// <summary>
    /// The query's filters: an empty name matches every row, SignReason matches a part, and a
    /// date left null does not bound the sign time. CurrentIndex counts pages from 1.
    /// </summary>
    public class SealPagingModel
    {
        public int CurrentIndex { get; set; }
        public int PageSize { get; set; }
        public string SealType { get; set; }
        public string SealDepartment { get; set; }
        public string SignApplyer { get; set; }
        public string SignApprover { get; set; }
        public string SealOperator { get; set; }
        public string SignReason { get; set; }
        public DateTime? SignTimeBeginDate { get; set; }
        public DateTime? SignTimeEndDate { get; set; }
    }
}
