/*
 * Answers every account request with the same fixed result: each override waits the inherited
 * m_nAsyncDelay, then passes the callback a result whose code is 2 and whose result object is an
 * empty string. No mail, password, device data or serial number is read, so any input gives the
 * same outcome. The methods are async void, so callers cannot await them and learn of completion
 * only through the callback.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;


namespace CommonComponent
{
    public class SteamAccountHandler : IAccountHandler
    {
        
        public override async void SigninByMailAsync(string mail, string pwd, AccountHelperCallBack ahCallBack, bool bKeepAccount = false)
        {
            // The wait makes the callback arrive after the call has already returned, the same
            // order that every other override here keeps.
            await Task.Delay(m_nAsyncDelay);
            DummyProcess(ahCallBack);
        }

        public override async void SigninByViveportUser(AccountHelperCallBack ahCallBack)
        {
            await Task.Delay(m_nAsyncDelay);
            DummyProcess(ahCallBack);
        }

        public override async void GetPublicIdAsync(AccountHelperCallBack ahCallBack)
        {
            await Task.Delay(m_nAsyncDelay);
            DummyProcess(ahCallBack);
        }

        public override async void RefreshAccessTokenAsync(AccountHelperCallBack ahCallBack)
        {
            await Task.Delay(m_nAsyncDelay);
            DummyProcess(ahCallBack);
        }

        /// <summary>
        /// This is the shared tail of every override. A null callback is skipped, so the result is
        /// then dropped and nothing else happens.
        /// </summary>
        protected void DummyProcess(AccountHelperCallBack ahCallBack)
        {
            AccountBaseResult accBase = new AccountBaseResult();
            // Every request reports code 2, so a caller branching on nResultCode sees this one
            // value whichever method ran.
            accBase.nResultCode = 2;
            accBase.SetResultObj("");
            if (ahCallBack != null)
            {
                ahCallBack(accBase);
            }
        }

        public override async void GetUserPaidTypeAsync(AccountHelperCallBack ahCallBack)
        {
            await Task.Delay(m_nAsyncDelay);
            DummyProcess(ahCallBack);
        }

        public override async void RegisterDeviceAsync(RegisterDeviceData regDeviceData, AccountHelperCallBack ahCallBack)
        {
            await Task.Delay(m_nAsyncDelay);
            DummyProcess(ahCallBack);
        }

        public override async void GetRegisterDeviceListAsync(AccountHelperCallBack ahCallBack)
        {
            await Task.Delay(m_nAsyncDelay);
            DummyProcess(ahCallBack);
        }

        public override async void IsDeviceValidAsync(string deviceSN, AccountHelperCallBack ahCallBack)
        {
            await Task.Delay(m_nAsyncDelay);
            DummyProcess(ahCallBack);
        }

        public override async void DeleteDeviceAsync(string deviceSN, AccountHelperCallBack ahCallBack)
        {
            await Task.Delay(m_nAsyncDelay);
            DummyProcess(ahCallBack);
        }

    }



}
