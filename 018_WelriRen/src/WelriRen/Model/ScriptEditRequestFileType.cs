/*
 * Script edit request file kinds valued 0, 10, 30, 40; no member takes 20.
 */
namespace WelriRen.Model
{
    public enum ScriptEditRequestFileType
    {
        ExternalFile = 0,

        ScriptExportExternalDll = 10,

        LbscFile = 30,
        LbseFile = 40,
    }
}
