/*
 * Log entry kinds valued 0, 10 and 20; the default 0 is None.
 */
namespace WelriRen.Model
{
    public enum SystemLogType
    {
        None = 0,

        SqlScriptExecute = 10,

        CSharpScriptExecute = 20
    }
}
