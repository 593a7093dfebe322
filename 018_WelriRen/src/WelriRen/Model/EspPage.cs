/*
 * Identifies pages by number, grouped by area: tasks 10–12, errors 20–25, changelog 40, billing
 * and hours 50–70 and 100, Opl 80–90.
 */
namespace WelriRen.Model
{
    public enum EspPage
    {
        CreateTask = 010,
        MyTasks = 011,
        DevelopmentTasks = 012,

        UploadErrorReport = 020,
        MyErrors = 021,
        DevelopmentErrors = 022,
        MyErrorReports = 025,
        Changelog = 040,

        BillingHours = 050,
        BillingDocuments = 060,
        WorkingHours = 070,

        Opl = 080,
        OplListsManagement = 090,

        BillingDocumentHours = 100,

        NotificationDashboard = 110
    }
}
