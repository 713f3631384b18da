using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>attached to Text can let the corresponding font will bundle with scene if they are in different bundle</summary>
[RequireComponent(typeof(Text))]
public class HoldReferenceFont: HoldReferenceIndirect
{
    public override void OnBeforeSerialize()
    {            
        // Re-read on every save, so a font changed on the Text is picked up automatically.
        tags = new Object[] { GetComponent<Text>().font };
        base.OnBeforeSerialize();
    }
}
