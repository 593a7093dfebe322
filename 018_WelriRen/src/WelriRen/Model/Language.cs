
/*
 * Supported languages with their culture codes; English is 0, so default(Language) is English.
 */
namespace WelriRen.Model
{
    public enum Language
    {
        [Code("en-GB")]
        English = 0,

        [Code("de-DE")]
        Deutsch = 1
    }
}
