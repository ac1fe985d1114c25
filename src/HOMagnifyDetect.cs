/*
 * Forwards clicks on the detector to the magnifier that HOMagnifier.Awake assigns.
 */
using UnityEngine;

public class HOMagnifyDetect : ScreenObject
{
    public HOMagnifier Magnifier;

    public override void OnMouseClick(Sprite sprite, float x, float y)
    {
        Magnifier.OnMouseClick(sprite, x, y);
    }
}
