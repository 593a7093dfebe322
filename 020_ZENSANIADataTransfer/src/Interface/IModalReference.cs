/*
 * Handle to an open modal that exposes an awaitable result and can close it.
 */
using ZENSANIA.DataTransfer.DTO.Modal;
using System.Threading.Tasks;

namespace ZENSANIA.DataTransfer.Interface
{
    public interface IModalReference
    {
        Task<ModalResult> Result { get; }

        void Close();

        void Close(ModalResult result);
    }
}
