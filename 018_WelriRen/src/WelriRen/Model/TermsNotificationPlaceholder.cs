/*
 * Three terms field keys, valued 0 to 2 in declaration order.
 */
namespace WelriRen.Model
{
    public enum TermsNotificationPlaceholder
    {
        TermId = 0,
        Terms = 1,
        TranslationStatuses = 2
    }
}
