/*
 * Menu controller: loads build index 1, quits the application, or shows the rules panel in place
 * of the game panel until Escape restores it.
 */
using UnityEngine;
using UnityEngine.SceneManagement; 

public class Scene : MonoBehaviour
{
    public GameObject game;
    public GameObject rules;

    private bool rulesShown;

    public void onClickedStart()
    {
        SceneManager.LoadScene(1);
    }

    public void Exit()
    {
        Application.Quit(); 
    }

    public void checkRules()
    {
        rules.SetActive(true);
        game.SetActive(false);
        rulesShown = true;
    }

    private void Update()
    {
        // rulesShown makes Escape do nothing unless checkRules has shown the rules.
        if(rulesShown && Input.GetKeyDown(KeyCode.Escape))
        {
            rules.SetActive(false);
            game.SetActive(true);
            rulesShown = false;
        }
    }
}
