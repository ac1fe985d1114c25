/*
 * Stretches the object's local scale to follow the screen shape: Awake records the screen size,
 * and Update rescales only when that size changes or the AspectRatio setter flags a resize.
 */
using UnityEngine;

public class FullScreenPlane : MonoBehaviour {

	protected int screenWidth; 
	protected int screenHeight; 
	protected float _aspectRatio = 1f;
	protected bool doResize = true;

	public float AspectRatio 
	{
		get { return _aspectRatio; }
		set { _aspectRatio = value; doResize = true; }
	}

	void Awake () {
		screenWidth = Screen.width;
		screenHeight = Screen.height;
	}

	void Update () {

		if (Screen.width != screenWidth || Screen.height != screenHeight)
		{
			doResize = true;
		}
	
		if (doResize)
		{
            screenWidth = Screen.width;
            screenHeight = Screen.height;
            float camAR = (float)screenWidth / (float)screenHeight;

            // calc the difference between camera aspect and scaleratio
            float scaleRatio = camAR / _aspectRatio;

			// adjust scale in aspect axis to counter the difference
            Vector3 newScale = new Vector3(camAR, 1, scaleRatio);

            transform.localScale = newScale;

			doResize = false;
		}
	}
}
