/*
 * Dialog size choices from Auto (zero, the default) up to ExtraExtraLarge.
 */
namespace ZENSANIA.DataTransfer.DTO.Modal
{
    public enum DialogSize
    {
        Auto = 0,

        Small = 10,

        Medium = 20,

        Large = 30,

        ExtraLarge = 40,

        ExtraExtraLarge = 50,
    }
}
