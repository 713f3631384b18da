// Stand-in for the OpenInstall Unity SDK (install attribution service): nothing to attribute here,
// so GetInstall answers once, at once, with empty channelCode and bindData.
using UnityEngine;

namespace io.openinstall.unity
{
    public class OpenInstallData
    {
        public string channelCode = "";
        public string bindData = "";
    }

    public class OpenInstall : MonoBehaviour
    {
        public delegate void InstallDelegate(OpenInstallData installData);

        bool initialized;

        public void Init(bool permission)
        {
            initialized = true;
            Debug.Log("OpenInstall.Init(" + permission + "): stand-in, no attribution service");
        }

        /// <summary>Calls back once with empty install data (s is the SDK's timeout in seconds).</summary>
        public void GetInstall(int s, InstallDelegate installDelegate)
        {
            if (!initialized) Debug.LogWarning("OpenInstall.GetInstall before Init");
            Debug.Log("OpenInstall.GetInstall(" + s + "): empty install data");
            installDelegate?.Invoke(new OpenInstallData());
        }
    }
}
