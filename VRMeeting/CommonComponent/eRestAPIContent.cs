/*
 * Body encodings a REST request can carry; Jason is 0, the default.
 */
namespace CommonComponent
{
    public enum eRestAPIContent
    {
        Jason,
        FormUrlEnocded,
        FormData,
    }
}
