/*
 * Outcome of a modal: a cancel flag plus optional data and a type. The constructor is protected,
 * so results come only from the Cancel and Ok factories.
 */
using System;

namespace ZENSANIA.DataTransfer.DTO.Modal
{
    public class ModalResult
    {
        public bool Cancelled { get; }
        public object Data { get; }
        public Type DataType { get; }

        protected ModalResult(object data, Type resultType, bool cancelled)
        {
            Data = data;
            DataType = resultType;
            Cancelled = cancelled;
        }

        public static ModalResult Cancel() => new ModalResult(null, typeof(object), true);

        /// <summary>
        /// DataType stores the modalType argument, not typeof(T), so this overload leaves DataType
        /// null.
        /// </summary>
        public static ModalResult Ok<T>(T result) => Ok<T>(result, null);

        public static ModalResult Ok<T>(T result, Type modalType) => new ModalResult(result, modalType, false);
    }
}
