/*
 * Release version states valued 10 to 40; the default 0 matches no member.
 */
namespace WelriRen.Model
{
    public enum ReleaseVersionStatus
    {
        New = 10,
        Testing = 20,
        TestFailed = 25,
        Released = 30,
        Error = 40
    }
}
