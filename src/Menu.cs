using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    public GameObject helpPage;
    public GameObject ackPage;

    public void PlayGame()      // press start game button
    {
        // The game scene must follow the menu in build order.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void QuitGame()      // press quit game button
    {
        Application.Quit();
    }

    public void HelpBtn()       // press help button
    {
        helpPage.SetActive(true);
    }

    public void ACKBtn()        // press acknowledgement button
    {
        ackPage.SetActive(true);
    }

    public void ReturnBtn()     // press return button
    {
        // Each return button closes only its own page.
        helpPage.SetActive(false);
    }

    public void ReturnBtn2()    // press return button
    {
        ackPage.SetActive(false);
    }
}
