/*
 * Deactivates, and by default destroys, its game object during Awake when the running platform
 * matches the desktop group, the tablet group or any DisableForPlatforms entry, checked in that
 * order.
 */
using UnityEngine;

public class PlatformDisabler : MonoBehaviour
{
	public RuntimePlatform[] DisableForPlatforms;
    public bool DisableForDesktop;
    public bool DisableForTablets;
    public bool DestroyInsteadDisable = true;

    void DisableMe(){
        gameObject.SetActive(false);
        // Deactivating first hides the object at once, since Destroy only takes effect later in
        // the frame.
        if (DestroyInsteadDisable){
            GameObject.Destroy(gameObject);
        };
    }

	void Awake ()
	{
        if (DisableForDesktop){
            // Only the Windows editor counts as desktop here; other editors do not.
            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.WindowsEditor){
                this.DisableMe();
                return;
            }
        }
        if (DisableForTablets){
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android){
                this.DisableMe();
                return;
            }
        }
		foreach(RuntimePlatform platform in DisableForPlatforms)
		{
			if (Application.platform == platform)
			{
                this.DisableMe();
                break;
		    }
        }
    }
}
