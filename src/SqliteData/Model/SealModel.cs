/*
 * One row of the Seal table, a seal's id and type.
 */
namespace SqliteData.Model
{
    public class SealModel
    {
        public string SealId { get; set; }
        public string SealType { get; set; }
    }
}
