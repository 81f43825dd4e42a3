// Stand-in for Unity Standard Assets' CrossPlatformInput: the namespace only, for MenuManager's using.
namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager { }
}
