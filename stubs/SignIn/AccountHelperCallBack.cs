// Stand-in for the sign-in service (HTC account / Viveport sign-in behind CommonComponent.SocialManager): keeps the accounts it is given.
namespace CommonComponent
{
    public delegate void AccountHelperCallBack(AccountBaseResult result);
}
