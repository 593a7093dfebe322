/*
 * Internal Opl states: None as the zero default, and Deleted at 99.
 */
namespace WelriRen.Model
{
    public enum InternalOplStatus
    {
        None = 000,

        Deleted = 099
    }
}
