// Stand-in for the Unity engine's AndroidJavaClass (not Unity's code): the Android ad plugin it reaches is not rebuilt, so calls are accepted and do nothing.
namespace UnityEngine
{
    public class AndroidJavaClass
    {
        public AndroidJavaClass(string className)
        {
        }

        public void CallStatic(string methodName, params object[] args)
        {
        }
    }
}
