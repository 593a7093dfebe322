/*
 * Only Visibility (10) exists, so the default value 0 matches no member.
 */
namespace WelriRen.Model
{
    public enum UserGroupAssignmentType
    {
        Visibility = 10,
    }
}
