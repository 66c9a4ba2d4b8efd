/*
 * One row of the Department table, as SealDataAccess reads it.
 */
namespace SqliteData.Model
{
    public class SealDepartmentModel
    {
        public string DepartmentName { get; set; }
    }
}
