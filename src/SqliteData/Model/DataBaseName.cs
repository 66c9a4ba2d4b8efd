/*
 * Names three databases, each with a distinct power-of-two value.
 */
namespace SqliteData.Model
{
    public enum DataBaseName
    {
        Seal =2,
        File =4,
        Other =8
    }
}
