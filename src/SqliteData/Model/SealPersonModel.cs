/*
 * One row of the Person table, a person with a role code.
 */
namespace SqliteData.Model
{
    public class SealPersonModel
    {
        public string PersonId { get; set; }
        public string PersonName { get; set; }
        /// <summary>
        /// "1" applicant, "2" approver, "3" handler.
        /// </summary>
        public string PersonType { get; set; }
    }
}
