/*
 * A clickable answer choice for IQTest: setting Text shows a symbol sprite when IQTest has a
 * texture of that name and the text itself otherwise, and a click reports Index to ButtonPress.
 */
using UnityEngine;

public class IQSelection : ScreenObject
{

	public int Index;
	protected string _text;

	public string Text { get {return _text;} set { 
			_text = value;
			PackedTexture prot = MasterTest.GetIconPrototype(value);
			
			
			if (SpriteIcon != null) {
				Destroy(SpriteIcon.gameObject);
			}
			
			if(prot == null) {
				TextObject.Text = value;
			} else {
				TextObject.Text = string.Empty;
				Vector3 pos = transform.position+new Vector3(0,0,1);
				SpriteIcon = Sprite.CreateFromPackedTexture(prot, pos, 0, 0);
				SpriteIcon.gameObject.layer = LayerMask.NameToLayer("HUD");
				SpriteIcon.RecenterPivot();
				SpriteIcon.myTransform.parent = transform;
				SpriteIcon.myTransform.position = pos;
			}
		}}

	protected Sprite SpriteIcon;
	protected ScreenText TextObject;

	protected IQTest masterTest;
	protected override void Awake() {
		TextObject = Utils.FindObject<ScreenText>(transform);
	}
	protected IQTest MasterTest { get {
			if(masterTest == null) {
				masterTest = FindObjectOfType<IQTest>();
			}
			return masterTest;
		} }

	/// <summary>
	/// Index is this choice's position in IQTest.Selections, set in Initialize, so it lines up with
	/// the order of the parsed Choices.
	/// </summary>
	public override void OnMouseClick (Sprite sprite, float x, float y)
	{
		MasterTest.ButtonPress(Index);
	}

}
