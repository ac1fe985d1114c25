/*
 * Marks a zoom location with a pulsing icon when MarkPosition is called.
 */
using UnityEngine;

public class HOZoomTrigger : MonoBehaviour
{
    protected Sprite ZoomEffect;
    private float showTimer;
    private float speed = 4.0f;


    public void MarkPosition()
    {
        this.ZoomEffect.Hidden = false;
        this.showTimer = 0;
    }
    private void Start()
    {
        // Start needs HOMaster's HUD, which HOScreen creates in its Awake.
        ZoomEffect = Sprite.CreateFromPackedTexture(HOScreen.HOMaster.HUD.ZoomIcon, this.transform.position, 200, 200);
        ZoomEffect.RecenterPivot();
        ZoomEffect.Hidden = true;
    }

    private void Update()
    {
        if (!ZoomEffect.Hidden)
        {
            showTimer += Time.deltaTime;

            // The scale swings between 0.5 and 1 with |sin|, whose period is π/4 ≈ 0.79 s at a
            // speed of 4. The icon hides after 2π/4 ≈ 1.57 s, which is two pulses.
            var scale = 0.5f + 0.5f * Mathf.Abs(Mathf.Sin(showTimer * speed));

            this.ZoomEffect.myTransform.localScale = new Vector3(scale, scale, 1);
            if (showTimer > 2 * Mathf.PI / speed)
            {
                ZoomEffect.Hidden = true;
            }
        }
    }
}
