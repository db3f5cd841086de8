/*
 * Account input formats; NotDefined is 0 and so the default value.
 */
namespace CommonComponent
{
    public enum eInputAccountFormat
    {
        NotDefined,
        Mail,
        NumberWithPlus,
        PureNumber,
    }
}
