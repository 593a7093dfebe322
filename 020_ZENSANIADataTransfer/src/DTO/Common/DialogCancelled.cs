/*
 * Dialog result whose constructor sets the inherited Cancelled flag to true.
 */
namespace ZENSANIA.DataTransfer.DTO.Common
{
    using System;

    [Serializable]
    public class DialogCancelled<T> : DialogResult<T>
    {
        public DialogCancelled()
        {
            Cancelled = true;
        }
    }
}
