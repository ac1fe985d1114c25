/*
 * Cursor animation that rewinds and stops on the first Update after being enabled. After that it
 * plays whenever any input button is down and it is not already playing.
 */
using UnityEngine;

public class MouseAnimatedCursor : MonoBehaviour {
	AnimatedSprite myAni;
	bool doRewind;

	/// <summary>
	/// Reports false when no AnimatedSprite child was found.
	/// </summary>
	public bool IsPlaying { get { return myAni == null ? false : myAni.Playing; } }

	void Awake() {
		myAni = GetComponentInChildren<AnimatedSprite>();
	}

	void OnEnable() {
		doRewind = true;
	}

	void Update() {
		if (doRewind) {
			doRewind = false;
			myAni.Rewind();
			myAni.Stop();
		}
		if (InputManager.Instance.AnyButton && !myAni.Playing)
			myAni.Play();
	}
}
