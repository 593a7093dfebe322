/*
 * Placeholders for icon notifications, numbered consecutively from 0 to 7.
 */
namespace WelriRen.Model
{
    public enum IconNotificationPlaceholder
    {
        Id = 0,
        Name = 1,
        Description = 2,
        Status = 3,
        CreatedDate = 4,
        CreatedBy = 5,
        ModifiedBy = 6,
        ModifiedDate = 7
    }
}
