/*
 * Request states step by ten up to 50, then Canceled, Impossible and Archived take 80, 90 and 100.
 */
namespace WelriRen.Model
{
    public enum ScriptEditRequestStatus
    {
        New = 0,
        Assigned = 10,
        InProgress = 20,
        EditingFinished = 30,
        ImportedAtCustomer = 40,
        TestedByCustomer = 50,
        Canceled = 80,
        Impossible = 90,
        Archived = 100
    }
}
