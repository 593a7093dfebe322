/*
 * Event handler delegate that returns a Task so callers can await it.
 */
using System.Threading.Tasks;

namespace ZENSANIA.DataTransfer.Model
{
    public delegate Task AsyncEventHandler<in TEventArgs>(object sender, TEventArgs e);
}
