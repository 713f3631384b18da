// Stand-in for the "Social" share/login SDK namespace. src only imports the namespace
// (SDKTest.cs: using Social;) and calls none of its members, so it holds one empty marker type.
namespace Social
{
    public static class SocialSDK { }
}
