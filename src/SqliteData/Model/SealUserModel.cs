namespace SqliteData.Model
{
    public class SealUserModel
    {
        public string UserName { get; set; }
        public string UserPwd { get; set; }
        /// <summary>
        /// "1" logs in by the password dongle, "0" by password.
        /// </summary>
        public string UserRemark { get; set; }
    }
}
