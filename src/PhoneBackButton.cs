/*
 * Holding Escape calls PressBack every frame, which shows a question popup whose confirm action
 * quits the application.
 */
using Ez.Pooly;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PhoneBackButton : MonoBehaviour
{
    MainMenuControl mainMenuControl;

    /// <summary>
    /// MainMenuControl sets this to 0, 1 or 2 as the history, city map and pre-level panels open.
    /// </summary>
    public int wichScreen;

    void Start()
    {
        mainMenuControl = GetComponent<MainMenuControl>();
    }

    public void Update()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            PressBack();
        }
    }

    private void PressBack()
    {
        Modals.ShowQuestionPopup(ApplicationQuit, null, I2.Loc.ScriptLocalization.Get("closeApp"), string.Empty, string.Empty);
    }

    void ApplicationQuit()
    {
        Application.Quit();
    }
}
