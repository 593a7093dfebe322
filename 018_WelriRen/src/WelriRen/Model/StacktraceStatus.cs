/*
 * Stack trace states: Active is 0 and Archived sits apart at 99.
 */
namespace WelriRen.Model
{
    public enum StacktraceStatus
    {
        Active = 0,
        Archived = 99
    }
}
