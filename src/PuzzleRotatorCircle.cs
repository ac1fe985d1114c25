/*
 * Models one rotating circle with up to four sides, 0 to 3, each pairing a background sprite with
 * an icon. Connectors link one of this circle's sides to a side of another circle, which lets an
 * icon and its background move between circles. A click starts a quarter turn: the shared item is
 * pulled in from the target, every side index shifts by one, and Update animates the transform.
 * When the turn stops, the shared item is pushed out to the target again and the puzzle is asked
 * to re-check. The circle lights its center and its icons when they are in RequiredIcons, and
 * saves the icon name for each side.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class PuzzleRotatorCircle : ScreenObject
{
    public AudioClip PuzzleRotatedSound;
    /// <summary>
    /// Backgrounds and Icons are matched by index, and index i is the side each starts on, its home
    /// slot.
    /// </summary>
    public Sprite[] Backgrounds;
    public PuzzleRotatorIcon[] Icons;
    public PuzzleRotatorIcon[] RequiredIcons;
    public RotatorConnector[] Connectors;
    protected Sprite ActivatedSprite;
    protected Sprite InActivatedSprite;
    protected Transform activatedTrans;
    protected Transform inActivatedTrans;

    public PuzzleRotator PuzzleMaster;
    public bool Rotating = false;
    /// <summary>
    /// The circle's center light; CheckIcons and CheckSharedIcons switch it.
    /// </summary>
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
    /// <summary>
    /// position on the planet cross
    /// </summary>
    public int RotationIndex = 0;
    public bool IsRequiredIcon(PuzzleRotatorIcon icon)
    {

        foreach (PuzzleRotatorIcon ic in RequiredIcons)
        {
            if (ic == icon)
            {
                return true;
            }
        }
        return false;

    }
    /// <summary>
    /// An empty side list counts as solved. Sides marked shared are skipped because the circle that
    /// owns the connector checks them in CheckSharedIcons.
    /// </summary>
    public bool CheckIcons()
    {
        bool res = true;
        // Loops over a copy of the side list.
        List<RotatorSide> sides = new List<RotatorSide>(this.Sides);
        foreach (RotatorSide rs in sides)
        {
            if (SharedSide[rs.Side])
            {

                continue;
            }

            bool good = IsRequiredIcon(rs.Icon);
            rs.Icon.IconActive = good;
            res = res && good;
        }


        IconActive = res;
        return res;
    }
    public PuzzleRotatorIcon GetIcon(int side)
    {
        foreach (RotatorSide rs in Sides)
        {
            if (rs.Side == side)
            {
                return rs.Icon;
            }
        }
        return null;
    }
    /// <summary>
    /// One flag per side index. Other circles' Start sets a flag to true when one of their
    /// connectors targets that side.
    /// </summary>
    public bool[] SharedSide = new bool[] { false, false, false, false };
    public bool CheckSharedIcons()
    {
        bool res = true;
        foreach (RotatorConnector con in Connectors)
        {
            // Checks the icon now sitting in the connected side of the other circle against this
            // circle's required icons.
            PuzzleRotatorIcon target = con.Target.GetIcon(con.TargetSide);
            if (target == null)
            {
                Debug.LogError("Null returned from the side!");
            }
            //target should have one of the icons from this circle
            bool good = IsRequiredIcon(target);
            target.IconActive = good;
            res = res && good;
        }
        // ANDs with the value CheckIcons set, so it must run after CheckIcons for the light to
        // reflect both checks.
        IconActive = IconActive && res;
        return res;
    }
    protected override void Start()
    {
        base.Start();
        // The pattern arguments pick the child sprites for the center light and the unlit center.
        ActivatedSprite = GetSprite("LIGHT$", true);
        ActivatedSprite.Hidden = true;
        InActivatedSprite = GetSprite("Center$", true);
        ActivatedSprite.RecenterPivot();
        InActivatedSprite.RecenterPivot();
        activatedTrans = ActivatedSprite.transform;
        inActivatedTrans = InActivatedSprite.transform;
        if (Backgrounds.Length > 0)
        {

            // Records each slot's home world position, background angle and icon position.
            // ResetPuzzle and UpdateSide put sides back from these values.
            BackPositions = new Vector3[Backgrounds.Length];
            BackRotations = new float[Backgrounds.Length];
            IconPositions = new Vector3[Backgrounds.Length];
            for (int i = 0; i < Backgrounds.Length; i++)
            {
                Sprite s = Backgrounds[i];
                s.RecenterPivot();
                



                BackPositions[i] = s.transform.position;
                BackRotations[i] = s.transform.eulerAngles.z;
                // Home background angles are expected to be zero; a slot with another angle is
                // logged.
                if (BackRotations[i] != 0)
                {
                    Debug.LogError("non zero");
                }
                RotatorSide rs = new RotatorSide();
                rs.Background = s;
                rs.Side = i;
                rs.Icon = Icons[i];
                IconPositions[i] = Icons[i].myTrans.position;
                Sides.Add(rs);

            }
        }
        for (int i = 0; i < Connectors.Length; i++)
        {
            RotatorConnector c = Connectors[i];
            // Marks the side this connector reaches on the other circle, so that circle's
            // CheckIcons leaves it to this one.
            c.Target.SharedSide[c.TargetSide] = true;
        }
    }
    protected Vector3[] BackPositions = new Vector3[0];
    protected float[] BackRotations = new float[0];
    protected Vector3[] IconPositions = new Vector3[0];
    /// <summary>
    /// Rebuilds the sides from the home slots: background i and icon i go back to slot i and are
    /// parented to this circle again. RotationIndex and this circle's own angle are not changed
    /// here.
    /// </summary>
    public void ResetPuzzle()
    {
        Sides.Clear();
        if (Backgrounds.Length > 0)
        {
            for (int i = 0; i < Backgrounds.Length; i++)
            {
                Sprite s = Backgrounds[i];
                s.transform.parent = myTrans;
                s.transform.position = BackPositions[i];
                s.transform.eulerAngles = new Vector3(0, 0, BackRotations[i]);
                RotatorSide rs = new RotatorSide();
                rs.Background = s;
                rs.Side = i;
                rs.Icon = Icons[i];
                Icons[i].myTrans.position = IconPositions[i];
                Icons[i].myTrans.parent = myTrans;
                
                Sides.Add(rs);
            }
        }
    }
    protected List<RotatorSide> Sides = new List<RotatorSide>();
    public float currentRotation = 0f;
    public float targetRotation = 0f;
    public bool ReverseRotation = false;
    /// <summary>
    /// Moves the side at sourceside out of this circle into target as its targetside. It throws if
    /// this circle has no such side.
    /// </summary>
    public void ReassignItems(int sourceside, int targetside, PuzzleRotatorCircle target)
    {
        RotatorSide rs = RemoveSide(sourceside);
        if (rs == null)
        {
            Debug.Log("No side on " + sourceside, this);
            throw new Exception("No side on "+ sourceside);
        }
        target.AddSide(targetside, rs);
        
    }
    protected RotatorSide GetSide( int sideID)
    {
        foreach (RotatorSide rs in Sides)
        {
            if (sideID == rs.Side)
            {
                return rs;
            }
        }
        return null;
    }
    /// <summary>
    /// Throws when the slot is already taken, so a slot can hold at most one side at a time.
    /// </summary>
    protected void AddSide( int side, RotatorSide rs)
    {
        if (HasSide(side))
        {
            Debug.LogError("Already has a side " + side, this);
            throw new Exception("Already has a side!");
        }
        rs.Side = side;
        Sides.Add(rs);
        UpdateSide(rs);

    }
    /// <summary>
    /// Re-parents both sprites to this circle and, for a slot that has a home position, moves them
    /// there. It then turns the background by the quarter steps between its own home slot and this
    /// slot.
    /// </summary>
    protected void UpdateSide(RotatorSide rs,bool fixRotation=true)
    {
        rs.Icon.myTrans.parent = myTrans;
        rs.Background.transform.parent = myTrans;
        if (rs.Side < BackPositions.Length)
        {
            rs.Background.transform.position = BackPositions[rs.Side];

            rs.Icon.myTrans.position = IconPositions[rs.Side];
            if (fixRotation)
            {

                float rotation = PuzzleMaster.GetBackgroundRotation(rs.Background, rs.Side);
                rs.Background.transform.eulerAngles = new Vector3(0, 0, rotation);
            }
        }
       
    }
    protected bool HasSide(int side)
    {
        foreach (RotatorSide rs in Sides)
        {
            if (rs.Side == side)
            {
                return true;
            }
        }
        return false;
    }
    protected RotatorSide RemoveSide(int side)
    {
        RotatorSide res = null;
        foreach (RotatorSide rs in Sides)
        {
            if (rs.Side == side)
            {
                res = rs;
                break;
            }
        }
        if (res != null)
        {
            Sides.Remove(res);
        }
        return res;
    }
    /// <summary>
    /// Pushes each connector's shared item out to its target circle. Unless noReport is set, it
    /// then asks the puzzle to judge the whole layout again.
    /// </summary>
    public void UpdateConnections(bool noReport=false)
    {
        foreach (RotatorConnector rc in Connectors)
        {
            ReassignItems(rc.SourceSide, rc.TargetSide, rc.Target);
        }
        if (!noReport)
        {
            PuzzleMaster.RotationUpdated();
        }
        
    }
    /// <summary>
    /// Turns the circle at 360 degrees per second, a quarter turn in about 0.25 seconds. The
    /// transform angle is the negative of currentRotation.
    /// </summary>
    protected override  void Update()
    {
        base.Update();
        if (Rotating)
        {
            if (ReverseRotation)
            {
                currentRotation -= Time.deltaTime * 360f;
                // Going in reverse from 0 toward a target of 270, -6 becomes 354 and the turn
                // keeps going down to 270. At RotationIndex 0 there is no wrap, so dropping below
                // 0 ends the turn.
                if (currentRotation < 0 && RotationIndex!=0)
                {
                    currentRotation =currentRotation+ 360;
                }


                if (currentRotation < targetRotation || currentRotation < 0f)
                {
                    StopTurn();
                }
                else
                {
                    myTrans.eulerAngles = new Vector3(0, 0, -currentRotation);
                }
            }
            else
            {
                currentRotation += Time.deltaTime * 360f;
                // A forward turn toward 360 that passes 360 wraps, for example 361 becomes 1, and
                // the target becomes 0. The turn therefore stops right away and StopTurn snaps to
                // 0.
                if (currentRotation > 360f)
                {
                    currentRotation =currentRotation - 360;
                    targetRotation = 0;
                }

                if (currentRotation > targetRotation)
                {
                    StopTurn();
                }
                else
                {
                    myTrans.eulerAngles = new Vector3(0, 0, -currentRotation);
                }
            }
        }
        
        // Keeps the center light sprites upright in world space while the circle turns.
        activatedTrans.eulerAngles =new Vector3(0,0,0);
        inActivatedTrans.eulerAngles = new Vector3(0, 0, 0);
    }
    /// <summary>
    /// Makes a full quarter turn in one step, with no animation and no re-check, for setting up
    /// start positions.
    /// </summary>
    public void QuickRotate()
    {
        StartTurn();
        StopTurn(true);
    }
    protected void StopTurn(bool noReport=false)
    {
        currentRotation = targetRotation;
        // Maps 360 back to 0 so the resting angle stays in the range from 0 up to 360.
        if (currentRotation == 360f)
        {
            currentRotation = 0f;

        }
        myTrans.eulerAngles = new Vector3(0, 0, -currentRotation);
        Rotating = false;
        UpdateConnections(noReport);
    }
    /// <summary>
    /// Wraps RotationIndex back into 0 to 3 and returns the target angle. Going from 3 to 4 gives
    /// index 0 but returns 360, so the forward animation runs from 270 up to 360 instead of jumping
    /// back. Going from 0 to -1 gives index 3 and 270.
    /// </summary>
    protected float TranslateRotationIndex()
    {
        float res = 0;
        if (RotationIndex == 4)
        {
            RotationIndex = 0;
            res = 360;
        }
        else if (RotationIndex == -1)
        {
            RotationIndex = 3;
            res = 270;
        }
        else
        {
            res = RotationIndex * 90;
        }
        return res;
    }
    protected void StartTurn()
    {
        if (ReverseRotation)
        {
           
            RotationIndex--;
            
        }
        else
        {
            
            RotationIndex++;
        }
        targetRotation = TranslateRotationIndex();
       

        //exchange items
        foreach (RotatorConnector c in Connectors)
        {
            // Pulls each shared item back from its target into this circle's SourceSide. AddSide
            // throws if that slot is already held, so between turns the target must hold it, as
            // UpdateConnections leaves it.
            c.Target.ReassignItems(c.TargetSide, c.SourceSide, this);
        }
        // Side indices move one step with the turn and wrap: 3 becomes 0 going forward, and 0
        // becomes 3 in reverse.
        foreach (RotatorSide rs in Sides)
        {
            if (ReverseRotation)
            {
                rs.Side--;
                if (rs.Side == -1)
                {
                    rs.Side = 3;
                }
            }
            else
            {
                rs.Side++;
                if (rs.Side == 4)
                {
                    rs.Side = 0;
                }
            }
            
        }
        
        
    }
    public override void OnMouseClick(Sprite sprite, float x, float y)
    {
        if (!PuzzleMaster.CanClick)
        {
            return;
        }
       
       
            
        if (Rotating)
        {
            return;
        }
        // Rotating is set before StartTurn, so Update starts animating toward the new target on
        // the next frame.
        Rotating = true;
        SoundManager.PlaySound(PuzzleRotatedSound);
        StartTurn();
    }
    /// <summary>
    /// Links this circle's SourceSide to Target's TargetSide. It is serializable so it can be set
    /// up in the inspector.
    /// </summary>
    [Serializable]
    public class RotatorConnector
    {
        public PuzzleRotatorCircle Target;
        public int SourceSide;
        public int TargetSide;

    }
    public class RotatorSide
    {
        public int Side;
        public Sprite Background;
        public PuzzleRotatorIcon Icon;
    }
    /// <summary>
    /// The first space-separated word of the object name, for example "Circle 2" gives "Circle". It
    /// names this circle's save node.
    /// </summary>
    protected string SimpleName
    {
        get
        {
            return name.Split(' ')[0];
        }
    }
    /// <summary>
    /// Writes the rotation index and, for each side it holds, a "Side" plus index node holding the
    /// icon's object name.
    /// </summary>
    public void SaveState(XMLNode holder)
    {
        XMLNode my = holder.AddNode(SimpleName);
        my.AddInt("RotationIndex", RotationIndex);
        foreach (RotatorSide rs in Sides)
        {
            XMLNode singleSideNode = my.AddNode("Side" + rs.Side);
            singleSideNode.Content=rs.Icon.name;
        }
    }
    /// <summary>
    /// Returns true and the icon's side when this circle holds the icon; otherwise returns false
    /// with side -1.
    /// </summary>
    public  bool HasIcon( PuzzleRotatorIcon icon,out int side)
    {
        side = -1;
        foreach (RotatorSide rs in Sides)
        {
            if (rs.Icon == icon)
            {
                side = rs.Side;
                return this;
            }
        }
        return false;
    }
    /// <summary>
    /// Expects every circle to have been reset to its home layout first. It restores the rotation
    /// index and angle, then for each side finds where the saved icon now is, on any circle, and
    /// swaps icon and background with that slot. Missing nodes, icons or slots are logged and
    /// skipped, so only a missing circle node makes the load fail.
    /// </summary>
    public bool LoadState(XMLNode holder)
    {
        XMLNode my = holder.FindNode(SimpleName);
        if (my == null)
        {
            Debug.Log("Can't find node for "+SimpleName);
            return false;
        }
        RotationIndex = my.FindIntValue("RotationIndex", 0);
        targetRotation = TranslateRotationIndex();
        currentRotation = targetRotation;
        // The sides already sit under this transform, so setting its angle turns them with it.
        myTrans.eulerAngles= new Vector3(0, 0, -targetRotation);
        foreach (RotatorSide rs in Sides)
        {
            XMLNode singleSideNode = my.FindNode("Side" + rs.Side);

            if (singleSideNode == null)
            {
                Debug.Log("can't find node");
                continue;
            }
            string icon = singleSideNode.Content;
            PuzzleRotatorIcon correctIcon = PuzzleMaster.GetIconByName(icon);
            if (correctIcon == null)
            {
                Debug.LogError("Can't find icon with a name " + icon);
                continue;
            }
            int targetSide;
            PuzzleRotatorCircle correctTarget = PuzzleMaster.GetCircleByIcon(correctIcon,out targetSide);
            if (correctTarget == null)
            {
                Debug.LogError("Can't find target!");
                continue;
            }
            RotatorSide otherSide = correctTarget.GetSide(targetSide);
            if (otherSide == null)
            {
                Debug.LogError("can't get side!");
                continue;
            }

            //exchange
            otherSide.Icon = rs.Icon;
            rs.Icon =correctIcon;
            Sprite b = otherSide.Background;
            otherSide.Background = rs.Background;
            rs.Background = b;

            // Both slots are repositioned, and their backgrounds turned, on their own circles
            // after the swap.
            UpdateSide(rs);
            correctTarget.UpdateSide(otherSide);

        }
        // Refreshes this circle's lights; the puzzle re-checks the whole layout once every circle
        // has loaded.
        CheckIcons();
        return true;
    }

}
