/*
 * Sections an event type can belong to, numbered 0 to 12 with no gaps. Leading zeros such as 008
 * are plain decimal in C#.
 */
namespace WelriRen.Model
{
    public enum EventTypeSection
    {
        System = 000,
        Error = 001,
        Task = 002,
        Admin = 003,
        Releases = 004,
        Documents = 005,
        Changelog = 006,
        BillingHours = 007,
        FunctionDocumentation = 008,
        ScriptRequests = 009,
        Contacts = 010,
        Opl = 011,
        BillingDocument = 012
    }
}
