/*
 * Replaces the mouse cursor while its tool is selected. Select hides the system cursor by scaling
 * it to 0 and shows the static graphic. Each Update follows the mouse in world space and swaps
 * between static and active visuals, particles and sound whenever a button is pressed or released.
 * Deselect restores the cursor scale, stops the particles and parks the object far away.
 */
using UnityEngine;

public class HOToolCursor : ScreenObject
{
    public GameObject StaticCursor;
    public GameObject ActiveCursor;
    public ParticleSystem ActiveParticle;
    public HOTool MyTool;

    protected bool Active;
    public AudioSource ActiveSound;


    public bool CopyMousePosition = true;

    public virtual void Select()
    {
        MouseCursor.Instance.SetScale(0);
        Active = false;
        IsEnabled = true;
        if (StaticCursor != null)
        {
            StaticCursor.SetActive(true);
        }

        if (ActiveCursor!=null)
        {
            ActiveCursor.SetActive(false);
        }
    }

    public virtual void Deselect()
    {
        MouseCursor.Instance.SetScale(1);
        IsEnabled = false;
        MoveAway();
        if (ActiveParticle != null)
        {
            ActiveParticle.Stop();
        }
    }

    /// <summary>
    /// Parks the cursor at (-1000, -1000, 1000), far from the play area, while it is not in use.
    /// </summary>
    protected void MoveAway()
    {
        this.myTrans.position = new Vector3(-1000, -1000, 1000);
    }

    /// <summary>
    /// Acts only on press or release edges, so particles, sound and animation start once per press.
    /// The sound volume follows SoundManager every frame.
    /// </summary>
    protected virtual void UpdateCursors()
    {
        bool currentState = InputManager.Instance.AnyButton;
        if (Active&&currentState==false)
        {
            Active = false;
            if (ActiveParticle != null)
            {
                ActiveParticle.Stop();
            }

            if (ActiveSound != null)
            {
                ActiveSound.Stop();
            }
            if (StaticCursor != null)
            {
                StaticCursor.SetActive(true);
            }
            if (ActiveCursor != null)
            {
                ActiveCursor.SetActive(false);
            }
        }
        else if (Active == false && currentState==true)
        {
            Active = true;
            if (ActiveParticle != null)
            {
                ActiveParticle.Play();
            }

            if (ActiveSound != null)
            {
                ActiveSound.Play();
            }
            if (StaticCursor != null)
            {
                StaticCursor.SetActive(false);
            }
            if (ActiveCursor != null)
            {
                ActiveCursor.SetActive(true);

                Animation myAnim = ActiveCursor.GetComponent<Animation>();
                if (myAnim != null)
                {
                    myAnim.Play();
                }
            }
        }
        if (this.ActiveSound != null)
        {
            this.ActiveSound.volume = SoundManager.Volume;
        }
    }

    /// <summary>
    /// The particle system is detached from this transform, so it no longer moves with the cursor
    /// on its own. Update moves it to the mouse only while active.
    /// </summary>
    protected override void Awake()
    {
        if (ActiveParticle != null)
        {
           ActiveParticle.transform.parent=null;
            this.ActiveParticle.Stop();
        }
        base.Awake();
        MoveAway();
    }

    protected override void Update()
    {
        base.Update();
        if (CopyMousePosition)
        {
          

            var xPos = InputManager.Instance.MouseX;
            var yPos = InputManager.Instance.MouseY;
            // Mouse coordinates are converted from screen to world space before placing the
            // cursor.
            SceneCamera.Instance.FromScreenSpace(ref xPos, ref yPos);
            var newPosition = new Vector3(xPos, yPos, 0);

            if (ActiveParticle !=null&&Active)
            {
                this.ActiveParticle.transform.position = newPosition;
            }

            this.myTrans.position = newPosition; 
        }

        this.UpdateCursors();
    }
}
