/*
 * Scrolls credits upward with three reusable blocks, each holding a header and body text. Sections
 * come from the text entries CREDITS_HEADER_n and CREDITS_TEXT_n_m. StartRolling fills the blocks
 * with sections 0 to 2, and Update moves each block up; once a block passes its maxHeight it is
 * refilled with the section after currentTexts and placed below the previous block. A block with
 * no section left is turned off, and when all three are off, or the player clicks, OnCreditsEnd
 * fires.
 */
using UnityEngine;

public class CreditsRoller : ScreenObject
{
    private const int totalBlocks = 3;
    public UnityEngine.Transform[] CreditBlock;
    public ScreenText[] CreditsHeader;
    public ScreenText[] CreditsText;
    protected bool IsRolling;
    protected int currentTexts;
    private float[] currentHeight = new float[totalBlocks];
    private float[] maxHeight = new float[totalBlocks];
    private Vector3[] startPositions;

    public delegate void CreditsCallback();
    public event CreditsCallback OnCreditsEnd;

    public override void OnMouseClick(Sprite sprite, float x, float y)
    {
        CloseCredits();
    }

    public void CloseCredits()
    {
        IsEnabled = false;
        IsRolling = false;

        if (OnCreditsEnd != null)
        {
            OnCreditsEnd();
        }
    }

    protected override void Update()
    {
        base.Update();
        if (!IsRolling)
        {
            return;
        }

        if (InputManager.Instance.LeftButtonPressed)
        {
            CloseCredits();
            return;
        }

        for (int i = 0; i < totalBlocks; i++ )
        {
            // Blocks rise 150 units per second at a fixed x of 850.
            currentHeight[i] += Time.deltaTime * 150f;
            CreditBlock[i].localPosition = new Vector3(850, currentHeight[i], 0);
            if (currentHeight[i] > maxHeight[i])
            {
                // The section counter is shared, so the blocks take sections in the order they run
                // out; after StartRolling the next refill is section 3.
                if (!SetCurrentText(currentTexts + 1, i))
                {
                    CreditBlock[i].gameObject.SetActive(false);

                    // check if all are disabled

                    bool allDisabled = true;
                    for (int j = 0; j < totalBlocks; j++)
                    {
                        if (CreditBlock[j].gameObject.activeSelf)
                        {
                            allDisabled = false;
                            break;
                        }
                    }

                    if (allDisabled)
                    {
                        CloseCredits();
                        return;
                    }
                }
            }
        }
    }

    private bool SetCurrentText(int idx, int headerIndex, bool setHeight = true)
    {
        currentTexts = idx;
        // A missing header means there are no sections left.
        string hed = TextBase.GetRawText("CREDITS_HEADER_" + idx);
        if (hed == null)
        {
            return false;
        }

        string txt = string.Empty;

        int line = 0;
        // Body lines are read from index 0 until one is missing, each followed by a newline.
        while (true)
        {
            string lineText = TextBase.GetRawText("CREDITS_TEXT_" + idx + "_" + line);
            if (lineText == null)
            {
                break;
            }
            txt += lineText + "\n";
            line++;
        }

        CreditsHeader[headerIndex].Text = hed;
        CreditsText[headerIndex].Text = txt;

        if (setHeight)
        {
            // Block 0's predecessor is the last block, so the three blocks form a ring.
            int prevIdx = headerIndex - 1;
            if (prevIdx < 0)
            {
                prevIdx = CreditBlock.Length - 1;
            }

            // A block goes 100 below the bottom of the previous block's text but never higher than
            // -50, or at -50 if that block is off; a yMin of -300 gives -400, while a yMin of 100
            // would give 0 and is lowered to -50.
            float h = -50;
            if (CreditBlock[prevIdx].gameObject.activeSelf)
            {
                h = CreditsText[prevIdx].ScreenRectangle.yMin - 100;
                if (h > -50)
                {
                    h = -50;
                }
            }
            
            CreditBlock[headerIndex].localPosition = new Vector3(850, h, 0);
            currentHeight[headerIndex] = h;
        }
        else
        {
            // Without setHeight the block keeps its current position and tracking starts from
            // there.
            currentHeight[headerIndex] = CreditBlock[headerIndex].localPosition.y;
        }

        float hei = CreditsText[headerIndex].ScreenRectangle.height;

        // Each block's maxHeight is 960 plus the height of the section it holds, so that section
        // scrolls fully past before the block is reused.
        maxHeight[headerIndex] = 960 + hei;

        return true;
    }

    public void StartRolling()
    {
        IsEnabled = true;
        IsRolling = true;

        // A roll moves the blocks away and turns them off, so every roll puts them back first.
        if (startPositions == null)
        {
            // Start positions are captured on the first roll only.
            startPositions = new Vector3[totalBlocks];
            for (int i = 0; i < totalBlocks; i++)
            {
                startPositions[i] = CreditBlock[i].localPosition;
            }
        }
        for (int i = 0; i < totalBlocks; i++ )
        {
            CreditBlock[i].gameObject.SetActive(true);
            CreditBlock[i].localPosition = startPositions[i];
            SetCurrentText(i, i, false);
        }
    }
}
