namespace ZENSANIA.DataTransfer.Interface
{
    /// <summary>
    /// Marks a class as a data transfer object that crosses process or file boundaries.
    /// </summary>
    public interface IDto
    {
    }
}
