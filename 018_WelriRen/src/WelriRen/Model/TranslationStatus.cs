/*
 * Translation states from New (0) through Released (50) to Locked (60).
 */
namespace WelriRen.Model
{
    public enum TranslationStatus
    {
        New = 0,
        Modified = 10,
        NeedToBeChecked = 30,
        Released = 50,
        Locked = 60
    }
}
