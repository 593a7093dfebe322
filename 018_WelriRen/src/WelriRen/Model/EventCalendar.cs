/*
 * Names event calendars; Holiday, with value 10, is the only member.
 */
namespace WelriRen.Model
{
    public enum EventCalendar
    {
        Holiday = 10,
    }
}
