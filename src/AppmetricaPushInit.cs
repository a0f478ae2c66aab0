using UnityEngine;
#if appmetrica	
using Tapsi.Appmetrica;
#endif

public class AppmetricaPushInit : MonoBehaviour
{
    void Start()
    {
#if appmetrica
        TapsiAppmetrica.enableActivityAutoTracking();
#endif
    }
}
