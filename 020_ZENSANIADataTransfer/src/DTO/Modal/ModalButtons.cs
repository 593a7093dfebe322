/*
 * Modal dialog buttons numbered 0 to 5; the default value is Yes.
 */
namespace ZENSANIA.DataTransfer.DTO.Modal
{
    public enum ModalButtons
    {
        Yes = 0,

        No = 1,

        Okay = 2,

        Cancel = 3,

        Apply = 4,

        Close = 5,
    }
}
