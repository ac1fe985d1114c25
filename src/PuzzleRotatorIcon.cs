/*
 * Displays a rotator icon whose activated sprite is shown only while IconActive is true. It starts
 * unlit and is kept upright each frame while its circle turns.
 */
using UnityEngine;

public class PuzzleRotatorIcon :ScreenObject
{

    public Sprite ActivatedSprite;
    public Sprite InActivatedSprite;
    
    public bool IconActive
    {
        get
        {
            return !ActivatedSprite.Hidden;
        }
        set
        {

            ActivatedSprite.Hidden = !value;
        }
    }
    protected override  void Start()
    {
        base.Start();
        ActivatedSprite.Hidden = true;
    }
    protected override  void Update()
    {
        base.Update();
        myTrans.eulerAngles = new Vector3(0, 0, 0);
    }
}
