/*
 * Holds the fixed strings used with an account configuration file: its name, the keys for the
 * account and business-profile environments, client id, enterprise check and paid type, and the
 * environment values those keys may hold. All are static readonly, so they are shared and never
 * reassigned after type initialization.
 */
namespace CommonComponent
{
    public class ViveAccountCfg {

        public ViveAccountCfg() {}

        /// <summary>
        /// Confiure file Name
        /// </summary>
        public static readonly string _FileName = "AccConfig.json";

        /// <summary>
        /// Account Evironment Key
        /// </summary>
        public static readonly string _AccountEnvironment = "AccountEnvironment";
        public static readonly string _PRD_Environment = "PRD";
        public static readonly string _STG_Environment = "STG";
        public static readonly string _LOC_Environment = "LOCAL";
        public static readonly string _ClientId = "ClientId";

        public static readonly string _KeyCheckEnterprise = "CheckEnterprise";
        public static readonly string _KeyPaidType = "PaidType";


        /// <summary>
        /// BusinessProfile Evironment Key
        /// </summary>
        public static readonly string _BPEnvironment = "BusinessProfileEnvironment";
        /// <summary>
        /// These four values go with the business-profile key, while PRD, STG and LOCAL above go
        /// with the account key.
        /// </summary>
        public static readonly string _DEV_Environment = "DEV";
        public static readonly string _DEVK8S_Environment = "DEVK8S";
        public static readonly string _STGK8S_Environment = "STGK8S";
        public static readonly string _PRDK8S_Environment = "PRDK8S";

    }

}
