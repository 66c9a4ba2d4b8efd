// Stand-in for Softdog.SoftdogDataProvider, the Softdog password dongle (a device). No dongle here:
// what is written to it is kept in the file Softdog.dat beside the program.
using System;
using System.IO;

namespace Softdog
{
    public class SoftdogDataProvider
    {
        private string dataPath;

        public void InitDataSource(string password)
        {
            dataPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Softdog.dat");
        }

        public void SetData(SoftDogModel model)
        {
            File.WriteAllLines(dataPath, new[] { model.CorpName, model.FixedPassword, model.CorpId, model.VariablePassword });
        }

        /// <summary>
        /// Before anything was written the fields are empty.
        /// </summary>
        public SoftDogModel GetData()
        {
            if (!File.Exists(dataPath))
                return new SoftDogModel() { CorpName = "", FixedPassword = "", CorpId = "", VariablePassword = "" };
            string[] lines = File.ReadAllLines(dataPath);
            return new SoftDogModel() { CorpName = lines[0], FixedPassword = lines[1], CorpId = lines[2], VariablePassword = lines[3] };
        }
    }
}
