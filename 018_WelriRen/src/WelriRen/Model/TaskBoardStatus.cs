/*
 * Task board states New, Active and Done, valued 0, 10 and 20.
 */
namespace WelriRen.Model
{
    public enum TaskBoardStatus
    {
        New = 0,
        Active = 10,
        Done = 20,
    }
}
