/*
 * Event lifecycle states. C# reads 010 as decimal ten, and Deleted sits apart at 99.
 */
namespace WelriRen.Model
{
    public enum EventStatus
    {
        None = 000,

        AwaitingConfirmation = 010,

        Confirmed = 020,

        Cancelled = 030,

        Deleted = 099
    }
}
