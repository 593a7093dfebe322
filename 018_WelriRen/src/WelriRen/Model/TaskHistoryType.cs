using System.Threading.Tasks;

namespace WelriRen.Model
{
    /// <summary>
    /// PublicComment is 31, right next to Comment, so both comment kinds stay together when sorted
    /// by value.
    /// </summary>
    public enum TaskHistoryType
    {
        Create = 0,
        Modify = 10,
        StatusChange = 20,
        Comment = 30,
        PublicComment = 31,

        /// <summary>
        /// Task has been assigned to user
        /// </summary>
        Assign = 50
    }
}
