/*
 * Nine script field keys valued 0 to 8 in declaration order; each value is explicit, so reordering
 * members keeps their numbers.
 */
namespace WelriRen.Model
{
    public enum ScriptNotificationPlaceholder
    {
        ScriptGuid = 0, // 0
        ScriptId = 1, // 1
        ScriptNames = 2, // 2
        Status = 3, // 3
        CreatedTime = 4, // 4
        Task = 5, // 5
        PeldetecUsername = 6, // 6
        PeldetecVersion = 7, // 7
        EspUsername = 8, // 8
    }
}
