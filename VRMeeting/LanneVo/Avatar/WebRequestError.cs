/*
 * A single-member enum, so RequestTimeout is value zero and also the default.
 */
namespace LanneVo.Avatar
{
    /// <summary>Errors WebRequestManager reports to a request's error callback by name.</summary>
    public enum WebRequestError
    {
        RequestTimeout
    }
}
