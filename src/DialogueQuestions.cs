/*
 * Shows up to six question buttons, named Question0 to Question5, and reports which one was
 * clicked by index through OnQuestionSelected. SetQuestions fills the buttons in order and
 * disables the rest; Start must have built Buttons before it is called.
 */
using System.Collections.Generic;

public class DialogueQuestions : ScreenObject
{
    public delegate void QuestionSelected(int index);

    public void SetQuestions(List<string> questions)
    {
        // An empty list disables the whole panel; a non-empty one does not enable it, which
        // DialogueManager does.
        if (questions.Count == 0)
        {
            IsEnabled = false;
            return;
        }

        // Questions beyond the sixth are not shown.
        for (int i = 0; i < buttonCount; i++)
        {
            ScreenButton button = Buttons[i];

            if (i < questions.Count)
            {
                button.IsEnabled = true;
                button.Text = questions[i];
            }
            else
            {
                button.IsEnabled = false;
            }
        }
    }

    private void ButtonClicked(ScreenButton button)
    {
        // The clicked button is found by reference to get its index.
        for (int i = 0; i < buttonCount; i++)
        {
            if (button == Buttons[i])
            {
                if (OnQuestionSelected != null)
                {
                    OnQuestionSelected(i);
                }
                break;
            }
        }
    }

    protected override void Start()
    {
        base.Start();
        Buttons = new ScreenButton[buttonCount];
        for (int i = 0; i < buttonCount; i++)
        {
            Buttons[i] = GetSubobject("Question" + i) as ScreenButton;
            Buttons[i].UserClick = ButtonClicked;
        }
        Initialized = true;
    }
    protected int buttonCount = 6;
    private ScreenButton[] Buttons;
    public QuestionSelected OnQuestionSelected = null;
    public bool Initialized = false;
}
