/// <summary>
/// Hides the pause menu's help button when ConfigureButtons is called.
/// </summary>
public class PauseConfig
{
    public static void ConfigureButtons()
    {
        var pause = PauseGame.Instance;
        pause.helpButton.gameObject.SetActive(false);
    }

}
