/*
 * A Unity component that initializes the SDK manager in Start and offers test methods that call
 * login and pay, logging each JSON text passed back to the callback.
 */
using Social;
using UnityEngine;

public class SDKTest : MonoBehaviour
{
    private void Awake()
    {
    }

    public void Test1()
    {
        GameDebug.Log("Test1");
        SDKManager.sdk.Login("huaweilogin", (jsonText => { GameDebug.Log("jsonText:" + jsonText); }));
    }

    public void Test2()
    {
        GameDebug.Log("Test2");
        SDKManager.sdk.Pay("huawei", "proId", "info", (jsonText => { GameDebug.Log("jsonText:" + jsonText); }));
    }


    private void Start()
    {
        // Test1 and Test2 should be called only after this Init has run.
        SDKManager.Init("Windows");
    }

    public void Loginin()
    {
    }
}
