/// <summary>
/// A button that ends the dialogue, or first skips the showing text.
/// </summary>
public class DialogueQuitButton : ScreenObject
{
    public override void OnMouseClick(Sprite sprite, float x, float y)
    {
        DialogueManager.QuitDialogueButton();
    }
}
