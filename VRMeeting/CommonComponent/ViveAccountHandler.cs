/*
 * Handles account sign-in, token refresh, profile and enterprise lookups, paid-type queries and
 * device registration over REST for two kinds of users: a mail or phone sign-in kept in
 * m_CurrentAccessToken and m_AccountProfile, and an externally signed-in user supplied by
 * ViveMagnetHelper and kept in m_ViveportLoginUser. m_bLastLoginByVieport, set by whichever
 * sign-in method ran last, sends later public-id, refresh, profile and organization work to one of
 * the two. Each public operation is async void, so results arrive only through the
 * AccountHelperCallBack as an AccountBaseResult in which code 1 means success. Force* methods
 * build a RestAPIData request and send it, and Parse* methods read sruCode and copy reply fields
 * into the shared state. Init must run first: it creates the file utility, reads the config that
 * picks domains or local mode, and restores the cached session, which successful operations write
 * back to disk.
 */
using UnityEngine;
using System;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Utilities;

using VRMeeting;
namespace CommonComponent
{
    public class ViveAccountHandler :IAccountHandler
	{
        /// <summary>
        /// Domain and client id fields start on production values and change only in ReadAccConfig;
        /// every request builder reads them when it runs, so the config choice applies to all
        /// requests made after Init.
        /// </summary>
        protected string m_AccountDomain = _PRD_AccountDomain;
        protected string m_ProfileDomain = _PRD_ProfileDomain;
		protected string m_ClientId = ViveRegisterApp.PRD_AccountClientId;
		protected string m_AccountViveportDomain = _PRD_AccountViveportDomain;
        protected string m_EnterpriseDomain = _PRD_EnterpriseDomain;
        /// <summary>
        /// Set from the config in ReadAccConfig; when true, both sign-in paths fetch organization
        /// info before the profile and, for enterprise users, start loading each organization's
        /// apps.
        /// </summary>
        protected bool m_bCheckEnterprise = false;

        // AccountService
        protected static readonly string _STG_AccountDomain = "https://account-stage.example/";
        protected static readonly string _STG_ProfileDomain = " https://account-profile-stage.example/";
        protected static readonly string _PRD_AccountDomain = "https://account.example/";
        protected static readonly string _PRD_ProfileDomain = "https://account-profile.example/";
		// AccountViveport
		protected static readonly string _PRD_AccountViveportDomain = "https://store-account.example/";
		protected static readonly string _PRD_EnterpriseDomain = "https://enterprise.example/";

		protected static readonly string _STG_AccountViveportDomain = "https://store-account-stage.example/";
		protected static readonly string _STG_EnterpriseDomain = "https://enterprise-stage.example/";

		/// <summary>
		/// Relative paths placed in RestAPIData.m_szApi while the matching domain goes in m_szUrl;
		/// the mail and phone sign-in paths are chosen from ParseAccount's result.
		/// </summary>
		protected static readonly string _EmailSignInAPI = "$SS$/Services/Accounts/v2/signin_with_email";
		protected static readonly string _EmailSignInAPINew = "SS/api/authentication/v1/email/sign-in";
		protected static readonly string _PhoneSignInAPI = "SS/api/authentication/v1/phone/sign-in";
        protected static readonly string _RefreshTokenAPIV1 = "$WS$/Services/OAuth/Token HTTP/1.1";
        protected static readonly string _RefreshTokenAPIV2 = "SS/api/oauth/v2/token/refresh-token";
        protected static readonly string _PublicIdAPI = "SS/api/user-identity/v1/user-id";
        protected static readonly string _ProfileAPI = "WS/Profiles/v3/Me";
        /// <summary>
        /// Query string appended to _ProfileAPI in ForceGetUserProfileAsync; ParseProfileOjbect
        /// reads the publicName, languageCode, location and id fields of the reply.
        /// </summary>
        protected static readonly string _ProfilePara = "?fields=id,firstName,languageCode,location,publicName";

		// Enterprise profile
		protected static readonly string _OrgInfoAPI = "api/organization-relationship/v1/organizations";
		/// <summary>
		/// Combined with a per-organization query string in ForceGetUserOrgApps and sent to
		/// m_EnterpriseDomain, while _OrgInfoAPI is sent to m_AccountViveportDomain.
		/// </summary>
		protected static readonly string _OrgAppAPI = "api/enterprisecontent/v1/contents/client";


        /// <summary>
        /// Set only by ReadAccConfig when the config names the local environment; once true,
        /// sign-in, public-id and refresh calls answer success without any request, expiry checks
        /// report not expired, and a missing save file yields a generated guest profile.
        /// </summary>
        protected bool m_bLocalEnvironment = false;
        protected LocalFileUtility m_localFileUtil = null;
        /// <summary>
        /// Fallback lifetime in seconds when a sign-in or refresh reply lacks an expiry field;
        /// 86400 becomes 86,400,000 ms before any buffer is taken off.
        /// </summary>
        protected readonly int _DefaultExpiredIn = 86400; // one day;
        /// <summary>
        /// Chooses between the encrypted and plain file names for both the account file and the
        /// external user's file, and is passed as the encrypt flag, so reads and writes always use
        /// the same name and mode.
        /// </summary>
        protected bool m_bEncryptFile = true;
        
        /// <summary>
        /// Supplies the externally signed-in users to the IsLastLoginExpired overloads and fresh
        /// tokens to RereshViveportUserToken.
        /// </summary>
        protected ViveMagnetHelper m_MagHelper;
        /// <summary>
        /// Snapshot read from disk in Init; the three-output IsLastLoginExpired compares its
        /// PublicId with the current external user to detect a change.
        /// </summary>
        protected AccountProfileSave m_SavedViveportUser;

        //public API authorization, user's role management
		protected string m_UserAPIDomain = ViveRegisterApp.UserApiDomain;

		protected static readonly string _UserRoleAPI = "api/meetingentrance/v1/user/role";
		protected static readonly string _UserGetDeviceAPI = "api/meetingentrance/v1/user/device";
		/// <summary>
		/// Field names shared by the device registration body and by ParseDeviceObject and
		/// ParseDeviceListObject, so changing one affects both the request and the parsing.
		/// </summary>
		protected static readonly string _KeySN = "sn";
		protected static readonly string _KeyName = "name";
		protected static readonly string _KeyType = "type";
		protected static readonly string _KeyCreatedAt = "created_at";
		protected static readonly string _KeyUpdatedAt = "updated_at";

		// Paid type parse
		protected ESyncPaidType m_eCurrentPaidType = ESyncPaidType.Unkown;
        protected ESyncPaidType m_eCfgPaidType = ESyncPaidType.Unkown;
		/// <summary>
		/// When true, GetUserPaidTypeAsync answers with m_eCfgPaidType and sends no request.
		/// </summary>
		protected bool m_bUseCfgPaidType = false;

        /// <summary>
        /// Order matters: the file utility must exist before the config and save files are read,
        /// and ReadAccConfig must run before ReadDataFromLocalFolder because m_bLocalEnvironment
        /// decides whether a missing save file produces a guest profile.
        /// </summary>
        public override void Init()
        {
            m_MagHelper = new ViveMagnetHelper();
            m_MagHelper.Init();
            m_localFileUtil = new LocalFileUtility(ViveRegisterApp.APP_DataFolderName);

            ReadAccConfig();
            ReadDataFromLocalFolder(m_bEncryptFile);
            m_SavedViveportUser = ReadViveportUserDataFromLocalFolder(m_bEncryptFile);
        }

        /// <summary>
        /// A usable account session means a non-empty access token plus a public name; sign-in
        /// reports 16 instead of 1 when this is false. Since ParseProfileOjbect puts _FakePbName in
        /// place of an empty name, false usually means the token is empty or the profile reply
        /// failed.
        /// </summary>
        protected bool IsProfileInfoComplete()
        {
            if (!string.IsNullOrEmpty(m_CurrentAccessToken) && !string.IsNullOrEmpty(m_AccountProfile.PublicName))
                return true;

            return false;
        }
        /// <summary>
        /// Same test applied to m_ViveportLoginUser, with a null user counting as incomplete;
        /// SigninByViveportUser uses it to choose between 1 and 16.
        /// </summary>
        protected bool IsViveportUserProfileComplete()
        {
            if (m_ViveportLoginUser == null)
                return false;

            if (!string.IsNullOrEmpty(m_ViveportLoginUser.AccessToken) && !string.IsNullOrEmpty(m_ViveportLoginUser.PublicName))
                return true;

            return false;
        }
        /// <summary>
        /// Empties the account profile, tokens and user id just before a mail sign-in request, so a
        /// failed attempt leaves no earlier session reachable through GetAccessToken or
        /// IsProfileInfoComplete.
        /// </summary>
        protected void ClearCurrentProfile()
        {
            m_AccountProfile.AccessToken = "";
            m_AccountProfile.Mail = "";
            m_AccountProfile.PublicId = "";
            m_AccountProfile.LanguageCode = "";
            m_AccountProfile.PublicName = "";
            m_AccountProfile.Location = "";
			m_AccountProfile.IsEnterpriseUser = false;


			m_CurrentAccessToken = "";
            m_CurrentRereshToken = "";
            m_CurrentUserId = "";
        }


        /// <summary>
        /// Classifies the input with three regex tests in order: mail, plus-prefixed digits, bare
        /// digits. Examples: "ab@c" matches the mail pattern; "+12345" gives NumberWithPlus;
        /// "12345" gives PureNumber; "a.b@c" fails all three because \w+ stops at the dot, so it
        /// falls back to Mail and logs the wrong-format message. NotDefined is returned only when a
        /// regex call throws.
        /// </summary>
        protected eInputAccountFormat ParseAccount(string szAccount)
        {
            string szFunc = "[ViveAccountHandler:ParseAccount]";
            eInputAccountFormat eFormat = eInputAccountFormat.NotDefined;

            

            // The mail pattern anchors only the start, so anything after the first word characters
            // and the @ is accepted; no further address validation happens here.
            string szMailPattern = @"^(\w+)@(\w*)";
            string szNumberPattern = @"^(\+)(\d+)$";
            string szPureNumberPattern = @"^(\d+)$"; 

            try
            {
                Match match = Regex.Match(szAccount, szMailPattern);
                if (match.Success)
                {
                    eFormat = eInputAccountFormat.Mail;
                    return eFormat;
                }


                match = Regex.Match(szAccount, szNumberPattern);

                if (match.Success)
                {
                    eFormat = eInputAccountFormat.NumberWithPlus;
                }
                else
                {
                    match = Regex.Match(szAccount, szPureNumberPattern);
                    if (match.Success)
                        eFormat = eInputAccountFormat.PureNumber;
                    else
                        eFormat = eInputAccountFormat.Mail;
                }
                    

                // match holds the last test run: on a plus number Groups[1] is the plus sign, on a
                // bare number it is the whole digit string, and on the fallback to Mail the match
                // has failed.
                if (match.Success)
                    Debug.LogFormat("{0} Try parse phone number, match {1}", szFunc, match.Groups[1]);
                else
                    Debug.LogFormat("{0} Try parse account, but get wrong format: {1}", szFunc, szAccount);

            }
            catch(Exception e)
            {
                Debug.LogErrorFormat("{0} Parse Account exception : {1}", szFunc, e.StackTrace.ToString());
            }

            return eFormat;
        }

        /// <summary>
        /// Sign in api
        /// Check: Email and phone naming convention.
        /// KeepInfo not to store password. 
        /// </summary>
        /// <param name="mail"></param>
        /// <param name="pwd"></param>
        public override async void SigninByMailAsync(string mail, string pwd, AccountHelperCallBack ahCallBack, bool KeepInfo = false)
        {
            string szFunc = "[ViveAccountHandler:SigninByMailAsync]";

            // Set before any await so ParseProfileOjbect and ParseOrgInfoOjbect write into
            // m_AccountProfile rather than m_ViveportLoginUser, and so later public-id and refresh
            // calls take the account-token path.
            m_bLastLoginByVieport = false;

            // delay some time to let UI change
            await Task.Delay(m_nAsyncDelay);

            AccountBaseResult result = new AccountBaseResult();
            // Local environment skips input checks and the network and reports success with the
            // cached profile, which ReadDataFromLocalFolder may have filled with a guest identity.
            if (m_bLocalEnvironment)
            {
                
                result.nResultCode = 1;
                m_AccountProfile.KeepInfo = KeepInfo;
                result.SetResultObj(m_AccountProfile);
                ahCallBack?.Invoke(result);
                return;
            }

            Debug.LogFormat("{0} go ", szFunc);

			// check input mail and password
			if (string.IsNullOrEmpty(mail) || string.IsNullOrEmpty(pwd))
			{
				// Code 12 is the generic login failure, also used below for server codes 9 and 11.
				result.nResultCode = 12;
				result.szMsg = AccountBaseResult._DefaultLoginError;
				result.SetResultObj(m_AccountProfile);
				Debug.LogErrorFormat("{0} Input mail/pwd is empty! ", szFunc);
				ahCallBack?.Invoke(result);
				return;
			}
			RestAPIData apiData = new RestAPIData();
            // The account string is classified before any state is cleared, so a rejected bare
            // number (code 14) leaves the existing session untouched.
            eInputAccountFormat eFormat = ParseAccount(mail);
            JSONObject joPwd = null;

            bool bInputError = false;
            switch(eFormat)
            {
                case eInputAccountFormat.Mail:
                    joPwd = AccountAuthUtility.CreateEmailObject(m_ClientId, mail, pwd);
                    apiData.m_szApi = _EmailSignInAPINew;
                    break;
                case eInputAccountFormat.NumberWithPlus:
                    joPwd = AccountAuthUtility.CreatePhoneObject(m_ClientId, mail, pwd);
                    apiData.m_szApi = _PhoneSignInAPI;
                    break;
                case eInputAccountFormat.PureNumber:
                    result.nResultCode = 14;
                    result.szMsg = AccountBaseResult._DefaultPhoneNumberError;
                    result.SetResultObj(m_AccountProfile);
                    bInputError = true;
                    break;
                // NotDefined, returned only when ParseAccount threw, is handled like Mail.
                default:
                    joPwd = AccountAuthUtility.CreateEmailObject(m_ClientId, mail, pwd);
                    apiData.m_szApi = _EmailSignInAPINew;
                    break;
            }

            if (bInputError)
            {
                Debug.LogErrorFormat("{0} Input account is not valid ! ", szFunc);
                ahCallBack?.Invoke(result);
                return;
            }

            // Cleared only after the input passes the format check and right before the request.
            ClearCurrentProfile();

            apiData.m_szUrl = m_AccountDomain;
            apiData.m_joPayload = joPwd;
            apiData.m_nParseLevel = 2;

            SimpleRestAPIUtil apiUitil = new SimpleRestAPIUtil(apiData);

			// A null reply makes ParseSigninOjbect return false with nCode 2, which passes through
			// the mapping below as result 2.
			JSONObject jsSignInObj = await apiUitil.SendRequest();
            string szMsg = "Ok";
            int nCode = 1;
            // On success the parser has already stored the new tokens, expiry, mail and account
            // id; on failure nCode carries the server code mapped below.
            if (ParseSigninOjbect(jsSignInObj, out szMsg, out nCode))
            {
				// Organization info is fetched before the profile so IsEnterpriseUser and OrgList
				// are set before the callback; the per-organization app lists are loaded by
				// GetUserAppsAsync started through Task.Factory.StartNew.
				if (m_bCheckEnterprise)
				{
					Debug.LogFormat("{0} Get user Org information.. ", szFunc);
					JSONObject jsOrgObj = await ForceGetUserOrgInfo();

					bool bOrgOk = ParseOrgInfoOjbect(jsOrgObj, out szMsg);
					if (bOrgOk && m_AccountProfile.IsEnterpriseUser)
						await Task.Factory.StartNew(async () => await GetUserAppsAsync());
				}

				Debug.LogFormat("{0} Sign in ok, try get profile.. ", szFunc);
                // The profile is requested with the token just stored in m_CurrentAccessToken; if
                // that token is empty the fetch returns null and the result becomes 16.
                JSONObject jsPofileObj = await ForceGetUserProfileAsync();
                ParseProfileOjbect(jsPofileObj, out szMsg);

                // 16 means sign-in succeeded but no usable token or public name resulted; only 1
                // triggers the save at the end.
                result.nResultCode = IsProfileInfoComplete() ? 1 : 16;

            }
            else    // Fail to sign in
            {
                szMsg = AccountBaseResult._DefaultLoginError;
                Debug.LogWarningFormat("{0} SignIn failed,--> nCode: {1} ", szFunc, nCode);
                //parse error code and return;
                switch (nCode)
                {
                    // Server codes map as follows: 9 and 11 become 12, 27 becomes 13, and 99 (from
                    // sruCode 2) or any other code passes through unchanged; for example a reply
                    // with code 27 yields result 13.
                    case 9: // invalid password
                        {
                            // Check unmatched phone number/email 
                            if(eFormat == eInputAccountFormat.PureNumber)
                            {
                                result.nResultCode = 14;
                                szMsg = AccountBaseResult._DefaultPhoneNumberError;
                            }
                            else
                                result.nResultCode = 12;
                        }
                        break;
                    case 11: // First login or Temporary password from admin
                        result.nResultCode = 12;
                        break;
                    case 27:    // sruCode 404  , Resource Not Found, can't find the mail
                        result.nResultCode = 13;
                        break;
                    default:
                        result.nResultCode = nCode;
                        break;

                }
            }

            // KeepInfo is recorded on every outcome, but only result 1 persists it, through
            // SaveDataToLocalFolderAsync, which runs fire-and-forget after the callback has
            // already been invoked.
            m_AccountProfile.KeepInfo = KeepInfo;

            result.szMsg = szMsg;
            result.SetResultObj(m_AccountProfile);
            ahCallBack?.Invoke(result);
            Debug.LogFormat("{0} end ", szFunc);

            if (result.nResultCode == 1)
                SaveDataToLocalFolderAsync(m_bEncryptFile);
        }

        /// <summary>
        /// By viveport user
        /// </summary>
        /// <param name="ahCallBack"></param>
        /// <returns></returns>
        public override async void SigninByViveportUser(AccountHelperCallBack ahCallBack)
        {
            string szFunc = "[ViveAccountHandler:SigninByViveportUser]";

            // No credentials are sent: this path relies on m_ViveportLoginUser having been filled
            // from ViveMagnetHelper by an IsLastLoginExpired overload, and the flag set here
            // routes later profile and organization parsing into that object.
            m_bLastLoginByVieport = true;

            // delay some time to let UI change
            await Task.Delay(m_nAsyncDelay);

            if (m_bLocalEnvironment)
            {
                AccountBaseResult localResult = new AccountBaseResult();
                localResult.nResultCode = 1;
                localResult.SetResultObj(m_AccountProfile);
                ahCallBack?.Invoke(localResult);
                return;
            }

            Debug.LogFormat("{0} go... ", szFunc);

            AccountBaseResult result = new AccountBaseResult();
			string szMsg;
			// Null means no externally signed-in user was found; result 2 with a fixed message is
			// returned and nothing is saved.
			if (m_ViveportLoginUser != null)
            {
				if (m_bCheckEnterprise)
				{
					Debug.LogFormat("{0} Get user Org information.. ", szFunc);
					// Passing the user's own token overrides the m_CurrentAccessToken default that
					// every Force* helper uses for a null argument.
					JSONObject jsOrgObj = await ForceGetUserOrgInfo(m_ViveportLoginUser.AccessToken);

					bool bOrgOk = ParseOrgInfoOjbect(jsOrgObj, out szMsg);
					if (bOrgOk && m_ViveportLoginUser.IsEnterpriseUser)
						await Task.Factory.StartNew(async () => await GetViveportUserAppsAsync());
				}

				Debug.LogFormat("{0} get profile.. ", szFunc);
                JSONObject jsPofileObj = await ForceGetUserProfileAsync(m_ViveportLoginUser.AccessToken);
                ParseProfileOjbect(jsPofileObj, out szMsg);

                // Completeness is judged on m_ViveportLoginUser, and that object, not
                // m_AccountProfile, is handed to the callback.
                result.nResultCode = IsViveportUserProfileComplete() ? 1 : 16;
            }
            else
            {
                Debug.LogWarningFormat("{0} No Viveport desktop/M user SignIn !!", szFunc);
                szMsg = "No Viveport desktop/M user SignIn !!";
                result.nResultCode = 2;
            }

            result.szMsg = szMsg;
            result.SetResultObj(m_ViveportLoginUser);
            ahCallBack?.Invoke(result);

            Debug.LogFormat("{0} end! ", szFunc);
            // Persisted to the external user's own file, and only on result 1.
            if (result.nResultCode == 1)
                SaveViveportUserDataAsync(m_bEncryptFile);
        }
        /// <summary>
        /// Returns true only when sruCode is 0, and a missing sruCode also reads as 0. sruCode 2
        /// gives nCode 99; any other value copies the reply's message and code, with 2 as the code
        /// default. Outputs start at the default login error and 2, so a null reply returns false
        /// with nCode 2.
        /// </summary>
        protected bool ParseSigninOjbect(JSONObject jsObj, out string msg, out int nCode)
        {
            string szFunc = "[ViveAccountHandler:ParseSigninOjbect]";
            msg = AccountBaseResult._DefaultLoginError;
            nCode = 2;

            bool bSuccess = false;
            if (jsObj == null)
            {
                Debug.LogErrorFormat("{0}, Null json object! ", szFunc);
                return false;
            }

            Debug.LogFormat("{0} start ", szFunc);

            int nSucess = 0;
            jsObj.GetField(out nSucess, "sruCode", 0);
            if (nSucess == 0)
            {
                // get access token.
                jsObj.GetField(out m_CurrentAccessToken, "accessToken", "");
                m_AccountProfile.AccessToken = m_CurrentAccessToken;

                jsObj.GetField(out m_CurrentRereshToken, "refreshToken", "");

                // get expired time;
                int nExpiredIn = 0;
                jsObj.GetField(out nExpiredIn, "expiresIn", _DefaultExpiredIn);
                // Expiry is kept in milliseconds, with the buffer taken off only when the lifetime
                // exceeds it. Example with a buffer of 300: expiresIn 86400 gives now +
                // 86,100,000; expiresIn 200 gives now + 200,000 with nothing removed.
                if (nExpiredIn > AccountAuthUtility.ExpriedTimeBuffer)
                {
                    m_nTokenExpiredTime = AccountAuthUtility.GetTimestamp() + (nExpiredIn - AccountAuthUtility.ExpriedTimeBuffer) * 1000;
                }
                else
                {
                    m_nTokenExpiredTime = AccountAuthUtility.GetTimestamp() + (nExpiredIn * 1000);
                }

                string szAcc;
                // The account block is optional; when it is absent, Mail keeps the empty value
                // left by ClearCurrentProfile and m_CurrentAccountId keeps its previous value.
                JSONObject account = jsObj.GetField("account");
                if (account != null)
                {
                    account.GetField(out szAcc, "emailAddress", "");
                    m_AccountProfile.Mail = szAcc;

                    account.GetField(out szAcc, "accountId", "");
                    m_CurrentAccountId = szAcc;
                }

                bSuccess = true;
            }
            else if (nSucess == 2)
            {
                msg = AccountBaseResult._DefaultLoginError;
                nCode = 99;
            }
            else
            {
                // The server message and code replace the defaults and feed the result-code
                // mapping in SigninByMailAsync.
                jsObj.GetField(out msg, "message", AccountBaseResult._DefaultLoginError);
                jsObj.GetField(out nCode, "code", 2);
                Debug.LogWarningFormat("{0} Rest api return sign object message: {1} ", szFunc, msg);

            }
            return bSuccess;
        }

        /// <summary>
        /// GET for the user id with the token in an AuthKey header; a null token argument means
        /// m_CurrentAccessToken. Unlike the profile and organization fetchers it does not stop on
        /// an empty token, so callers check that first.
        /// </summary>
        protected async Task<JSONObject> ForceGetPublicIdAsync(string szAccessToken = null)
        {
            string szFunc = "[ViveAccountHandlder:ForceGetPublicIdAsync]";
            Debug.LogFormat(" {0} In... ", szFunc);
            RestAPIData apiData = new RestAPIData();
            apiData.m_szUrl = m_AccountDomain;
            apiData.m_szApi = _PublicIdAPI;
            apiData.m_nParseLevel = 1;

            string szAcc = szAccessToken == null ? m_CurrentAccessToken : szAccessToken;

            Dictionary<string, string> tmpKeyVal = new Dictionary<string, string>();
            tmpKeyVal.Add("AuthKey", szAcc);
            apiData.m_HeaderKeyVal = tmpKeyVal;

            SimpleRestAPIUtil apiUitil = new SimpleRestAPIUtil(apiData, "GET");
            JSONObject jsObj = await apiUitil.SendRequest();
            return jsObj;
        }

        /// <summary>
        /// Cached lookup: the server is asked only while m_CurrentUserId is empty, and a newly
        /// parsed id is saved to disk. Result is 1 with the id, or 2 when there is no token or the
        /// id is still empty.
        /// </summary>
        public override async void GetPublicIdAsync(AccountHelperCallBack ahCallBack)
        {
            string szFunc = "[ViveAccountHandlder:GetPublicIdAsync]";

            await Task.Delay(m_nAsyncDelay);

            AccountBaseResult result = new AccountBaseResult();
            if (m_bLocalEnvironment)
            {
                result.nResultCode = 1;
                result.SetResultObj(m_CurrentUserId);
                ahCallBack?.Invoke(result);
                return;
            }

            Debug.LogFormat(" {0} go... ", szFunc);
            // Viveport user
            if (m_bLastLoginByVieport)
            {
                // GetViveportUserPublicIdAsync invokes the callback itself, so returning here
                // keeps it from being called twice.
                GetViveportUserPublicIdAsync(ahCallBack);
                return;
            }

            if (string.IsNullOrEmpty(m_CurrentAccessToken))
            {
                result.nResultCode =2;
                result.szMsg = AccountBaseResult._DefaultPublicIdError;
                result.SetResultObj(null);
            }
            else
            {
                if (string.IsNullOrEmpty(m_CurrentUserId))
                {
                    JSONObject jsPidObj = await ForceGetPublicIdAsync();
                    bool bRet = ParsePIdOjbect(jsPidObj);
                    if (bRet)
                        SaveDataToLocalFolderAsync(m_bEncryptFile);
                }

                result.nResultCode = string.IsNullOrEmpty(m_CurrentUserId) ? 2 : 1;
                result.SetResultObj(m_CurrentUserId);
            }
            ahCallBack?.Invoke(result);
            Debug.LogFormat("{0} end! ", szFunc);
        }

        /// <summary>
        /// Same caching rule as GetPublicIdAsync but against m_ViveportLoginUser.PublicId and that
        /// user's token; result 1 also rewrites the external user's save file.
        /// </summary>
        protected async void GetViveportUserPublicIdAsync(AccountHelperCallBack ahCallBack)
        {
            string szFunc = "[ViveAccountHandlder:GetViveportUserPublicIdAsync]";
            await Task.Delay(m_nAsyncDelay);

            Debug.LogFormat("{0} go... ", szFunc);

            AccountBaseResult result = new AccountBaseResult();
            if (m_ViveportLoginUser == null || string.IsNullOrEmpty(m_ViveportLoginUser.AccessToken))
            {
                result.nResultCode = 2;
                result.szMsg = AccountBaseResult._DefaultNoViveportUserError;
                result.SetResultObj(null);
                Debug.LogWarningFormat("{0} No viveport user login! ", szFunc);
            }
            else
            {
                if (string.IsNullOrEmpty(m_ViveportLoginUser.PublicId))
                {
                    Debug.LogWarningFormat("{0} No public Id, forec to get Id..", szFunc);
                    JSONObject jsPidObj = await ForceGetPublicIdAsync(m_ViveportLoginUser.AccessToken);
                    ParsePIdOjbectforViveportUser(jsPidObj);

                }

                result.nResultCode = string.IsNullOrEmpty(m_ViveportLoginUser.PublicId) ? 2 : 1;
                result.SetResultObj(m_ViveportLoginUser.PublicId);
                
            }
            ahCallBack?.Invoke(result);
            Debug.LogFormat("{0} end! ", szFunc);
            if (result.nResultCode == 1)
                SaveViveportUserDataAsync(m_bEncryptFile);
        }

        /// <summary>
        /// Writes userId into both m_CurrentUserId and m_AccountProfile.PublicId even when it is
        /// empty, returning true only for a non-empty id; a null reply leaves both untouched.
        /// </summary>
        protected bool ParsePIdOjbect(JSONObject jsObj)
        {
            bool bSuccess = false;
            string szFunc = "[ViveAccountHandlder:ParsePIdOjbect]";
            if (jsObj != null)
            {
                jsObj.GetField(out m_CurrentUserId, "userId", "");
                m_AccountProfile.PublicId = m_CurrentUserId;
                Debug.LogFormat("{0},  Get userId:{1} ", szFunc, m_CurrentUserId);
                bSuccess = string.IsNullOrEmpty(m_CurrentUserId) ? false : true;
                
            }
            else
                Debug.LogFormat("{0}, Get null json(userId) object! ", szFunc);

            return bSuccess;
        }
        /// <summary>
        /// Stores userId into m_ViveportLoginUser.PublicId, so callers must ensure that user is not
        /// null; true only for a non-empty id.
        /// </summary>
        protected bool ParsePIdOjbectforViveportUser(JSONObject jsObj)
        {
            bool bSuccess = false;
            string szFunc = "[ViveAccountHandlder:ParsePIdOjbectforViveportUser]";
            if (jsObj != null)
            {
                string szPID;
                jsObj.GetField(out szPID, "userId", "");
                m_ViveportLoginUser.PublicId = szPID;
                Debug.LogFormat("{0},  Get userId:{1} ", szFunc, szPID);
                bSuccess = string.IsNullOrEmpty(szPID) ? false : true;

            }
            else
                Debug.LogFormat("{0}, Get null json(userId) object! ", szFunc);

            return bSuccess;
        }

        // user api to refresh token
        public override async void RefreshAccessTokenAsync(AccountHelperCallBack ahCallBack)
        {
            string szFunc = "[ViveAccountHandler:RefreshAccessTokenAsync]";
            Debug.LogFormat("{0} go ", szFunc);

            await Task.Delay(m_nAsyncDelay);

            AccountBaseResult result = new AccountBaseResult();
            if (m_bLocalEnvironment)
            {
                result.nResultCode = 1;
                result.SetResultObj(m_CurrentAccessToken);
                ahCallBack?.Invoke(result);
                return;
            }

            // Viveport user
            if (m_bLastLoginByVieport)
            {
                RereshViveportUserToken(ahCallBack);
                return;
            }

            long nNowTime = AccountAuthUtility.GetTimestamp();
            // Example: if the last attempt was 10,000 units ago and the period is larger than
            // that, the call is answered from the cached token.
            if ((nNowTime - m_nLastRefreshTime) < _RefreshTokenPeriod)
            {
                Debug.LogFormat("{0} Ignore this refresh token.. ", szFunc);
                result.nResultCode = 1;
                result.SetResultObj(m_CurrentAccessToken);
                ahCallBack?.Invoke(result);
                return;
            }
            m_nLastRefreshTime = AccountAuthUtility.GetTimestamp();
            if (!string.IsNullOrEmpty(m_CurrentRereshToken))
            {
                Debug.LogFormat("{0} Go refresh user token.. ", szFunc);
                RestAPIData apiData = new RestAPIData();
                apiData.m_szUrl = m_AccountDomain;
                apiData.m_szApi = _RefreshTokenAPIV2;

				// construct v2 api
				Dictionary<string, string> tmpDict = new Dictionary<string, string>();
				tmpDict.Add("grant_type", "refresh_token");
				tmpDict.Add("refresh_token", m_CurrentRereshToken);

				apiData.m_ContentKeyVal = tmpDict;

				SimpleRestAPIUtil apiUitil = new SimpleRestAPIUtil(apiData, "POST", eRestAPIContent.FormUrlEnocded);

				JSONObject jsObj = await apiUitil.SendRequest();
                int nCode;
                ParseRefreshOjbect(jsObj, out nCode);
                // Success depends only on whether an access token remains: an error reply clears
                // it, but a null reply or sruCode 2 leaves the previous token, so those also
                // report 1.
                result.nResultCode = string.IsNullOrEmpty(m_CurrentAccessToken) ? 2 : 1;
                result.SetResultObj(m_CurrentAccessToken);

            }
            else
            {
                result.nResultCode = 2;
                result.SetResultObj("");
                result.szMsg = AccountBaseResult._DefaultRefreshError;
                Debug.LogErrorFormat("{0} No refresh token to use.. ", szFunc);
            }

            ahCallBack?.Invoke(result);
			if (result.nResultCode == 1)
				SaveDataToLocalFolderAsync(m_bEncryptFile);

			Debug.LogFormat("{0} end! ", szFunc);
        }

        /// <summary>
        /// Synchronous: asks ViveMagnetHelper for a fresh token keyed by the user's PublicId and
        /// stores it on m_ViveportLoginUser; m_CurrentAccessToken and the save files are not
        /// touched.
        /// </summary>
        protected void RereshViveportUserToken(AccountHelperCallBack ahCallBack)
        {
            string szFunc = "[ViveAccountHandler:RereshViveportUserToken]";
            AccountBaseResult result = new AccountBaseResult();
            if (m_ViveportLoginUser == null)
            {
                result.nResultCode = 2;
                result.SetResultObj("");
                result.szMsg = AccountBaseResult._DefaultNoViveportUserError;
                Debug.LogWarningFormat("{0} No vivport user login! ", szFunc);
                if (ahCallBack != null)
                    ahCallBack(result);
                return;
            }

            Debug.LogFormat("{0} go... ", szFunc);
            string szToken;
            bool bValidToken = m_MagHelper.RefreshAccessToken(m_ViveportLoginUser.PublicId, out szToken);
            if (bValidToken)
            {
                result.nResultCode = 1;
                m_ViveportLoginUser.AccessToken = szToken;
                result.SetResultObj(m_ViveportLoginUser.AccessToken);
            }
            else
            {
                result.nResultCode = 2;
                result.SetResultObj("");
                result.szMsg = AccountBaseResult._DefaultRefreshError;
            }

            Debug.LogFormat("{0} end! ", szFunc);

            if (ahCallBack != null)
                ahCallBack(result);
        }

        /// <summary>
        /// Reads snake_case fields and keeps each old token when the reply leaves it out; expiry
        /// uses the same buffer rule as sign-in. nCode becomes 1 on sruCode 0, 99 on sruCode 2, and
        /// the reply's code otherwise, in which case the access token is cleared so the caller
        /// reports failure.
        /// </summary>
        protected void ParseRefreshOjbect(JSONObject jsObj, out int nCode)
        {
            string szFunc = "[ViveAccountHandler:ParseRefreshOjbect]";
            nCode = 2;
            if (jsObj != null)
            {
                int nSucess = 0;
                jsObj.GetField(out nSucess, "sruCode", 0);
                if (nSucess == 0)
                {
                    string szVal = null;

                    jsObj.GetField(out szVal, "access_token", "");
                    if (!string.IsNullOrEmpty(szVal)) // In case , exception, keep old key
                    {
                        m_CurrentAccessToken = szVal;
                        m_AccountProfile.AccessToken = szVal;
                    }

                    jsObj.GetField(out szVal, "refresh_token", "");
                    if (!string.IsNullOrEmpty(szVal))
                    {
                        m_CurrentRereshToken = szVal;
                    }

                    int nExpiredIn = 0;
                    jsObj.GetField(out nExpiredIn, "expires_in", _DefaultExpiredIn);
                    if (nExpiredIn > AccountAuthUtility.ExpriedTimeBuffer)
                    {
                        m_nTokenExpiredTime = AccountAuthUtility.GetTimestamp() + (nExpiredIn - AccountAuthUtility.ExpriedTimeBuffer) * 1000;
                    }
                    else
                    {
                        m_nTokenExpiredTime = AccountAuthUtility.GetTimestamp() + (nExpiredIn * 1000);
                    }
                    Debug.LogFormat("{0} Refresh token will be expirted at: {1}", szFunc, m_nTokenExpiredTime);

                    jsObj.GetField(out szVal, "account_id", "");
                    // account_id replaces m_CurrentAccountId only when present.
                    m_CurrentAccountId = !string.IsNullOrEmpty(szVal) ? szVal : m_CurrentAccountId;

                    nCode = 1;
                    
                }
                else if (nSucess == 2)
                    nCode = 99;
                else
                {
                    string szMsg = "";

                    jsObj.GetField(out szMsg, "msg", "NA");
                    jsObj.GetField(out nCode, "code", 2);
                    Debug.LogWarningFormat("{0} Rest api return refresh token: code:{1}  message: {2}. ", szFunc, nCode, szMsg);
                    m_CurrentAccessToken = "";
                }
            }
            else
                Debug.LogWarningFormat("{0} Get null(refresh) object!", szFunc);
        }

        // Get profile
        protected async Task<JSONObject> ForceGetUserProfileAsync(string szAccessToken = null)
        {
            string szFunc = "[ViveAccountHandler:ForceGetUserProfileAsync]";
            Debug.LogFormat("{0} go ", szFunc);

            RestAPIData apiData = new RestAPIData();
            apiData.m_szUrl = m_ProfileDomain;
            apiData.m_szApi = _ProfileAPI + _ProfilePara;
            apiData.m_nParseLevel = 1;

            string szAcc = szAccessToken == null ? m_CurrentAccessToken : szAccessToken;
            if (string.IsNullOrEmpty(szAcc))
                return null;
            Dictionary<string, string> tmpKeyVal = new Dictionary<string, string>();
            tmpKeyVal.Add("AuthKey", szAcc);
            apiData.m_HeaderKeyVal = tmpKeyVal;

            SimpleRestAPIUtil apiUitil = new SimpleRestAPIUtil(apiData, "GET");
            JSONObject jsObj = await apiUitil.SendRequest();
            return jsObj;
        }

        /// <summary>
        /// Works on whichever profile the last sign-in path selected. The profile is refetched only
        /// when PublicName or LanguageCode is empty, and afterwards code 16 means PublicName is
        /// still empty. Only the account path saves the refreshed profile, and only when parsing
        /// succeeded.
        /// </summary>
        public async void GetUserProfileAsync(AccountHelperCallBack ahCallBack)
        {
            string szFunc = "[ViveAccountHandler:GetUserProfileAsync]";
            string szMsg = "OK";
            var tmpAccount = m_bLastLoginByVieport ? m_ViveportLoginUser : m_AccountProfile;

            AccountBaseResult result = new AccountBaseResult();
            if (tmpAccount == null)
            {
                result.nResultCode = 2;
                result.SetResultObj("");
                result.szMsg = AccountBaseResult._DefaultNoViveportUserError;
                Debug.LogWarningFormat("{0} No valid (viveport) account to get profile !!", szFunc);
                if (ahCallBack != null)
                    ahCallBack(result);
                return;
            }
            
            if (string.IsNullOrEmpty(tmpAccount.AccessToken))
            {
                result.nResultCode = 2;
                result.szMsg = AccountBaseResult._DefaultProfileError;
                result.SetResultObj(null);
                Debug.LogWarningFormat("{0} No access token to get profile!!", szFunc);
            }
            else
            {
                Debug.LogFormat("{0} Is by viveport user? {1} ", szFunc, m_bLastLoginByVieport);
                if (string.IsNullOrEmpty(tmpAccount.PublicName) || string.IsNullOrEmpty(tmpAccount.LanguageCode))
                {

                    Debug.LogWarningFormat("{0} No public name, forec to get profile.", szFunc);
                    // The UI delay applies only when a fetch is needed; a complete cached profile
                    // is answered at once.
                    await Task.Delay(m_nAsyncDelay);
                    JSONObject profile = await ForceGetUserProfileAsync(tmpAccount.AccessToken);
                    bool bPRet = ParseProfileOjbect(profile, out szMsg);
                    if (bPRet && !m_bLastLoginByVieport)
                        SaveDataToLocalFolderAsync(m_bEncryptFile);


                }

                result.nResultCode = string.IsNullOrEmpty(tmpAccount.PublicName) ? 16 : 1;
                result.szMsg = szMsg;
                result.SetResultObj(tmpAccount);
            }

            if (ahCallBack != null)
                ahCallBack(result);


            Debug.LogFormat("{0} end! ", szFunc);
        }

        /// <summary>
        /// The target profile is chosen by m_bLastLoginByVieport, so the flag must already match
        /// the current sign-in path. An empty publicName becomes _FakePbName, so any successful
        /// parse leaves PublicName non-empty. The profile id overwrites m_CurrentAccountId on
        /// either path, even when empty.
        /// </summary>
        protected bool ParseProfileOjbect(JSONObject jsObj, out string msg)
        {
            string szFunc = "[ViveAccountHandler:ParseProfileOjbect]";
            bool bSuccess = false;
            msg = AccountBaseResult._DefaultProfileError;

            if (jsObj != null)
            {
                int myKey = 0;
                jsObj.GetField(out myKey, "sruCode", 0);
                if (myKey == 0)
                {
                    AccountProfile acProfile = m_bLastLoginByVieport ? m_ViveportLoginUser : m_AccountProfile;
                    string szValue = null;

                    jsObj.GetField(out szValue, "publicName", "");
                    if (string.IsNullOrEmpty(szValue))
                    {
                        Debug.LogWarningFormat("{0} Public name is empty, use guest.. ", szFunc);
                        szValue = _FakePbName;
                    }
                    acProfile.PublicName = szValue;

                    jsObj.GetField(out szValue, "languageCode", "");
                    acProfile.LanguageCode = szValue;

                    jsObj.GetField(out szValue, "location", "");
                    Debug.LogFormat("{0} Get location: {1}", szFunc, szValue);
                    acProfile.Location = szValue;

                    jsObj.GetField(out szValue, "id", "");
                    m_CurrentAccountId = szValue;

                    msg = "Ok";
                    bSuccess = true;
                    Debug.LogFormat("{0} Parse profile end.", szFunc);
                }
                else
                {
                    // On failure the reply's message, or empty if absent, replaces the default
                    // profile error.
                    jsObj.GetField(out msg, "message", "");
                    Debug.LogWarningFormat("{0} Get profile object failed: {1}", szFunc, msg);
                }

            }
            else
            {
                Debug.LogWarningFormat("{0} get null profile object", szFunc);
            }
            return bSuccess;
        }

        // Save and read
        protected async void SaveDataToLocalFolderAsync(bool bEncrypt = false)
        {
            string szFunc = "[ViveAccountHandler:SaveDataToLocalFolderAsync]";

            string szFolder = m_localFileUtil.GetDefaultFolder();
            string szFileName = bEncrypt ? ViveRegisterApp.PID_SyncEncFile : ViveRegisterApp.PID_SyncFile;

            AccountProfileSave tmpSave = new AccountProfileSave();
            tmpSave.Mail = m_AccountProfile.Mail;
            tmpSave.PublicId = m_AccountProfile.PublicId;
            tmpSave.PublicName = m_AccountProfile.PublicName;
            tmpSave.KeepInfo = m_AccountProfile.KeepInfo;
            tmpSave.Location = m_AccountProfile.Location;

            if (m_bSaveAccToken)
            {
                tmpSave.Token = m_CurrentAccessToken;
                tmpSave.nExpiredTime = m_nTokenExpiredTime;
                tmpSave.RefreshToken = m_CurrentRereshToken;
            }
            else
            {
                tmpSave.Token = "";
                tmpSave.nExpiredTime = 0;
                tmpSave.RefreshToken = "";
            }

			tmpSave.IsEnterpriseUser = m_AccountProfile.IsEnterpriseUser;


			Debug.LogFormat("{0} Save local foder:{1}, {2} ", szFunc, szFolder, szFileName);
            await m_localFileUtil.SaveFileAsync(szFolder, szFileName, tmpSave, bEncrypt, eAESKeySize.KS256);
        }
        /// <summary>
        /// Writes a snapshot of m_ViveportLoginUser to its own file; null Mail and PublicName
        /// become empty strings and KeepInfo is always stored as false. The token block follows the
        /// same m_bSaveAccToken rule as the account file.
        /// </summary>
        protected async void SaveViveportUserDataAsync(bool bEncrypt = false)
        {
            string szFunc = "[ViveAccountHandler:SaveViveportLoginDataAsync]";

            string szFolder = m_localFileUtil.GetDefaultFolder();
            string szFileName = bEncrypt ? ViveRegisterApp.PID_ViveportEncFile : ViveRegisterApp.PID_ViveportFile;

            AccountProfileSave tmpSave = new AccountProfileSave();
            tmpSave.Mail = m_ViveportLoginUser.Mail == null ? "" : m_ViveportLoginUser.Mail;
            tmpSave.PublicId = m_ViveportLoginUser.PublicId;
            tmpSave.PublicName = m_ViveportLoginUser.PublicName == null ? "" : m_ViveportLoginUser.PublicName;
            tmpSave.KeepInfo = false;
            tmpSave.Location = m_ViveportLoginUser.Location;

            if (m_bSaveAccToken)
            {
                tmpSave.Token = m_CurrentAccessToken;
                tmpSave.nExpiredTime = m_nTokenExpiredTime;
                tmpSave.RefreshToken = m_CurrentRereshToken;
            }
            else
            {
                tmpSave.Token = "";
                tmpSave.nExpiredTime = 0;
                tmpSave.RefreshToken = "";
            }
			tmpSave.IsEnterpriseUser = m_ViveportLoginUser.IsEnterpriseUser;

            Debug.LogFormat("{0} Save local foder:{1}, {2} ", szFunc, szFolder, szFileName);
            await m_localFileUtil.SaveFileAsync(szFolder, szFileName, tmpSave, bEncrypt, eAESKeySize.KS256);
        }

        /// <summary>
        /// Synchronous counterpart used by SignOut so the cleared session is on disk before it
        /// returns; it writes the token fields whatever m_bSaveAccToken holds.
        /// </summary>
        protected void SaveDataToLocalFolder(bool bEncrypt = false)
        {
            string szFunc = "[ViveAccountHandler:SaveDataToLocalFolder]";

            string szFolder = m_localFileUtil.GetDefaultFolder();
            string szFileName = bEncrypt? ViveRegisterApp.PID_SyncEncFile: ViveRegisterApp.PID_SyncFile;

            AccountProfileSave tmpSave = new AccountProfileSave();
            tmpSave.Mail = m_AccountProfile.Mail;
            tmpSave.PublicId = m_AccountProfile.PublicId;
            tmpSave.PublicName = m_AccountProfile.PublicName;
            tmpSave.KeepInfo = m_AccountProfile.KeepInfo;
            tmpSave.Location = m_AccountProfile.Location;

            tmpSave.Token = m_CurrentAccessToken;
            tmpSave.nExpiredTime = m_nTokenExpiredTime;
            tmpSave.RefreshToken = m_CurrentRereshToken;

			tmpSave.IsEnterpriseUser = m_AccountProfile.IsEnterpriseUser;

			Debug.LogFormat("{0} Save local foder:{1}, {2} ", szFunc, szFolder, szFileName);
            m_localFileUtil.SaveFile(szFolder, szFileName, tmpSave, bEncrypt, eAESKeySize.KS256);
        }

        /// <summary>
        /// Restores the account session from disk. When m_bSaveAccToken is off, the stored expiry
        /// is forced to 0 so IsLastLoginExpired reports expired.
        /// </summary>
        protected void ReadDataFromLocalFolder(bool bEncrypt = false)
        {
            string szFunc = "[ViveAccountHandler:ReadDataFromLocalFolder]";

            string szFolder = m_localFileUtil.GetDefaultFolder();
            string szFileName = bEncrypt ? ViveRegisterApp.PID_SyncEncFile : ViveRegisterApp.PID_SyncFile;

            Debug.LogFormat("{0} Read local foder:{1}, {2} ", szFunc, szFolder, szFileName);
            byte[] data = m_localFileUtil.ReadFile(szFolder, szFileName,bEncrypt);
            AccountProfileSave tmpSave = null;
            if (data != null)
            {
                tmpSave = (AccountProfileSave)m_localFileUtil.DeSerialize(data);
                if (!m_bSaveAccToken)
                    tmpSave.nExpiredTime = 0;
            }
            else
                Debug.LogWarningFormat("{0} read PIDfile failed.", szFunc);

            if (tmpSave != null)
            {
                Debug.LogFormat("{0} PublicId: {1} ", szFunc, tmpSave.PublicId);
                Debug.LogFormat("{0} Location: {1} ", szFunc, tmpSave.Location);
                Debug.LogFormat("{0} keepInfo: {1}", szFunc, tmpSave.KeepInfo);
                Debug.LogFormat("{0} Expired: {1}", szFunc, tmpSave.nExpiredTime);
                Debug.LogFormat("{0} Token: {1}", szFunc, string.IsNullOrEmpty(tmpSave.Token) ? "<empty>" : "<hidden>");

                // decide the newer one
                if (m_nTokenExpiredTime == 0)
                    m_nTokenExpiredTime = tmpSave.nExpiredTime;
                else if (m_nTokenExpiredTime < tmpSave.nExpiredTime)
                    m_nTokenExpiredTime = tmpSave.nExpiredTime;

                // The expiry kept is the later of the in-memory and saved values (0 and T gives T;
                // T1 below T2 gives T2), while the tokens and profile fields are always taken from
                // the file.
                m_CurrentRereshToken = tmpSave.RefreshToken;
                m_CurrentAccessToken = tmpSave.Token;

                m_CurrentUserId = tmpSave.PublicId;

                // cache account profile
                m_AccountProfile.Mail = tmpSave.Mail;
                m_AccountProfile.PublicName = tmpSave.PublicName;
                m_AccountProfile.KeepInfo = tmpSave.KeepInfo;
                m_AccountProfile.AccessToken = tmpSave.Token;
                m_AccountProfile.PublicId = tmpSave.PublicId;
                m_AccountProfile.Location = string.IsNullOrEmpty(tmpSave.Location) ? "" : tmpSave.Location;
				m_AccountProfile.IsEnterpriseUser = tmpSave.IsEnterpriseUser;
            }
            else
            {
                // With no save file in the local environment a guest identity is made: with S
                // whole seconds since the code's epoch seeding Random and a draw of 42, the id is
                // "S-42" and the name "Guest42", and the guest is marked as an enterprise user.
                if (m_bLocalEnvironment)
                {
                    double nDatetimeMilliseconds = (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
                    int nRand = new System.Random(((int)nDatetimeMilliseconds)).Next(1,10000);
                    m_CurrentUserId = ((int)nDatetimeMilliseconds).ToString() + "-" + nRand.ToString();
                    m_AccountProfile.PublicId = m_CurrentUserId;
                    m_AccountProfile.PublicName = "Guest" + nRand.ToString();
                    m_AccountProfile.Location = "";
					m_AccountProfile.IsEnterpriseUser = true;
				}
            }

        }

        /// <summary>
        /// Returns the stored snapshot of the external user, or null when the file cannot be read;
        /// Init keeps it only for change detection.
        /// </summary>
        protected AccountProfileSave ReadViveportUserDataFromLocalFolder(bool bEncrypt = false)
        {
			string szFunc = "[ViveAccountHandler:ReadViveportUserDataFromLocalFolder]";

			string szFolder = m_localFileUtil.GetDefaultFolder();
			string szFileName = bEncrypt ? ViveRegisterApp.PID_ViveportEncFile : ViveRegisterApp.PID_ViveportFile;

			Debug.LogFormat("{0} Read local foder:{1}, {2} ", szFunc, szFolder, szFileName);
			byte[] data = m_localFileUtil.ReadFile(szFolder, szFileName, bEncrypt);
			AccountProfileSave tmpSave = null;
			if (data != null)
			{
				tmpSave = (AccountProfileSave)m_localFileUtil.DeSerialize(data);
			}
			else
				Debug.LogWarningFormat("{0} read Viveport PIDfile failed.", szFunc);


            return tmpSave;
		}

        /// <summary>
        /// Compares the current timestamp with m_nTokenExpiredTime, so an expiry of 0 always reads
        /// as expired; the local environment never expires. acProfile is always m_AccountProfile.
        /// </summary>
        public override bool IsLastLoginExpired(out AccountProfile acProfile)
        {
            acProfile = m_AccountProfile;
            if (m_bLocalEnvironment)
                return false;

            if (AccountAuthUtility.GetTimestamp() > m_nTokenExpiredTime)
                return true;
            return false;
        }

        /// <summary>
        /// Also refreshes m_ViveportLoginUser from the first user ViveMagnetHelper reports, or null
        /// when none; the expiry result still concerns only the account-token session.
        /// </summary>
        public override bool IsLastLoginExpired(out List<AccountProfile> accProfiles, out AccountProfile viveportLoginUserProfile)
        {
            var list = m_MagHelper.GetViveportLoginUsers();
            viveportLoginUserProfile = (list.Count == 0) ? null : list[0];
            m_ViveportLoginUser = viveportLoginUserProfile;

            accProfiles = new List<AccountProfile>();
            accProfiles.Add(m_AccountProfile);

            if (m_bLocalEnvironment)
                return false;

            if (AccountAuthUtility.GetTimestamp() > m_nTokenExpiredTime)
                return true;
            return false;
        }

        public override bool IsLastLoginExpired(out List<AccountProfile> accProfiles, out AccountProfile viveportLoginUserProfile, out bool bViveportUserChanged)
        {
            var list = m_MagHelper.GetViveportLoginUsers();
            viveportLoginUserProfile = (list.Count == 0) ? null : list[0];
            m_ViveportLoginUser = viveportLoginUserProfile;

            accProfiles = new List<AccountProfile>();
            accProfiles.Add(m_AccountProfile);

            // Starts as changed and becomes false only when both the saved and current external
            // users exist with equal PublicId; with no saved file it stays true even for the same
            // user.
            bViveportUserChanged = true;

            if(m_SavedViveportUser != null && m_ViveportLoginUser!=null)
                bViveportUserChanged = m_ViveportLoginUser.PublicId.Equals(m_SavedViveportUser.PublicId) ? false : true;

            if (m_bLocalEnvironment)
                return false;

            if (AccountAuthUtility.GetTimestamp() > m_nTokenExpiredTime)
                return true;
            return false;
        }


        /// <summary>
        /// Same timestamp test, without the local-environment exemption.
        /// </summary>
        public override bool IsTokenExpired()
        {
            if (AccountAuthUtility.GetTimestamp() > m_nTokenExpiredTime)
                return true;
            return false;
        }

        /// <summary>
        /// Clears the tokens, expiry and account id, then writes the account file synchronously so
        /// mail, name and KeepInfo persist without a session, and removes the external user's save
        /// file.
        /// </summary>
        public override void SignOut()
        {
            Debug.LogFormat("{0} clear token.", "[ViveAccountHandler:SignOut]");

            m_CurrentAccessToken = "";
            m_CurrentRereshToken = "";
            m_nTokenExpiredTime = 0;
            m_CurrentAccountId = "";

            SaveDataToLocalFolder(m_bEncryptFile);
            if(m_bEncryptFile)
                m_localFileUtil.DeleteFile(ViveRegisterApp.PID_ViveportEncFile);
            else
                m_localFileUtil.DeleteFile(ViveRegisterApp.PID_ViveportFile);
        }

        /// <summary>
        /// Reads the JSON config; a missing file keeps the production defaults. The environment
        /// value selects production or staging domains and client id, local mode sets only
        /// m_bLocalEnvironment, and an unknown value keeps the defaults.
        /// </summary>
        protected void ReadAccConfig()
        {
            string szFile = ViveAccountCfg._FileName;
            JSONObject jsCfg = m_localFileUtil.ReadJsonTxtFile(szFile, 1);
            if (jsCfg != null)
            {
                string szVal = "";
                jsCfg.GetField(out szVal, ViveAccountCfg._AccountEnvironment, ViveAccountCfg._PRD_Environment);

                if (szVal.Equals(ViveAccountCfg._PRD_Environment))
                {
                    m_AccountDomain = _PRD_AccountDomain;
                    m_ProfileDomain = _PRD_ProfileDomain;
                    m_ClientId = ViveRegisterApp.PRD_AccountClientId;
                    m_AccountViveportDomain = _PRD_AccountViveportDomain;
                    m_EnterpriseDomain = _PRD_EnterpriseDomain;
                }
                else if (szVal.Equals(ViveAccountCfg._STG_Environment))
                {
                    m_AccountDomain = _STG_AccountDomain;
                    m_ProfileDomain = _STG_ProfileDomain;
					m_ClientId = ViveRegisterApp.STG_AccountClientId;
					m_AccountViveportDomain = _STG_AccountViveportDomain;
                    m_EnterpriseDomain = _STG_EnterpriseDomain;
				}
                else if (szVal.Equals(ViveAccountCfg._LOC_Environment))
                {
                    m_bLocalEnvironment = true;
                    Debug.LogWarningFormat("[ViveAccountHandler:ReadAccConfig] Set as local domain!");
                }
                else
                {
                    Debug.LogFormat("[ViveAccountHandler:ReadAccConfig] No matched account var, use code defined !!");
                }


                // Read after the environment switch so an explicit client id in the config
                // overrides the one chosen for the environment.
                string szClientId = "";
                jsCfg.GetField(out szClientId, ViveAccountCfg._ClientId, "");
                if (!string.IsNullOrEmpty(szClientId))
                    m_ClientId = szClientId;

                // Defaults to false when the key is absent, which skips all organization and app
                // lookups during sign-in.
                jsCfg.GetField(out m_bCheckEnterprise, ViveAccountCfg._KeyCheckEnterprise, false);

				// Read paid type config
				string szCfgPaidType;
				jsCfg.GetField(out szCfgPaidType, ViveAccountCfg._KeyPaidType, "");
				ParseCfgPaidType(szCfgPaidType);

				// Read BP env
				string szCfgBPEnv;
				// An empty or unmatched value leaves m_UserAPIDomain as it was.
				jsCfg.GetField(out szCfgBPEnv, ViveAccountCfg._BPEnvironment, "");
				SetBPEnvironment(szCfgBPEnv);
			}

            Debug.LogFormat("[ViveAccountHandler:ReadAccConfig] Final account domain: {0}", m_AccountDomain);

        }

		public override bool IsLocalEnvironment()
		{
			return m_bLocalEnvironment;
		}

		// enterprise account related
		protected async Task<JSONObject> ForceGetUserOrgInfo(string szAccessToken = null)
		{
			// Requests the user's organizations from m_AccountViveportDomain; returns null without
			// a request when no token is available.
			string szFunc = "[ViveAccountHandler:ForceGetUserOrgInfo]";
			Debug.LogFormat("{0} go ", szFunc);

			RestAPIData apiData = new RestAPIData();
			apiData.m_szUrl = m_AccountViveportDomain;
			apiData.m_szApi = _OrgInfoAPI;
			apiData.m_nParseLevel = 2;

			string szAcc = szAccessToken == null? m_CurrentAccessToken : szAccessToken;
			if (string.IsNullOrEmpty(szAcc))
				return null;

			Dictionary<string, string> tmpKeyVal = new Dictionary<string, string>();
			tmpKeyVal.Add("AuthKey", szAcc);
			apiData.m_HeaderKeyVal = tmpKeyVal;

			SimpleRestAPIUtil apiUitil = new SimpleRestAPIUtil(apiData, "GET");
			JSONObject jsObj = await apiUitil.SendRequest();
			return jsObj;
		}

		/// <summary>
		/// IsEnterpriseUser is reset to false first, then set true whenever the reply has an
		/// organizations field, even an empty one, and OrgList is rebuilt from scratch. Example:
		/// two entries give IsEnterpriseUser true and two EnterpriseOrgInfo items holding
		/// organizationId and name. Returns false for a null reply or non-zero sruCode; a reply
		/// without organizations returns true with IsEnterpriseUser false.
		/// </summary>
		protected bool ParseOrgInfoOjbect(JSONObject jsObj, out string msg)
		{
			string szFunc = "[ViveAccountHandler:ParseOrgInfoOjbect]";

			bool bSuccess = true;
			msg = AccountBaseResult._DefaultOrgInfoError;

			AccountProfile acProfile = m_bLastLoginByVieport ? m_ViveportLoginUser : m_AccountProfile;
			acProfile.IsEnterpriseUser = false;

            if (jsObj != null)
            {
                int myKey = 0;
                jsObj.GetField(out myKey, "sruCode", 0);

                if (myKey == 0)
                {
                    JSONObject tmpOrginfo = jsObj.GetField("organizations");
					if (tmpOrginfo != null)
					{
	                    var lOrgs = tmpOrginfo.list;

						acProfile.IsEnterpriseUser = true;
						acProfile.OrgList = new List<EnterpriseOrgInfo>();

						foreach (var joItem in lOrgs)
						{
							EnterpriseOrgInfo tmpInfo = new EnterpriseOrgInfo();

							string szValue;
							joItem.GetField(out szValue, "organizationId", "");
							tmpInfo.organizationId = szValue;

							joItem.GetField(out szValue, "name", "");
							tmpInfo.name = szValue;

							acProfile.OrgList.Add(tmpInfo);
                        }
					}

                    Debug.LogFormat("{0} Is enterpriseUser: {1}", szFunc, m_AccountProfile.IsEnterpriseUser);
                }
                else
                {
                    jsObj.GetField(out msg, "message", "");
                    Debug.LogWarningFormat("{0} Get Org object failed: {1}", szFunc, msg);
					bSuccess = false;
				}
            }
            else
            {
                Debug.LogWarningFormat("{0} get null Org object", szFunc);
				bSuccess = false;
			}
			return bSuccess;
		}
		/// <summary>
		/// Fetches apps for each organization in m_AccountProfile.OrgList one after another; the
		/// returned flag reflects only the last organization's parse, and is false when the list is
		/// null or empty.
		/// </summary>
		protected async Task<bool> GetUserAppsAsync()
		{
			bool bOk = false;

            await Task.Delay(10);

            string szFunc = "[ViveAccountHandler:GetUserAppsAsync]";
			Debug.LogFormat("{0} start.. ", szFunc);
			if (m_AccountProfile.OrgList == null	|| m_AccountProfile.OrgList.Count == 0)
			{
				Debug.LogWarningFormat("{0} User org list is empty! ", szFunc);
				return bOk;
			}

			string szMsg;
			foreach(var val in m_AccountProfile.OrgList)
			{
				string szOid = val.organizationId;
				Debug.LogFormat("{0} Get apps for Org: {1} ", szFunc, szOid);
				JSONObject tmpJs = await ForceGetUserOrgApps(szOid);
				bOk = ParseAppsInfoOjbect(tmpJs, out szMsg);
            }

			return bOk;
		}

		/// <summary>
		/// Same sequence for m_ViveportLoginUser, sending that user's token with each organization
		/// request.
		/// </summary>
		protected async Task<bool> GetViveportUserAppsAsync()
		{
			bool bOk = false;

            await Task.Delay(10);

            string szFunc = "[ViveAccountHandler:GetViveportUserAppsAsync]";
			Debug.LogFormat("{0} start.. ", szFunc);
			if (m_ViveportLoginUser.OrgList == null || m_ViveportLoginUser.OrgList.Count == 0)
			{
				Debug.LogWarningFormat("{0} User org list is empty! ", szFunc);
				return bOk;
			}

			string szMsg;
			foreach (var val in m_ViveportLoginUser.OrgList)
			{
				string szOid = val.organizationId;
				Debug.LogFormat("{0} Get apps for Org: {1} ", szFunc, szOid);
				JSONObject tmpJs = await ForceGetUserOrgApps(szOid, m_ViveportLoginUser.AccessToken);
				bOk = ParseAppsInfoOjbect(tmpJs, out szMsg);
			}

			return bOk;
		}

		protected async Task<JSONObject> ForceGetUserOrgApps(string szOrgId, string szAccessToken = null)
		{
			string szFunc = "[ViveAccountHandler:ForceGetUserOrgApps]";
			Debug.LogFormat("{0} Start.. ", szFunc);

			// Example: organization id "org1" gives the query "?oid=org1&size=5&from=0",
			// requesting the first page of five apps for that organization.
			string szParams = "?oid=" + szOrgId + "&size=5&from=0";
			RestAPIData apiData = new RestAPIData();
			apiData.m_szUrl = m_EnterpriseDomain;
			apiData.m_szApi = _OrgAppAPI + szParams;
			apiData.m_nParseLevel = 2;

			string szAcc = szAccessToken == null ? m_CurrentAccessToken : szAccessToken;
			if (string.IsNullOrEmpty(szAcc))
				return null;

			Dictionary<string, string> tmpKeyVal = new Dictionary<string, string>();
			tmpKeyVal.Add("AuthKey", szAcc);
			// A fixed User-Agent header is sent along with the AuthKey token for this service.
			tmpKeyVal.Add("User-Agent", "VIVEPORT-All-VIVESYNC/1.0 (BRARIBEX;All;Enterprise)");
			apiData.m_HeaderKeyVal = tmpKeyVal;

			SimpleRestAPIUtil apiUitil = new SimpleRestAPIUtil(apiData, "GET");
			JSONObject jsObj = await apiUitil.SendRequest();
			return jsObj;
		}

		/// <summary>
		/// Appends to AppList on the profile chosen by m_bLastLoginByVieport; the list is created
		/// only when null and not cleared here, so apps from several organizations gather in one
		/// list. A successful reply without apps returns true and adds nothing.
		/// </summary>
		protected bool ParseAppsInfoOjbect(JSONObject jsObj, out string msg)
		{
			string szFunc = "[ViveAccountHandler:ParseAppsInfoOjbect]";

			bool bSuccess = true;
			msg = AccountBaseResult._DefaultOrgInfoError;
			if (jsObj != null)
			{
				int myKey = 0;
				jsObj.GetField(out myKey, "sruCode", 0);

				if (myKey == 0)
				{
					AccountProfile acProfile = m_bLastLoginByVieport ? m_ViveportLoginUser : m_AccountProfile;

					int nTotal = 0;
					jsObj.GetField(out nTotal, "total", 0);

					JSONObject tmpAppInfo = jsObj.GetField("apps");
					if (tmpAppInfo != null)
					{
						if (acProfile.AppList == null)
							acProfile.AppList = new List<EnterpriseAppInfo>();

						var lApps = tmpAppInfo.list;
						foreach (var joItem in lApps)
						{
							EnterpriseAppInfo tmpInfo = new EnterpriseAppInfo();

							string szValue;
							joItem.GetField(out szValue, "id", "");
							tmpInfo.id = szValue;

							joItem.GetField(out szValue, "title", "");
							tmpInfo.title = szValue;

							acProfile.AppList.Add(tmpInfo);

							Debug.LogFormat("{0} Enterprise apps title: {1}", szFunc, szValue);
						}
					}
				}
				else
				{
					jsObj.GetField(out msg, "message", "");
					Debug.LogWarningFormat("{0} Get enterprise apps failed: {1}", szFunc, msg);
					bSuccess = false;
				}
			}
			else
			{
				Debug.LogWarningFormat("{0} get null enterprise apps object ", szFunc);
				bSuccess = false;
			}
			return bSuccess;
		}

		/// <summary>
		/// Token choice for paid-type and device requests: the external user's token when that path
		/// was last used and the user exists, otherwise m_CurrentAccessToken.
		/// </summary>
		public override string GetAccessToken()
		{
			if (m_bLastLoginByVieport && m_ViveportLoginUser != null)
				return m_ViveportLoginUser.AccessToken;

			return m_CurrentAccessToken;
		}

		/// <summary>
		/// Result 1 only when m_eCurrentPaidType is known after the request; because a failed or
		/// null reply leaves it unchanged, an earlier known type still yields 1.
		/// </summary>
		public override async void GetUserPaidTypeAsync(AccountHelperCallBack ahCallBack)
		{
			string szFunc = "[ViveAccountHandler:GetUserPaidTypeAsync]";
			// delay some time to let UI change
			await Task.Delay(m_nAsyncDelay);

			AccountBaseResult result = new AccountBaseResult();
			Debug.LogFormat(" {0} go... ", szFunc);
            if (m_bUseCfgPaidType)
            {
                result.nResultCode = 1;
                result.szMsg = "Success";
                result.SetResultObj(m_eCfgPaidType);
                ahCallBack?.Invoke(result);
                return;
            }

			string szAcc = GetAccessToken();
			if (string.IsNullOrEmpty(szAcc))
			{
				result.nResultCode = 2;
				result.szMsg = AccountBaseResult._DefaultPaidTypeError;
				result.SetResultObj(ESyncPaidType.Unkown);
			}
			else
			{
				JSONObject joPaidType = await ForceGetPaidTypeAsync(szAcc);
                string szMsg;
                int nCode;
                bool bParse = ParsePaidTypeOjbect(joPaidType, out szMsg, out nCode);
				result.nResultCode = m_eCurrentPaidType == ESyncPaidType.Unkown ? 2 : 1;
				result.szMsg = szMsg;
				result.SetResultObj(m_eCurrentPaidType);
			}

			ahCallBack?.Invoke(result);
			Debug.LogFormat("{0} end! ", szFunc);
		}

		protected async Task<JSONObject> ForceGetPaidTypeAsync(string szAccessToken = null)
		{
			string szFunc = "[ViveAccountHandlder:ForceGetPaidTypeAsync]";
			Debug.LogFormat(" {0} In... ", szFunc);
			RestAPIData apiData = new RestAPIData();
			apiData.m_szUrl = m_UserAPIDomain;
			apiData.m_szApi = _UserRoleAPI;
			apiData.m_nParseLevel = 2;

			string szAcc = szAccessToken == null ? m_CurrentAccessToken : szAccessToken;

			Dictionary<string, string> tmpKeyVal = new Dictionary<string, string>();
			tmpKeyVal.Add("AuthKey", szAcc);
			apiData.m_HeaderKeyVal = tmpKeyVal;

			SimpleRestAPIUtil apiUitil = new SimpleRestAPIUtil(apiData, "GET");
			JSONObject jsObj = await apiUitil.SendRequest();
			return jsObj;
		}

		/// <summary>
		/// sruCode 0, or absent, converts the reply's role through ConvertPaidType, and msg becomes
		/// the paid-type error when that yields Unkown. Otherwise msg and code come from the reply
		/// and false is returned; a null reply returns false with nCode 1.
		/// </summary>
		protected bool ParsePaidTypeOjbect(JSONObject jsObj, out string msg, out int nCode)
		{
			string szFunc = "[ViveAccountHandler:ParsePaidTypeOjbect]";
			bool bSuccess = true;
			msg = AccountBaseResult._DefaultLoginError;
			nCode = 1;

			if (jsObj == null)
			{
				bSuccess = false;
				Debug.LogFormat("{0},  Null json object! ", szFunc);
				return bSuccess;
			}

			Debug.LogFormat("{0} start ", szFunc);

			int nSucess = 0;
			jsObj.GetField(out nSucess, "sruCode", 0);

			if (nSucess == 0)
			{
				// get paid type.
				string szEncPaidType;
				jsObj.GetField(out szEncPaidType, "userId", "");
				jsObj.GetField(out szEncPaidType, "role", "");

				Debug.LogFormat("{0} Get user paid type: {1} ", szFunc, szEncPaidType);
				m_eCurrentPaidType = ConvertPaidType(szEncPaidType);
                msg = m_eCurrentPaidType == ESyncPaidType.Unkown ? AccountBaseResult._DefaultPaidTypeError : "Success.";
			}
			else
			{
                // parse message object
                jsObj.GetField(out msg, "msg", AccountBaseResult._DefaultPaidTypeError);
                jsObj.GetField(out nCode, "code", 2);
				Debug.LogFormat("{0} Get user paid type error: {1} ", szFunc, msg);
				bSuccess = false;
			}

			return bSuccess;
		}

		/// <summary>
		/// Exact, case-sensitive matching: "enterprise", "xr-suite" and "personal" map to their
		/// types, and both "free" and "lite" map to Free; "Enterprise", empty or null give Unkown.
		/// </summary>
		protected ESyncPaidType ConvertPaidType(string szPaidTypeEnc)
		{
			if (string.IsNullOrEmpty(szPaidTypeEnc))
				return ESyncPaidType.Unkown;

			ESyncPaidType tmpType;

			if (szPaidTypeEnc.Equals("enterprise"))
			{
				tmpType = ESyncPaidType.Enterprise;
			}
			else if (szPaidTypeEnc.Equals("xr-suite"))
			{
				tmpType = ESyncPaidType.XR_Suite;
			}
			else if (szPaidTypeEnc.Equals("free") || szPaidTypeEnc.Equals("lite"))
			{
				tmpType = ESyncPaidType.Free;
			}
			else if (szPaidTypeEnc.Equals("personal"))
			{
				tmpType = ESyncPaidType.Personal;
			}
			else
            {
				tmpType = ESyncPaidType.Unkown;
            }

			return tmpType;
		}


        protected void ParseCfgPaidType(string szPaidType)
        {
        }

		/// <summary>
		/// Maps the config value to one of six user API domains; an unmatched value, including the
		/// empty default from ReadAccConfig, keeps the current domain.
		/// </summary>
		protected void SetBPEnvironment(string szBPEnv)
		{
			if (szBPEnv.Equals(ViveAccountCfg._PRD_Environment))
			{
				m_UserAPIDomain = ViveRegisterApp.PRD_UserAPIDomain;
			}
			else if (szBPEnv.Equals(ViveAccountCfg._STG_Environment))
			{
				m_UserAPIDomain = ViveRegisterApp.STG_UserAPIDomain;
			}
			else if (szBPEnv.Equals(ViveAccountCfg._DEV_Environment))
			{
				m_UserAPIDomain = ViveRegisterApp.DEV_UserAPIDomain;
			}
			else if (szBPEnv.Equals(ViveAccountCfg._DEVK8S_Environment))
			{
				m_UserAPIDomain = ViveRegisterApp.DEVK8S_UserAPIDomain;
			}
			else if (szBPEnv.Equals(ViveAccountCfg._STGK8S_Environment))
			{
				m_UserAPIDomain = ViveRegisterApp.STGK8S_UserAPIDomain;
			}
			else if (szBPEnv.Equals(ViveAccountCfg._PRDK8S_Environment))
			{
				m_UserAPIDomain = ViveRegisterApp.PRDK8S_UserAPIDomain;
			}

			Debug.LogFormat("[ViveAccountHandler:SetBPEnvironment] Set user api domain:{0} ", m_UserAPIDomain);
		}

		// regist o regular device
		public override async void  RegisterDeviceAsync(RegisterDeviceData regDeviceData, AccountHelperCallBack ahCallBack)
		{
			// Registers a device using GetAccessToken; result 1 carries the RegisterDeviceData
			// parsed from the reply, and 2 covers a missing token or an unusable reply.
			string szFunc = "[ViveAccountHandler:GetUserRegisterDevice]";
			// delay some time to let UI change
			await Task.Delay(m_nAsyncDelay);
			Debug.LogFormat(" {0} go... ", szFunc);

			AccountBaseResult result = new AccountBaseResult();
			string szAcc = GetAccessToken();
			if (string.IsNullOrEmpty(szAcc))
			{
				result.nResultCode = 2;
				result.szMsg = AccountBaseResult._DefaultGetRegisterDeviceListError;
				result.SetResultObj(null);
			}
			else
			{
				JSONObject joDevice = await ForceRegisterDeviceAsync(regDeviceData, szAcc);
				string szMsg;
				int nCode;
				RegisterDeviceData tmpDevice = ParseDeviceObject(joDevice, out szMsg, out nCode);
				result.nResultCode = tmpDevice == null ? 2 : 1;
				result.szMsg = szMsg;
				result.SetResultObj(tmpDevice);
			}

			ahCallBack?.Invoke(result);
			Debug.LogFormat("{0} end! ", szFunc);
		}

		protected async Task<JSONObject> ForceRegisterDeviceAsync(RegisterDeviceData regDeviceData, string szAccessToken)
		{
			string szFunc = "[ViveAccountHandler:ForceRegisterDeviceAsync]";
			Debug.LogFormat("{0} go... ", szFunc);

			// The body holds the caller's SN and name, but the type always comes from
			// ViveRegisterApp.Type rather than regDeviceData.
			JSONObject joBody = new JSONObject();
			joBody.AddField(_KeySN, regDeviceData.SN);
			joBody.AddField(_KeyName, regDeviceData.Name);
			joBody.AddField(_KeyType, ViveRegisterApp.Type);

			RestAPIData apiData = new RestAPIData();
			apiData.m_szUrl = m_UserAPIDomain;
			apiData.m_szApi = _UserGetDeviceAPI;
			apiData.m_joPayload = joBody;
			apiData.m_nParseLevel = 2;

			Dictionary<string, string> tmpKeyVal = new Dictionary<string, string>();
			tmpKeyVal.Add("AuthKey", szAccessToken);
			apiData.m_HeaderKeyVal = tmpKeyVal;

			SimpleRestAPIUtil apiUitil = new SimpleRestAPIUtil(apiData, "POST");
			JSONObject jsObj = await apiUitil.SendRequest();

			Debug.LogFormat("{0} end! ", szFunc);
			return jsObj;
		}

		/// <summary>
		/// Unlike the sign-in parsers, a missing sruCode defaults to 1 and counts as failure. A
		/// device is returned only when sruCode is 0 and sn is non-empty; otherwise null, with msg
		/// and nCode from the reply on an error code.
		/// </summary>
		protected RegisterDeviceData ParseDeviceObject(JSONObject jsObj, out string msg, out int nCode)
		{
			string szFunc = "[ViveAccountHandler:ParseDeviceObject]";
			msg = AccountBaseResult._DefaultIsValidDeviceError;
			nCode = 2;

			RegisterDeviceData tmpRegDevice = null;
			if (jsObj == null)
			{
				Debug.LogFormat("{0},  Null json object! ", szFunc);
				return tmpRegDevice;
			}


			int nSucess;
			jsObj.GetField(out nSucess, "sruCode", 1);
			if (nSucess == 0)
			{
				string szValue;
				// get devie SN
				jsObj.GetField(out szValue, _KeySN, "");
				if (!string.IsNullOrEmpty(szValue))
				{
					tmpRegDevice = new RegisterDeviceData();
					tmpRegDevice.SN = szValue;

					jsObj.GetField(out szValue, _KeyName, "");
					tmpRegDevice.Name = szValue;

					jsObj.GetField(out szValue, _KeyType, "");
					tmpRegDevice.Type = szValue;

					jsObj.GetField(out szValue, _KeyCreatedAt, "");
					tmpRegDevice.CreatedTime = szValue;

					jsObj.GetField(out szValue, _KeyUpdatedAt, "");
					tmpRegDevice.UpdatedTime = szValue;

					nCode = 1;
					msg = "Success";
					Debug.LogFormat("{0} Get register device name: {1} type: {2}", szFunc, tmpRegDevice.Name, tmpRegDevice.Type);
				}
			}
			else
			{
				jsObj.GetField(out msg, "msg", AccountBaseResult._DefaultIsValidDeviceError);
				jsObj.GetField(out nCode, "code", 2);
				Debug.LogFormat("{0} Get register device error: {1} ", szFunc, msg);
			}

			return tmpRegDevice;
		}

		// GetRegisterDevice
		public override async void GetRegisterDeviceListAsync(AccountHelperCallBack ahCallBack)
		{
			// Result 1 whenever a list comes back, even one left empty by filtering; 2 only for a
			// missing token, no reply, an error sruCode or no list field.
			string szFunc = "[ViveAccountHandler:GetRegisterDeviceListAsync]";
			// delay some time to let UI change
			await Task.Delay(m_nAsyncDelay);
			Debug.LogFormat(" {0} go... ", szFunc);

			AccountBaseResult result = new AccountBaseResult();
			string szAcc = GetAccessToken();
			if (string.IsNullOrEmpty(szAcc))
			{
				result.nResultCode = 2;
				result.szMsg = AccountBaseResult._DefaultGetRegisterDeviceListError;
				result.SetResultObj(null);
			}
			else
			{
				JSONObject joDeviceList = await ForceGetDeviceListAsync(szAcc);
				string szMsg;
				int nCode;
				List<RegisterDeviceData> tmpDevice = ParseDeviceListObject(joDeviceList, out szMsg, out nCode);
				result.nResultCode = tmpDevice == null ? 2 : 1;
				result.szMsg = szMsg;
				result.SetResultObj(tmpDevice);
			}

			ahCallBack?.Invoke(result);
			Debug.LogFormat("{0} end! ", szFunc);
		}


		protected async Task<JSONObject> ForceGetDeviceListAsync(string szAccessToken)
		{
			string szFunc = "[ViveAccountHandlder:ForceGetDeviceListAsync]";
			Debug.LogFormat(" {0} go... ", szFunc);
			RestAPIData apiData = new RestAPIData();
			apiData.m_szUrl = m_UserAPIDomain;
			apiData.m_szApi = _UserGetDeviceAPI;
			apiData.m_nParseLevel = 1;

			Dictionary<string, string> tmpKeyVal = new Dictionary<string, string>();
			tmpKeyVal.Add("AuthKey", szAccessToken);
			apiData.m_HeaderKeyVal = tmpKeyVal;

			SimpleRestAPIUtil apiUitil = new SimpleRestAPIUtil(apiData, "GET");
			JSONObject jsObj = await apiUitil.SendRequest();

			Debug.LogFormat(" {0} end! ", szFunc);
			return jsObj;
		}


		/// <summary>
		/// Keeps only entries whose type equals ViveRegisterApp.Type and that have a non-empty sn.
		/// Example: three entries, one of another type and one without sn, give a list of one and
		/// nCode 1; if none survive, the list is empty while msg and nCode keep their error
		/// defaults.
		/// </summary>
		protected List<RegisterDeviceData> ParseDeviceListObject(JSONObject jsDeviceObj, out string msg, out int nCode)
		{
			msg = AccountBaseResult._DefaultGetRegisterDeviceListError;
			nCode = 2;

			string szFunc = "[ViveAccountHandler:ParseDeviceListObject]";

			List<RegisterDeviceData> tmpRegDevice = null;
			if (jsDeviceObj == null)
			{
				Debug.LogWarningFormat("{0} get null device object", szFunc);
				return tmpRegDevice;
			}

			int nSucess;
			jsDeviceObj.GetField(out nSucess, "sruCode", 1);
			if (nSucess == 0)
			{
				// RestAPIData.ExListKey names the field holding the array; without it null is
				// returned rather than an empty list.
				if (!jsDeviceObj.HasField(RestAPIData.ExListKey))
				{
					Debug.LogWarningFormat("{0} No register device list", szFunc);
					return tmpRegDevice;
				}

				var devicesCollect = jsDeviceObj.GetField(RestAPIData.ExListKey).list;
				Debug.LogFormat("{0} Get total register device count:{1}", szFunc, devicesCollect.Count);
				tmpRegDevice = new List<RegisterDeviceData>();

				foreach (var device in devicesCollect)
				{
					string szValue;
					device.GetField(out szValue, _KeyType, "");
					Debug.LogFormat("{0} Get register device app: {1} ", szFunc, szValue);
					if (!szValue.Equals(ViveRegisterApp.Type))
					{
						Debug.LogFormat("{0} Ignore this device due to app type!", szFunc);
						continue;
					}

					RegisterDeviceData tmpRegDev = new RegisterDeviceData();
					tmpRegDev.Type = szValue;
					// get devie SN
					device.GetField(out szValue, _KeySN, "");
					if (!string.IsNullOrEmpty(szValue))
					{
						tmpRegDev.SN = szValue;

						device.GetField(out szValue, _KeyName, "");
						tmpRegDev.Name = szValue;
						Debug.LogFormat("{0} Get register device name: {1} ", szFunc, tmpRegDev.Name);

						device.GetField(out szValue, _KeyCreatedAt, "");
						tmpRegDev.CreatedTime = szValue;

						device.GetField(out szValue, _KeyUpdatedAt, "");
						tmpRegDev.UpdatedTime = szValue;
                        tmpRegDevice.Add(tmpRegDev);

                        nCode = 1;
                        msg = "Success";
					}
				}
				Debug.LogFormat("{0} Valid devices count:{1}", szFunc, tmpRegDevice.Count);

			}
			else
			{
				jsDeviceObj.GetField(out msg, "msg", AccountBaseResult._DefaultGetRegisterDeviceListError);
				jsDeviceObj.GetField(out nCode, "code", 2);
				Debug.LogWarningFormat("{0} Get device object failed: {1}", szFunc, msg);
			}

			return tmpRegDevice;
		}





		// IsDeviceValid
		public override async void IsDeviceValidAsync(string deviceSN, AccountHelperCallBack ahCallBack)
		{
			// Looks up one device by app type and serial number using GetAccessToken.
			string szFunc = "[ViveAccountHandler:IsDeviceValidAsync]";
			// delay some time to let UI change
			await Task.Delay(m_nAsyncDelay);
			Debug.LogFormat(" {0} go... ", szFunc);

			AccountBaseResult result = new AccountBaseResult();
			string szAcc = GetAccessToken();
			if (string.IsNullOrEmpty(szAcc))
			{
				result.nResultCode = 2;
				result.szMsg = AccountBaseResult._DefaultIsValidDeviceError;
				result.SetResultObj(false);
			}
			else
			{
				JSONObject joSNObj = await ForceGetDeviceAsync(szAcc, deviceSN);
				string szMsg;
				int nCode;
				RegisterDeviceData tmpDevice = ParseDeviceObject(joSNObj, out szMsg, out nCode);
				if (tmpDevice == null)
				{
					// A failed lookup whose server code is 404 becomes result 15 with
					// _InvalidDeviceMsg; any other code, say 500, gives 2 with the parsed message.
					result.nResultCode = (nCode == 404) ? 15 : 2;
                    szMsg = (nCode == 404) ? AccountBaseResult._InvalidDeviceMsg : szMsg;
					result.SetResultObj(false);
				}
				else
				{
					result.nResultCode = 1;
					result.SetResultObj(true);
				}

				result.szMsg = szMsg;
				result.SetResultObj(tmpDevice);
			}

			ahCallBack?.Invoke(result);
			Debug.LogFormat("{0} end! ", szFunc);
		}

		protected async Task<JSONObject> ForceGetDeviceAsync(string szAccessToken, string szSN)
		{
			string szFunc = "[ViveAccountHandlder:ForceGetRegisterDeviceAsync]";
			Debug.LogFormat(" {0} go... ", szFunc);
			RestAPIData apiData = new RestAPIData();
			apiData.m_szUrl = m_UserAPIDomain;
			// Path example: serial "SN1" gives _UserGetDeviceAPI followed by "/",
			// ViveRegisterApp.Type, "/" and "SN1".
			apiData.m_szApi = _UserGetDeviceAPI + "/" + ViveRegisterApp.Type + "/" + szSN;
			apiData.m_nParseLevel = 1;

			Dictionary<string, string> tmpKeyVal = new Dictionary<string, string>();
			tmpKeyVal.Add("AuthKey", szAccessToken);
			apiData.m_HeaderKeyVal = tmpKeyVal;

			SimpleRestAPIUtil apiUitil = new SimpleRestAPIUtil(apiData, "GET");
			JSONObject jsObj = await apiUitil.SendRequest();

			Debug.LogFormat(" {0} end! ", szFunc);
			return jsObj;
		}

		// Delete device
		public override async void DeleteDeviceAsync(string deviceSN, AccountHelperCallBack ahCallBack)
		{
			// Starts without the UI delay the other public calls use; the result code and payload
			// both follow ParseDeleteObject's success flag.
			string szFunc = "[ViveAccountHandler:DeleteDeviceAsync]";
			Debug.LogFormat(" {0} go... ", szFunc);

			AccountBaseResult result = new AccountBaseResult();
			string szAcc = GetAccessToken();
			if (string.IsNullOrEmpty(szAcc))
			{
				result.nResultCode = 2;
				result.szMsg = AccountBaseResult._DefaultDeleteDeviceError;
				result.SetResultObj(false);
			}
			else
			{
				JSONObject joDelObj = await ForceDeleteDeviceAsync(szAcc, deviceSN);
				bool bSucess;
				string szMsg;
				int nCode;
				bSucess = ParseDeleteObject(joDelObj, out szMsg, out nCode);

				result.nResultCode = bSucess ? 1 : 2;
				result.szMsg = szMsg;
				result.SetResultObj(bSucess);
			}

			ahCallBack?.Invoke(result);
			Debug.LogFormat("{0} end! ", szFunc);
		}

		protected async Task<JSONObject> ForceDeleteDeviceAsync(string szAccessToken, string szSN)
		{
			string szFunc = "[ViveAccountHandlder:ForceDeleteDeviceAsync]";
			Debug.LogFormat(" {0} go delete SN:{1} ", szFunc, szSN);
			RestAPIData apiData = new RestAPIData();
			apiData.m_szUrl = m_UserAPIDomain;
			// Same path as ForceGetDeviceAsync, sent with the DELETE method.
			apiData.m_szApi = _UserGetDeviceAPI + "/" + ViveRegisterApp.Type + "/" + szSN;
			apiData.m_nParseLevel = 1;

			Dictionary<string, string> tmpKeyVal = new Dictionary<string, string>();
			tmpKeyVal.Add("AuthKey", szAccessToken);
			apiData.m_HeaderKeyVal = tmpKeyVal;

			SimpleRestAPIUtil apiUitil = new SimpleRestAPIUtil(apiData, "DELETE");
			JSONObject jsObj = await apiUitil.SendRequest();

			Debug.LogFormat(" {0} end! ", szFunc);
			return jsObj;
		}

		/// <summary>
		/// Success requires an explicit sruCode of 0, since a missing field defaults to 1; no body
		/// fields are read on success, and on failure msg and code come from the reply.
		/// </summary>
		protected bool ParseDeleteObject(JSONObject jsObj, out string msg, out int nCode)
		{
			string szFunc = "[ViveAccountHandler:ParseDeleteObject]";
			msg = AccountBaseResult._DefaultDeleteDeviceError;
			nCode = 2;

			bool bSuccess = false;
			if (jsObj == null)
			{
				Debug.LogFormat("{0},  Null json object! ", szFunc);
				return bSuccess;
			}

			int nSucess;
			jsObj.GetField(out nSucess, "sruCode", 1);

			if (nSucess == 0)
			{
				nCode = 1;
				msg = "Success";
				bSuccess = true;
			}
			else
			{
				// parse message object
				jsObj.GetField(out msg, "msg", AccountBaseResult._DefaultDeleteDeviceError);
				jsObj.GetField(out nCode, "code", 2);
				Debug.LogFormat("{0} Get register device error: {1} ", szFunc, msg);
			}

			return bSuccess;
		}
	}
}
