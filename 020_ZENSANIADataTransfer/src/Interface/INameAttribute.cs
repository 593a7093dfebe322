/*
 * Contract for anything that exposes a read-only Name.
 */
namespace ZENSANIA.DataTransfer.Interface
{
    public interface INameAttribute
    {
        string Name { get; }
    }
}
