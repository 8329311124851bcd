using UnityEngine;

public class DestroyOnLowEndDevice : MonoBehaviour {

    /// <summary>
    /// Low removes the object only on low-end devices; Mid removes it on low and mid devices.
    /// </summary>
    public DevicePerformance destroyIfDeviceIsOfType = DevicePerformance.Mid;
	// Use this for initialization
	void Awake () {

        // Any other setting keeps the object on every device.
        if(destroyIfDeviceIsOfType == DevicePerformance.Low)
        {
            if(ConditionalCompile.DeviceRange == DevicePerformance.Low)
            {
                Destroy(gameObject);
            }
        }
        else if(destroyIfDeviceIsOfType == DevicePerformance.Mid)
        {
            if(ConditionalCompile.DeviceRange == DevicePerformance.Low || ConditionalCompile.DeviceRange == DevicePerformance.Mid)
            {
                Destroy(gameObject);//the rainbow animation doesn't work right and is mostly tested only for iPads
            }
        }
	}
}
