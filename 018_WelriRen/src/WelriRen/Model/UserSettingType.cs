using System.Linq;

namespace WelriRen.Model
{
    /// <summary>
    /// MaskAdmin is 0, so a default or unset setting type reads as MaskAdmin, which only
    /// administrators may use.
    /// </summary>
    public enum UserSettingType
    {
        /// <summary>
        /// Mask admin is only usable by users with a administrator account
        /// </summary>
        MaskAdmin = 0,

        /// <summary>
        /// Ignore settings from customer in case of a administrator
        /// </summary>
        IgnoreCustomer = 10,

        /// <summary>
        /// Default values for workinghours eg. location, description
        /// </summary>
        WorkingHourDefaults = 20,

        /// <summary>
        /// Copy customer contacts to account
        /// </summary>
        CopyContactsToAccount = 30,

        /// <summary>
        /// Values from here on have no summary; keep gaps of ten so later settings fit between
        /// them.
        /// </summary>
        HolidayEntitlement = 40,

        TasksCustomers = 50,

        IgnoreOplDefinitions = 60,

        ActivityTemplates = 70
    }
}
