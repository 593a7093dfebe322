/*
 * Kinds of stored files, numbered in tens except TaskHtmlDescription at 15, which sits beside
 * TaskDescription.
 */
namespace WelriRen.Model
{
    public enum FileType
    {
        TaskDescription = 10,
        TaskHtmlDescription = 15,
        TaskAttachment = 20,
        ProductIcon = 30,
        BillingDocument = 40,
        OplEntryDescription = 50,
        OplEntryAttachment = 60,
        CompanyAttachment = 70,
        CompanyActivityAttachment = 80,
    }
}
