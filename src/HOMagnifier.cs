/*
 * A magnifier tool whose Detector object is active only while selected; any click, direct or
 * forwarded, shows zoom locations, shows a nothing-found bar when there are none, then passes on
 * to MyTool.
 */
using UnityEngine;

public class HOMagnifier : HOToolCursor
{
    public GameObject Detector;


    public override void Select()
    {
        Detector.SetActive(true);
    }

    protected override void Awake()
    {
        base.Awake();
        CopyMousePosition = false;
        Detector.GetComponent<HOMagnifyDetect>().Magnifier = this;
        Detector.SetActive(false);
    }

    public override void Deselect()
    {
        Detector.SetActive(false);
    }

    protected override void UpdateCursors()
    {
        base.UpdateCursors();
    }

    public override void OnMouseClick(Sprite sprite, float x, float y)
    {
        if (HOScreen.HOMaster.ShowZoomLocations() == 0)
        {
            // Show bar that nothing found
            GameMaster.ShowBlackBar(TextBase.GetText("HOSCREEN_02_F"));
        }
        MyTool.OnMouseClick(sprite, x, y);

    }
}
