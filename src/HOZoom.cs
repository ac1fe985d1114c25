/*
 * Watches a zoom view's items each frame. Once all are taken and the trigger is still enabled, it
 * optionally schedules the zoom to close and disables the trigger.
 */
using UnityEngine;


[RequireComponent(typeof(ZoomView))]
public class HOZoom : MonoBehaviour
{
    /// <summary>
    /// True for an empty ZoomItems array.
    /// </summary>
    private bool AllTaken
    {
        get
        {
            foreach (HOItem item in ZoomItems)
            {
                if (!item.Taken) return false;
            }

            return true;
        }
    }

    public bool CloseZoomOnAllTaken;
    public ScreenObject ZoomTrigger;

    
    public HOItem[] ZoomItems;

    private void Awake()
    {
        // Includes inactive children.
        ZoomItems = this.GetComponentsInChildren<HOItem>(true);
    }
    private void CheckItems()
    {
        if (ZoomTrigger == null) return;

        if (!ZoomTrigger.IsEnabled) return;

        if (!AllTaken) return;
        
        if (this.CloseZoomOnAllTaken)
        {
            GameMaster.DelayedCloseZoom();
        }
        
        // Disabling the trigger makes later checks return early, so this runs only once.
        this.ZoomTrigger.IsEnabled = false;

    }

    private void Update()
    {
        CheckItems();
    }
}
