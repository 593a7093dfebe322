/*
 * Priorities Prio0 to Prio5 are valued 0 to 5; NoPriority sits apart at 99.
 */
namespace WelriRen.Model
{
    public enum UserPriority
    {
        Prio0 = 0,

        Prio1 = 1,

        Prio2 = 2,

        Prio3 = 3, // 3

        Prio4 = 4,

        Prio5 = 5,

        NoPriority = 99
    }
}
