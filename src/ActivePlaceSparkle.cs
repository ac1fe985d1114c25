/*
 * Points out clickable places by moving an animated sparkle onto one clickable sprite at a time.
 * Update runs a cycle: while a target is shown it waits for the animation to stop, then Hide parks
 * the sparkle far below the view and starts a wait whose length depends on difficulty. When the
 * wait runs out the target is cleared, so the next frame picks a new one through NewTarget.
 * ShowObject skips any wait and shows the sparkle on the given object's first sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivePlaceSparkle : ScreenObject
{    
    protected override void Start()
    {
        base.Start();
        // The legacy Animation component on this object; stopping and playing it restarts the
        // sparkle from the beginning.
        myAni = animation;
        hudLayer = LayerMask.NameToLayer("HUD");
        zoomLayer =	LayerMask.NameToLayer("ZoomLayer");	
		Hide();
    }
	
	public void ShowObject(ScreenObject ob)
	{
		waiting = false;
		ShowOnSprite(ob.AllSprites[0]);
	}

    protected override void Update()
    {
        base.Update();
		
		// Hide runs every frame while loading or while any of these dialogs is open, which resets
		// waittimer each time, so the wait only starts counting once they close.
		if (GameMaster.LoadingScene || DiaryPage.IsActive
		 || PauseDialogue.IsActive || OptionsDialogue.IsActive)
		{
			Hide();
			return;
		}
		
		if (waiting)
		{
			waittimer -= Time.deltaTime;
			
			// At the end of the wait the current target becomes lastSprite, so NewTarget can avoid
			// picking the same sprite twice in a row.
			if (waittimer < 0f)
			{
				waiting = false;
				myAni.Stop();
				myAni.Play();
				lastSprite = activeSprite;
				activeSprite = null;
			}
			return;
		}
		
		// A target that was cleared or has been deactivated is replaced at once.
		if (activeSprite == null || !activeSprite.gameObject.activeInHierarchy)
		{
			NewTarget();			
			return;
		}

		// With a zoom open, a target outside the zoom layer is hidden; there is no return, so the
		// animation check below still runs this frame.
		if (GameMaster.CurrentZoom != null && activeSprite.gameObject.layer != zoomLayer)
		{
			Hide();
		}
		
		if (!myAni.isPlaying)
        {
            Hide();
            return;
        }
    }
	
	private void Hide()
	{
		// Casual waits half a second before the next target, Normal and Expert wait 100000
		// seconds, so on those the sparkle stays away until ShowObject clears waiting; any other
		// difficulty keeps 0.5.
		waittimer = 0.5f;
		switch(GameSettings.Difficulty)
		{
		case GameSettings.DifficultyType.Casual:
			waittimer = 0.5f;
			break;
		case GameSettings.DifficultyType.Normal:
			waittimer = 100000f;
			break;
		case GameSettings.DifficultyType.Expert:
			waittimer = 100000f;
			break;
		}
		waiting = true;
		myTrans.position = new Vector3(0f, -1000f, 0f);
	}

    private List<Sprite> Actives = new List<Sprite>();

    /// <summary>
    /// Candidates must be clickable, not named ZoomBack, not on the HUD layer, on the zoom layer
    /// while a zoom is open, and belong to a ScreenObject that is neither a Transition nor marked
    /// DontShowSparkle.
    /// </summary>
    private void NewTarget()
    {
        Actives.Clear();
        foreach (var s in SpriteManager.Instance.ActiveSprites)
        {
            if (!s.IsClickable) continue;

            if (s.name == "ZoomBack") continue;

            if (s.gameObject.layer != hudLayer)
            {
                if (GameMaster.CurrentZoom != null && s.gameObject.layer != zoomLayer) continue;

                ScreenObject so = Utils.GetScreenObject(s.transform);
                if (so == null) continue;

                if (so as Transition != null) continue;
                if (so.DontShowSparkle) continue;
                
                Actives.Add(s);
            }
        }
        
        // With no candidate the sparkle is parked but activeSprite stays null, so the next frame
        // searches again.
        if (Actives.Count == 0)
        {
            myTrans.position = new Vector3(0f, -1000f, 0f);
        }
        else if (Actives.Count == 1)
        {
            ShowOnSprite(Actives[0]);
        }
        else
        {
            // If the random pick is lastSprite, the next index is used, wrapping to 0; with 3
            // candidates and lastSprite at index 2, a pick of 2 becomes 0.
            int idx = UnityEngine.Random.Range(0, Actives.Count);
            Sprite s = Actives[idx];
            if (s == lastSprite)
            {
                idx++;
                if (idx >= Actives.Count) idx = 0;
                s = Actives[idx];
            }                        
            ShowOnSprite(s);
        }
    }

    private void ShowOnSprite(Sprite sp)
    {
        Vector3 pos = sp.Center;
        // Only x and y come from the sprite; z is fixed at 2.
        pos.z = 2.0f;
        myTrans.position = pos;
        myAni.Stop();
        myAni.Play();
        activeSprite = sp;
    }
	
    protected Sprite activeSprite;
	protected float waittimer;
	protected bool waiting;
	private Sprite lastSprite;
	private Animation myAni;
    private int hudLayer;
    private int zoomLayer;
}
