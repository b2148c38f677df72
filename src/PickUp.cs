/*
 * Highlights a pickUp-tagged object straight ahead within one unit and shows the ePrendre prompt;
 * pressing E destroys it and raises the board's walls.
 */
using UnityEngine;

public class PickUp : MonoBehaviour
{
    private GameObject statuette;
    public GameObject manager;
    public GameObject managerWalls;
    public GameObject ePrendre;
    private int dim;

    void Start()
    {
        ePrendre.SetActive(false);
    }

    void Update()
    {
        // Clears last frame's highlight first; an object still aimed at is highlighted again below
        // in the same frame, and a destroyed one compares equal to null.
        if (statuette != null) {
            statuette.GetComponent<Renderer>().material.color = Color.white;
            ePrendre.SetActive(false);
        }

        if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out RaycastHit hit, 1f)) {
            if (hit.transform.tag == "pickUp") {
                hit.transform.GetComponent<Renderer>().material.color = Color.yellow;
                ePrendre.SetActive(true);
                statuette = hit.transform.gameObject;

                if (Input.GetKeyDown("e")) {
                    Destroy(hit.transform.gameObject);
                    // Uses the size from SetDim; if SetDim was never called, dim is 0 and no walls
                    // rise.
                    managerWalls.GetComponent<BoardManager>().StartWalls(dim);
                    ePrendre.SetActive(false);
                }
            }
        }
    }

    public void SetDim(int x){
        dim = x;
    }
}
