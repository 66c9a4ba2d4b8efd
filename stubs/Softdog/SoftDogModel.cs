// Stand-in for Softdog.SoftDogModel, the data kept on the Softdog password dongle (a device).
namespace Softdog
{
    public class SoftDogModel
    {
        public string CorpName { get; set; }
        public string FixedPassword { get; set; }
        public string CorpId { get; set; }
        public string VariablePassword { get; set; }
    }
}
