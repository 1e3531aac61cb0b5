namespace FENRAVO.Common.APIService
{
    /// <summary>
    /// Where a back end is and how to reach it
    /// </summary>
    public class ServerSettings
    {
        public string ServerbaseAdress { get; }

        public string Key { get; }

        /// <summary>
        /// When null, the service asks the back end's version
        /// </summary>
        public bool? CanTranslateFileAsync { get; set; }

        public int? RequestMaxRawBodyLengthInKB { get; set; }

        public ServerSettings(string serverbaseAdress, string key)
        {
            ServerbaseAdress = serverbaseAdress;
            Key = key;
        }
    }
}
