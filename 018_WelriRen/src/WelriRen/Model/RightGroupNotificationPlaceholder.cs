/*
 * Seven right group field keys, valued 0 to 6 in declaration order, each written explicitly.
 */
namespace WelriRen.Model
{
    public enum RightGroupNotificationPlaceholder
    {
        Name = 0, // 0
        Description = 1, // 1
        Rights = 2, // 2
        CreatedDate = 3, // 3
        CreatedBy = 4, // 4
        ModifiedBy = 5, // 5
        ModifiedDate = 6, // 6
    }
}
