/*
 * Platform enumerations for GameAnalytics; only GAPlatform has a None member.
 */
namespace GameAnalyticsSDK
{
    public enum GAPlatform
    {
        None = 0,
        iOS = 1,
        Android = 2
    }

    public enum GAPlatformSignUp
    {
        iOS = 0,
        Android = 1
    }
}
