/*
 * Nine user group field keys valued 0 to 8 in declaration order, each written explicitly.
 */
namespace WelriRen.Model
{
    public enum UserGroupNotificationPlaceholder
    {
        Id = 0, // 0
        Name = 1, // 1
        Customer = 2, // 2
        ClaimGroups = 3, // 3
        Claims = 4, // 4
        CreatedDate = 5, // 5
        CreatedBy = 6, // 6
        ModifiedBy = 7, // 7
        ModifiedDate = 8, // 8
    }
}
