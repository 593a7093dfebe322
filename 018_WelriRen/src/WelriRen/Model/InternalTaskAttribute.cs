
/*
 * Internal task attributes numbered from 10000. The two notification markers carry
 * SystemTaskAttribute, and the others carry a CssClass icon class.
 */
namespace WelriRen.Model
{
    public enum InternalTaskAttribute
    {
        [SystemTaskAttribute]
        ThreeDaysNotificationSend = 10000,

        [SystemTaskAttribute]
        OneDayNotificationSend = 10001,

        [CssClass("far fa-history")]
        RequiresChangelogEntry = 10010,

        [CssClass("far fa-user-secret")]
        OnlyVisibleToZensania = 10020,

        [CssClass("far fa-file-invoice-dollar")]
        RequiresBillingHourEntry = 10030,
    }
}
