/*
 * Shows one item of an IQTest question as a symbol sprite when IQTest has a texture for its text,
 * and as plain ScreenText otherwise. SetCenter places it in the Normal state, circling a spot near
 * the puzzle center. FlyToCenter or FlyAway then ends the question. Each fly state moves at
 * FlySpeed and deactivates the GameObject once timer passes its limit, so SetCenter must run again
 * before the icon is reused.
 */
using UnityEngine;

public class IQIcon : MonoBehaviour {

	private ScreenText TextIcon;
	protected string _text;
	public string Text { get {return _text;} set{ 
			_text = value;
			// A null prototype means IQTest has no symbol under this text, so the text itself is
			// shown; any previous sprite is destroyed first.
			PackedTexture prot = MasterTest.GetIconPrototype(value);


			if (SpriteIcon != null) {
				Destroy(SpriteIcon.gameObject);
			}

			if(prot == null) {
				TextIcon.Text = value;
			} else {
				TextIcon.Text = null;
				// The sprite sits one unit further along z and is parented to the icon, so it
				// follows the orbit.
				Vector3 pos = myTrans.position+new Vector3(0,0,1);
				SpriteIcon = Sprite.CreateFromPackedTexture(prot, pos, 0, 0);
				SpriteIcon.gameObject.layer = LayerMask.NameToLayer("HUD");
				SpriteIcon.RecenterPivot();
				SpriteIcon.myTransform.parent = transform;
				SpriteIcon.myTransform.position = pos;
			}
		}}

	private Sprite SpriteIcon;
	protected IQTest masterTest;

	private Transform myTrans;
	private float timer;
	private float AwayTimer = 2;
	private float InsideTimer = 1;
	private float FlySpeed = 1000;

	//Normal Stuff
	Vector3 CircleCenter;
	Vector3 CentralPosition;

	//Flying Away
	Vector3 FlyDirection;



	public bool IsActive {get{ return gameObject.activeSelf;} set{ gameObject.SetActive(value);}}

	protected IQTest MasterTest { get {
			if(masterTest == null) {
				masterTest = FindObjectOfType<IQTest>();
			}
			return masterTest;
		} }

	private void Awake()
	{
		TextIcon = GetComponent<ScreenText>();
		myTrans = transform;

		timer = UnityEngine.Random.Range(0,1000);
	}

	private IconState State;
	enum IconState {
		Normal,FlyingAway,FlyingInside
	}


	private void NormalUpdate()
	{
		timer += Time.deltaTime;

		// timer is the orbit angle in radians. At 5 rad/s a 5-unit circle takes about 1.26 s, and
		// timer 0 puts the icon 5 units above CentralPosition.
		float speed = timer*5;
		float distance = 5;
		Vector3 pos = new Vector3(distance*Mathf.Sin(speed),distance*Mathf.Cos(speed),0);
		myTrans.position = CentralPosition+pos;
	}

	private void AwayUpdate()
	{
		myTrans.position += FlyDirection*Time.deltaTime;
		timer += Time.deltaTime;
		if(timer > AwayTimer) {
			IsActive = false;
		}
	}

	private void InsideUpdate()
	{
		myTrans.position += FlyDirection*Time.deltaTime;
		timer += Time.deltaTime;

		// Shrinks twice as fast as the lifetime: with InsideTimer 1, timer 0.25 gives scale 0.5,
		// and the icon is invisible from 0.5 s until it deactivates at 1 s.
		float scale = 1-2*timer/InsideTimer;
		if(scale < 0) {
			scale = 0;
		}
		myTrans.localScale = new Vector3(scale,scale,scale);
		
		if(timer > InsideTimer) {
			IsActive = false;
		}
	}


	private void Update()
	{
		switch(State) {
		case IconState.Normal:
			NormalUpdate();
			break;
		case IconState.FlyingAway:
			AwayUpdate();
			break;
		case IconState.FlyingInside:
			InsideUpdate();
			break;
		}
	}

	public void FlyToCenter()
	{
		State = IconState.FlyingInside;

		timer = 0;
		FlyDirection = CircleCenter - myTrans.position;
		FlyDirection.Normalize();

		FlyDirection *= FlySpeed;
	}

	public void FlyAway()
	{
		FlyDirection = myTrans.position-CircleCenter;
		FlyDirection.Normalize();
		FlyDirection *= FlySpeed;
		State = IconState.FlyingAway;
		timer = 0;
	}

	public void SetCenter(Vector2 pos, int index, int total, float distance)
	{
		CircleCenter = pos;

		Vector2 normpos = pos;

		float angle = 0;
		// angle runs clockwise from straight up; the first indices fill the right side and the
		// rest the left. With total 6, indices 0-2 get 45, 90 and 135, and 3-5 get 225, 270 and
		// 315. Any other total keeps angle 0, which is straight above.
		switch(total) {
		case 6:
			//Apply three points around the circle starting at 45 degree and increment the angle with 45
			//for the second half use the same method but start at 225 degree

			if(index < 3) {
				angle = 45+45*index;
			}
			else {
				angle = 225+45*(index-3);
			}

			break;
		case 7:
			if(index < 4) {
				angle = 45+30*index;
			}
			else {
				angle = 225+45*(index-4);
			}
			break;
		case 8:
			if(index < 4) {
				angle = 45+30*index;
			}
			else {
				angle = 225+30*(index-4);
			}
			break;
		case 4:

			switch(index) {
			case 0:
				angle = 45;
				break;
			case 1:
				angle = 135;
				break;
			case 2:
				angle = 225;
				break;
			case 3:
				angle = 315;
				break;
			}
			break;
		case 9:
			if(index < 5) {
				angle = 30+25*index;
			}
			else {
				angle = 225+30*(index-5);
			}
			break;
		default:
			Debug.Log("Unknown total center " + total);
			break;
		}

		// 180-angle turns the offset into (distance*sin(angle), distance*cos(angle)); total 6,
		// index 4 and distance 300 give 270, so 300 units left of center.
		angle = -angle+180;
		normpos+= new Vector2(distance*Mathf.Sin(Mathf.Deg2Rad*angle),-distance*Mathf.Cos(Mathf.Deg2Rad*angle));

		CentralPosition = normpos;
		// Undoes the FlyingInside shrink and draws a fresh orbit phase.
		myTrans.localScale = new Vector3(1,1,1);
		timer = UnityEngine.Random.Range(0,0.2f*Mathf.PI);

		State = IconState.Normal;
	}
}
