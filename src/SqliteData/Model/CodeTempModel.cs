namespace SqliteData.Model
{
    /// <summary>
    /// A remembered choice; one value per key.
    /// </summary>
    public class CodeTempModel
    {
        public string CodeKey { get; set; }
        public string CodeValue { get; set; }
    }
}
