/*
 * Map button that opens the map on click and plays a one-shot animation on hover by swapping three
 * sprites. Update moves one frame every 0.1 seconds, from map1 to map2 and then to map3. Playback
 * then stops, and map3 stays visible until the mouse leaves and restores map1.
 */
using UnityEngine;

public class MapButton : ScreenObject {
	protected Sprite Normal;
	protected Sprite Ani1;
	protected Sprite Ani2;

	private const float aniSpeed = 0.1f;
	private bool playAni = false;
	private float aniTimer = 0f;

	protected override void Start() {
		base.Start();
		Normal = GetSprite("map1", false);
		Ani1 = GetSprite("map2", false);
		Ani2 = GetSprite("map3", false);
		Ani1.Hidden = Ani2.Hidden = true;
	}

	public override void OnMouseClick(Sprite sprite, float x, float y) {
		GameMaster.ShowMap();
	}

	protected override void Update() {
		base.Update();
		if (playAni) {
			aniTimer -= Time.deltaTime;
			// aniTimer starts at 0, so the first step happens on the first frame after the hover
			// starts.
			if (aniTimer < 0f) {
				aniTimer = aniSpeed;
				if (!Normal.Hidden) {
					Normal.Hidden = true;
					Ani1.Hidden = false;
				} else if (!Ani1.Hidden) {
					Ani1.Hidden = true;
					Ani2.Hidden = false;
					playAni = false;
				}
			}
		}
	}

	public override void OnMouseEnter(Sprite sprite, float x, float y) {
		playAni = true;
		Normal.Hidden = false;
		Ani1.Hidden = true;
		Ani2.Hidden = true;
		base.OnMouseEnter(sprite, x, y);
	}
	public override void OnMouseExit(float x, float y) {
		Normal.Hidden = false;
		Ani1.Hidden = true;
		Ani2.Hidden = true;
		playAni = false;
		base.OnMouseExit(x, y);
	}
}
