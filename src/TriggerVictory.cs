/*
 * Calls the board's win when the player enters this trigger after the statuette under the board's
 * start clone is gone.
 */
using UnityEngine;

public class TriggerVictory : MonoBehaviour
{
    private BoardManager board;

    // Start is called before the first frame update
    void Start()
    {
        board = GameObject.Find("SpawnBoardManager").GetComponent<BoardManager>();
    }

    void OnTriggerEnter(Collider other)
    {
        if(GameObject.Find("SpawnBoardManager/Start(Clone)/statuette_low") == null && other.tag == "Player")
        {
            board.Win();
        }
    }

}
