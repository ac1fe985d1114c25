using System.Collections;
using UnityEngine;

/// <summary>
/// Applied to Transition objects to add a clickable highlighted copy of the object.
/// 
/// Lets player know that clicking on the region clicks through to the new scene,
/// rather than just adding a flashing cursor icon.
/// </summary>
[RequireComponent(typeof(ScreenObject))]
public class TransitionIcon : MonoBehaviour
{
	private ScreenObject myobject;
	private GameObject myIcon;
	
	/// <summary>
	/// CoRoutine that creates the icon object
	/// </summary>
	/// <returns>
	/// The transition icon.
	/// </returns>
	protected IEnumerator CreateTransitionIcon()
	{
		// Wait until the mouse cursor object is ready
		while (MouseCursor.Instance==null)
		{
			// Icon creation is delayed until the cursor exists, which may be several frames after
			// Awake.
			yield return new WaitForEndOfFrame();
		}
		GameObject go = MouseCursor.GetCursorIconCopy(myobject.CursorType);
		
		if (go==null)
		{
			Debug.LogWarning("Can't get icon copy for transition!",this);
			yield break;
		}
		go.transform.parent = transform;
		Vector3 pos = myobject.Center;
		
		Vector3 screenpos = SceneCamera.Instance.ToScreenSpace(pos);
		// The y passed to FromScreenSpace is the scene-space y, not the screen-space y.
		float ypos = pos.y;
		float xpos = screenpos.x;
		bool change = false;
		// Adjust for screen boundaries
		if (xpos < 50)
		{
			change = true;
			xpos = 50;
			SceneCamera.Instance.FromScreenSpace(ref xpos, ref ypos);
		}
		else if (xpos > Screen.width-50)
		{
			change = true;
			xpos = Screen.width-50;
			SceneCamera.Instance.FromScreenSpace(ref xpos, ref ypos);
		}
		if (change)
		{
			pos.x = xpos;
		}
		go.transform.position = pos;
		go.AddComponent<ScaleAnimator>();
		
		myIcon = go;
	}
	
	protected void Awake()
	{
		myobject = GetComponent<ScreenObject>();
		if (!GameMaster.DoTransitionIcons)
		{
			Destroy(this);
			return;
		}
		StartCoroutine(CreateTransitionIcon());
	}
	
	/// <summary>
	/// Call to force recreation of the icon object.  
	/// 
	/// Should be called whenever the sprite is changed.
	/// </summary>
	public void UpdateIcon()
	{
		if (myIcon!=null)
		{
			Destroy(myIcon);
		}
		StartCoroutine(CreateTransitionIcon());
	}
}
