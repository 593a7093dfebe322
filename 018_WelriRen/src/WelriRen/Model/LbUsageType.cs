/*
 * Kinds of Lb usage, numbered in tens from UserManual (10) to UnauthorizedUserManual (60).
 */
namespace WelriRen.Model
{
    public enum LbUsageType
    {
        UserManual = 10,
        ErrorReport = 20,
        AnalyticsLbStart = 30,
        DatabaseUsageAnalysis = 40,
        DatabaseLoginAnalysis = 50,
        UnauthorizedUserManual = 60,
    }
}
