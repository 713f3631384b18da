/*
 * Receives the download and install progress callbacks from the ad SDK for an app that an ad
 * offers, and writes each one to the Unity log. A failed download goes to the log as an error and
 * the other events as plain messages.
 */
using FenvaDex.Union;
using UnityEngine;

namespace CSJ
{
    /// <summary>
    /// Download progress of the app that a download-type ad starts. Every event is only logged; no
    /// ActionManager handler is involved.
    /// </summary>
    public class AppDownloadListener : IAppDownloadListener
    {
        private CSJADManager adManager;

        public AppDownloadListener(CSJADManager adManager)
        {
            this.adManager = adManager;
        }

        public void OnIdle()
        {
            Debug.Log("下载未开始");
        }

        public void OnDownloadActive(long totalBytes, long currBytes, string fileName, string appName)
        {
            // Progress is logged as bytes so far over the total, so 512 of 2048 bytes appears as
            // 512/2048, followed by the file and app names.
            Debug.Log("下载中 " + currBytes + "/" + totalBytes + " 文件:" + fileName + " 应用:" + appName);
        }

        public void OnDownloadPaused(long totalBytes, long currBytes, string fileName, string appName)
        {
            Debug.Log("下载暂停 " + currBytes + "/" + totalBytes + " 文件:" + fileName + " 应用:" + appName);
        }

        public void OnDownloadFailed(long totalBytes, long currBytes, string fileName, string appName)
        {
            Debug.LogError("下载失败 " + currBytes + "/" + totalBytes + " 文件:" + fileName + " 应用:" + appName);
        }

        /// <summary>
        /// A finished download reports only the total byte count, since there is no partial count
        /// left to show.
        /// </summary>
        public void OnDownloadFinished(long totalBytes, string fileName, string appName)
        {
            Debug.Log("下载完成 " + totalBytes + " 文件:" + fileName + " 应用:" + appName);
        }

        public void OnInstalled(string fileName, string appName)
        {
            Debug.Log("安装完成 文件:" + fileName + " 应用:" + appName);
        }
    }
}
