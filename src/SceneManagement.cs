/*
 * Runs the menu flow, the pause screen, the controls help and the difficulty choice from one
 * component. Each frame Update reads the active scene, applies the cursor flag, toggles pause on
 * Escape, and gives control back to the player whenever neither the pause panel nor the difficulty
 * panel is showing. A difficulty method stores a board size, activates the spawn manager, hides
 * the difficulty panel and passes the size to PickUp, and Update then enables movement.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityStandardAssets.Characters.FirstPerson;

public class SceneManagement : MonoBehaviour
{
    public GameObject pause;
    public Transform player;
    Scene m_Scene;

    public GameObject spawnManager;
    public GameObject difficulte;
    public GameObject controlsInfo;

    private int size;

    /// <summary>
    /// Read each frame in Update: true shows and frees the cursor, false hides and locks it.
    /// </summary>
    private bool mouse = true;

    // Start is called before the first frame update
    void Start()
    {
        pause.SetActive(false);
        player.GetComponent<FirstPersonController>().enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        m_Scene = SceneManager.GetActiveScene();

        // Forced true before the cursor is applied, so in the "menu" scene the cursor stays free
        // even though the check further down sets it false.
        if(m_Scene.name == "menu")
        {
            mouse = true;
        }

        Cursor.visible = mouse;
        if(mouse){
            Cursor.lockState = CursorLockMode.None;
        } else {
            Cursor.lockState = CursorLockMode.Locked;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(!pause.activeInHierarchy)
            {
                pause.SetActive(true);
                player.GetComponent<FirstPersonController>().enabled = false;
                mouse = true;
            } else {
                pause.SetActive(false);
                // While the difficulty panel is still open, closing pause keeps movement off and
                // the cursor free.
                player.GetComponent<FirstPersonController>().enabled = !difficulte.activeInHierarchy;
                mouse = difficulte.activeInHierarchy;
            }

        }

        // With both panels hidden, movement and cursor lock are restored every frame, which is how
        // play starts after a difficulty is picked.
        if(!difficulte.activeInHierarchy && !pause.activeInHierarchy)
        {
            player.GetComponent<FirstPersonController>().enabled = true;
            mouse = false;
        }

    }

    // Loads scene
    public void LoadScene(int sceneNumber)
    {
        SceneManager.LoadScene(sceneNumber);
        // Index 1 is the only scene number that locks the cursor here.
        if(sceneNumber == 1)
        {
            mouse = false;
        }

    }

    //Quitte l'application
    public void QuitApp()
    {
        Application.Quit();
    }

    //Redémarre la scene
    public void ReloadScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    //Retour au jeu depuis le mode pause du jeu
    public void BackPause()
    {
        pause.SetActive(false);
        player.GetComponent<FirstPersonController>().enabled = !difficulte.activeInHierarchy;
        mouse = difficulte.activeInHierarchy;
    }

    public void Controls()
    {
        controlsInfo.SetActive(true);
    }

    //Ferme l'aide des contrôles
    public void LeaveControls()
    {
        controlsInfo.SetActive(false);
    }

    /// <summary>
    /// Returns 0 until a difficulty method has run.
    /// </summary>
    public int GetSize()
    {
        return size;
    }
    /// <summary>
    /// Each difficulty sets the board's size on this manager and hands it on to PickUp.
    /// </summary>
    public void Facile()
    {
        size = 6;
        spawnManager.SetActive(true);
        difficulte.SetActive(false);
        // A missing "FirstPersonCharacter" child makes Find return null, and the call then throws.
        player.Find("FirstPersonCharacter").GetComponent<PickUp>().SetDim(size);
    }

    public void Normal()
    {
        size = 10;
        spawnManager.SetActive(true);
        difficulte.SetActive(false);
        player.Find("FirstPersonCharacter").GetComponent<PickUp>().SetDim(size);
    }

    public void Difficile()
    {
        size = 14;
        spawnManager.SetActive(true);
        difficulte.SetActive(false);
        player.Find("FirstPersonCharacter").GetComponent<PickUp>().SetDim(size);
    }

    public void Expert()
    {
        size = 18;
        spawnManager.SetActive(true);
        difficulte.SetActive(false);
        player.Find("FirstPersonCharacter").GetComponent<PickUp>().SetDim(size);
    }

    public void DieuVivant()
    {
        size = 26;
        spawnManager.SetActive(true);
        difficulte.SetActive(false);
        player.Find("FirstPersonCharacter").GetComponent<PickUp>().SetDim(size);
    }
}
