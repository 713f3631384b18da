/*
 * Each time the object is enabled, waits time seconds of unscaled real time, then destroys it when
 * destroyHide is Destroy and deactivates it otherwise.
 */
using System.Collections;
using UnityEngine;

public class SetTimeOutDestroy : MonoBehaviour
    {

    public DestroyHide destroyHide;

    public float time = 2;

    void OnEnable()
        {

        StartCoroutine(DestroyHideDelay());
    }

    IEnumerator DestroyHideDelay()
        {

        yield return new WaitForSecondsRealtime(time);

        if ( this != null && this.gameObject != null )
            {
            if (destroyHide == DestroyHide.Destroy )
                {
                // Destruction is skipped under a parent named UIPoolManager, and the object is
                // then left as it is.
                if ( this.transform.parent == null || this.transform.parent.name != "UIPoolManager" )
                    {
                    MyObject.Destroy(this.gameObject);
                    }
                }else
                {
                this.gameObject.SetActive(false);
                }
            }
    }
}
