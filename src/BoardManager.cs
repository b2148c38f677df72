/*
 * Builds a square board of coloured cubes with sunken walls between them, then lets the arrow keys
 * swap the cube under the player with a neighbour while swipes remain. Start takes the size from
 * the SceneManagement object, creates cubes and walls, removes the 2×2 block of cubes at the
 * centre and rings the board with pillars. Cubes and walls are found again by names that encode
 * grid coordinates, so each swap renames the cubes it moves. StartWalls raises walls between
 * neighbours of different colour; ActualizeWalls, run after each swap, raises or lowers them as
 * colours change, tracked in raisedWalls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoardManager : MonoBehaviour
{
    /// <summary>
    /// Its position, rounded to a cell, picks the cube each swipe moves; Start places it, and
    /// Update and Win turn off its FirstPersonController.
    /// </summary>
    public GameObject player;
    /// <summary>
    /// Swipes left; each successful swap takes one, and arrow input stops once it drops below zero.
    /// Its starting value is not set in this class.
    /// </summary>
    public int swipes;
    /// <summary>
    /// Prefab for the board cells; each copy is scaled to 0.83 and given a random red, green or
    /// blue material colour.
    /// </summary>
    public GameObject cube;
    /// <summary>
    /// Prefab copied twice per cell by GenerateWalls, once as a vertical wall and once turned 90°
    /// about y as a horizontal one.
    /// </summary>
    public GameObject wall;
    public GameObject ground;
    /// <summary>
    /// Placed at the middle of the 2×2 hole left by the removed centre cubes.
    /// </summary>
    public GameObject start;
    public GameObject pillar;
    /// <summary>
    /// Both are hidden in Start; Update shows uiLose once swipes is below zero, Win shows uiWin,
    /// and either being active frees the cursor.
    /// </summary>
    public GameObject uiLose;
    public GameObject uiWin;
    public Text textSwipes;

    /// <summary>
    /// Board side length in cells, read once in Start; every grid loop and every centre computation
    /// uses it.
    /// </summary>
    private int dim;
    /// <summary>
    /// Follows the cubes: each swap exchanges the same two entries as the two cubes it moves.
    /// Entries start as i * j and change only through swaps.
    /// </summary>
    private int[,] matrix;
    private GameObject uiSwipes;
    // The walls that stand or are rising, so that a wall still moving is sent the right way.
    private HashSet<Transform> raisedWalls = new HashSet<Transform>();

    /// <summary>
    /// The twelve walls that touch the removed 2×2 centre block, four inside it and eight on its
    /// border; Start hides them and turns off their colliders.
    /// </summary>
    GameObject wallImm1;
    GameObject wallImm2;
    GameObject wallImm3;
    GameObject wallImm4;
    GameObject wallImm5;
    GameObject wallImm6;
    GameObject wallImm7;
    GameObject wallImm8;
    GameObject wallImm9;
    GameObject wallImm10;
    GameObject wallImm11;
    GameObject wallImm12;

    bool mouse;

    void Start()
    {
        // Needs an object named SceneManager carrying a SceneManagement component; the size must
        // be known before anything is built.
        dim = GameObject.Find("SceneManager").GetComponent<SceneManagement>().GetSize();
        uiLose.SetActive(false);
        uiWin.SetActive(false);
        uiSwipes = GameObject.Find("TextUI");

        mouse = false;

        // Cubes must exist before their walls are placed and before the centre cubes are removed
        // below; GenerateWalls also needs a child named Walls.
        matrix =  GenerateMatrice(dim);
        GenerateWalls(dim);

        // Removes the 2×2 centre block; for dim = 8, dim/2 = 4 gives cubes 3_3, 3_4, 4_3 and 4_4.
        // Swipes that involve these cells find no cube and do nothing.
        Destroy(transform.Find("Cube_"+(dim/2 -1)+"_"+(dim/2 -1)).gameObject);
        Destroy(transform.Find("Cube_"+(dim/2 -1)+"_"+(dim/2)).gameObject);
        Destroy(transform.Find("Cube_"+(dim/2)+"_"+(dim/2 -1)).gameObject);
        Destroy(transform.Find("Cube_"+(dim/2)+"_"+(dim/2)).gameObject);
        
        // Centred in that hole, at (3.5, 0.2, 3.5) for dim = 8.
        Instantiate(start, new Vector3(dim/2f - 0.5f, 0.2f, dim/2f - 0.5f), Quaternion.identity, transform);

        // Wall_vertical_i_j stands at x = i - 0.5, so for dim = 8 these six sit at x = 3.5 inside
        // the hole and at x = 4.5 and 2.5 on its east and west sides, in rows z = 3 and 4.
        wallImm1 = transform.Find("Walls/Wall_vertical_" + (dim/2) + "_" + (dim/2 - 1)).gameObject;
        wallImm2 = transform.Find("Walls/Wall_vertical_" + (dim/2) + "_" + (dim/2)).gameObject;
        wallImm3 = transform.Find("Walls/Wall_vertical_" + (dim/2 + 1) + "_" + (dim/2 - 1)).gameObject;
        wallImm4 = transform.Find("Walls/Wall_vertical_" + (dim/2 + 1) + "_" + (dim/2)).gameObject;
        wallImm5 = transform.Find("Walls/Wall_vertical_" + (dim/2 - 1) + "_" + (dim/2)).gameObject;
        wallImm6 = transform.Find("Walls/Wall_vertical_" + (dim/2 - 1) + "_" + (dim/2 - 1)).gameObject;

        // Wall_horizontal_i_j lies at z = j - 0.5: for dim = 8 that is z = 3.5 inside the hole and
        // z = 4.5 and 2.5 on its north and south sides.
        wallImm7 = transform.Find("Walls/Wall_horizontal_" + (dim/2) + "_" + (dim/2)).gameObject;
        wallImm8 = transform.Find("Walls/Wall_horizontal_" + (dim/2 - 1) + "_" + (dim/2)).gameObject;
        wallImm9 = transform.Find("Walls/Wall_horizontal_" + (dim/2 - 1) + "_" + (dim/2 + 1)).gameObject;
        wallImm10 = transform.Find("Walls/Wall_horizontal_" + (dim/2) + "_" + (dim/2 + 1)).gameObject;
        wallImm11 = transform.Find("Walls/Wall_horizontal_" + (dim/2 - 1) + "_" + (dim/2 - 1)).gameObject;
        wallImm12 = transform.Find("Walls/Wall_horizontal_" + (dim/2) + "_" + (dim/2 - 1)).gameObject;

        // With renderer and collider off, these walls neither show nor block the player, even when
        // ActualizeWalls later moves them.
        wallImm1.GetComponent<Renderer>().enabled = false;
        wallImm2.GetComponent<Renderer>().enabled = false;
        wallImm3.GetComponent<Renderer>().enabled = false;
        wallImm4.GetComponent<Renderer>().enabled = false;
        wallImm5.GetComponent<Renderer>().enabled = false;
        wallImm6.GetComponent<Renderer>().enabled = false;
        wallImm7.GetComponent<Renderer>().enabled = false;
        wallImm8.GetComponent<Renderer>().enabled = false;
        wallImm9.GetComponent<Renderer>().enabled = false;
        wallImm10.GetComponent<Renderer>().enabled = false;
        wallImm11.GetComponent<Renderer>().enabled = false;
        wallImm12.GetComponent<Renderer>().enabled = false;

        wallImm1.GetComponent<Collider>().enabled = false;
        wallImm2.GetComponent<Collider>().enabled = false;
        wallImm3.GetComponent<Collider>().enabled = false;
        wallImm4.GetComponent<Collider>().enabled = false;
        wallImm5.GetComponent<Collider>().enabled = false;
        wallImm6.GetComponent<Collider>().enabled = false;
        wallImm7.GetComponent<Collider>().enabled = false;
        wallImm8.GetComponent<Collider>().enabled = false;
        wallImm9.GetComponent<Collider>().enabled = false;
        wallImm10.GetComponent<Collider>().enabled = false;
        wallImm11.GetComponent<Collider>().enabled = false;
        wallImm12.GetComponent<Collider>().enabled = false;

        // The cubes span 0 to dim - 1 on x and z, so centring at dim/2 - 0.5 and scaling to dim by
        // dim covers every cell.
        GameObject instantiatedGround = Instantiate(ground, new Vector3(dim/2f - 0.5f, 0.3f, dim/2f - 0.5f), Quaternion.identity, transform);
        instantiatedGround.transform.localScale = new Vector3(dim, 0.1f, dim);

        // For dim = 8 this is (4, 1, 4), which rounds to cell 4_4, one of the removed cells, so
        // swipes do nothing until the player walks onto a cube.
        player.transform.position = new Vector3(dim/2f, 1.0f, dim/2f);

        // For each index i, one pillar goes on each of the four sides just outside the cells, at z
        // = dim, x = dim, x = -1 and z = -1, all at y = 4.
        for (int i = 0; i < dim; ++i){

            GameObject instantiatedPillar1 = Instantiate(pillar, new Vector3(i, 4.0f, dim), Quaternion.identity, transform);
            GameObject instantiatedPillar2 = Instantiate(pillar, new Vector3(dim, 4.0f, i), Quaternion.identity, transform);
            GameObject instantiatedPillar3 = Instantiate(pillar, new Vector3(-1f, 4.0f, i), Quaternion.identity, transform);
            GameObject instantiatedPillar4 = Instantiate(pillar, new Vector3(i, 4.0f, -1f), Quaternion.identity, transform);

            instantiatedPillar1.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            instantiatedPillar2.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            instantiatedPillar3.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            instantiatedPillar4.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

            // A second ring alternates by index: even i gets pillars at y = 0 and scale 0.01, odd
            // i at y = -4.6 and scale 0.0125.
            if (i % 2 == 0) {
                GameObject instantiatedPillar5 = Instantiate(pillar, new Vector3(i, 0.0f, dim), Quaternion.identity, transform);
                GameObject instantiatedPillar6 = Instantiate(pillar, new Vector3(dim, 0.0f, i), Quaternion.identity, transform);
                GameObject instantiatedPillar7 = Instantiate(pillar, new Vector3(-1f, 0.0f, i), Quaternion.identity, transform);
                GameObject instantiatedPillar8 = Instantiate(pillar, new Vector3(i, 0.0f, -1f), Quaternion.identity, transform);

                instantiatedPillar5.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                instantiatedPillar6.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                instantiatedPillar7.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                instantiatedPillar8.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            }
            else {
                GameObject instantiatedPillar9 = Instantiate(pillar, new Vector3(i, -4.6f, dim), Quaternion.identity, transform);
                GameObject instantiatedPillar10 = Instantiate(pillar, new Vector3(dim, -4.6f, i), Quaternion.identity, transform);
                GameObject instantiatedPillar11 = Instantiate(pillar, new Vector3(-1f, -4.6f, i), Quaternion.identity, transform);
                GameObject instantiatedPillar12 = Instantiate(pillar, new Vector3(i, -4.6f, -1f), Quaternion.identity, transform);

                instantiatedPillar9.transform.localScale = new Vector3(0.0125f, 0.0125f, 0.0125f);
                instantiatedPillar10.transform.localScale = new Vector3(0.0125f, 0.0125f, 0.0125f);
                instantiatedPillar11.transform.localScale = new Vector3(0.0125f, 0.0125f, 0.0125f);
                instantiatedPillar12.transform.localScale = new Vector3(0.0125f, 0.0125f, 0.0125f);
            }
        }
    }

    void Update()
    {
        // Input counts while swipes is zero or more, so a swipe made at 0 leaves -1 and from the
        // next frame on the lose screen is shown instead.
        if (swipes > -1) {
            // Left and Right swap toward x - 1 and x + 1; keys pressed in the same frame are all
            // applied, in this order.
            if(Input.GetKeyDown(KeyCode.LeftArrow)){
                SwipeGauche();
            }
            if(Input.GetKeyDown(KeyCode.RightArrow)){
                SwipeDroite();
            }
            if(Input.GetKeyDown(KeyCode.UpArrow)){
                // Up swaps toward z + 1 and Down swaps toward z - 1.
                SwipeHaut();
            }
            if(Input.GetKeyDown(KeyCode.DownArrow)){
                SwipeBas();
            }
        }
        else {
            uiLose.SetActive(true);
        }

        // Refreshed every frame from swipes, including after either end screen appears.
        textSwipes.text = swipes.ToString();

        // Runs every frame while an end screen is active, keeping the cursor free and the
        // first-person controller off.
        if (uiWin.activeInHierarchy) {
            mouse = true;
            Cursor.visible = mouse;
            Cursor.lockState = CursorLockMode.None;
            player.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().enabled = false;
        }

        if (uiLose.activeInHierarchy) {
            mouse = true;
            Cursor.visible = mouse;
            Cursor.lockState = CursorLockMode.None;
            player.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().enabled = false;
        }
    }

    /// <summary>
    /// Swaps the cube under the player with the one at x - 1; SwipeDroite, SwipeBas and SwipeHaut
    /// follow the same steps toward x + 1, z - 1 and z + 1.
    /// </summary>
    void SwipeGauche(){
        // Adding 0.5 then truncating rounds to the nearest cell: x = 3.6 gives 4 and x = 3.4 gives
        // 3.
        int x = (int) (player.transform.position.x + 0.5f);
        int z = (int) (player.transform.position.z + 0.5f);
        
        Transform cubeSwipePrevious = null;
        Transform cubeSwipeNext = null;
        
        // transform.Find searches only direct children by name, so this works only while every
        // cube's name matches its current cell.
        if (transform.Find("Cube_" + x + "_" + z)){
            cubeSwipePrevious = transform.Find("Cube_" + x + "_" + z);
        }
        if (transform.Find("Cube_" + (x - 1) + "_" + z)){
            cubeSwipeNext = transform.Find("Cube_" + (x - 1) + "_" + z);
        }

        // Both cubes must exist; at the board edge or beside the removed centre cells one is
        // absent, nothing moves and no swipe is spent. This also keeps the matrix indices below
        // within 0 to dim - 1.
        if (cubeSwipePrevious != null && cubeSwipeNext != null){
            // Final positions are set first; MoveFrom then animates each cube from the other's
            // former cell to its new one over one second.
            cubeSwipePrevious.position = new Vector3 (x - 1, 0, z);
            cubeSwipeNext.position = new Vector3 (x, 0, z);

            // After the assignments above this is x - 1, the cell the next cube started from, so
            // that cube animates out of its old place.
            Vector3 previousPos = cubeSwipePrevious.position;
            iTween.MoveFrom(cubeSwipePrevious.gameObject, cubeSwipeNext.position, 1f);
            iTween.MoveFrom(cubeSwipeNext.gameObject, previousPos, 1f);

            // Renaming keeps later lookups right: the cube now at x - 1 must answer to
            // Cube_(x-1)_z and the other to Cube_x_z.
            cubeSwipePrevious.gameObject.name = "Cube_" + (x - 1) + "_" + z;
            cubeSwipeNext.gameObject.name = "Cube_" + x + "_" + z;

            int swap = matrix[x, z];
            matrix[x, z] = matrix[x - 1, z];
            matrix[x - 1, z] = swap;

            // Walls are set from the new colours before the swipe is counted.
            ActualizeWalls(dim);

            swipes = swipes - 1;

        }
    }

    /// <summary>
    /// Same steps as SwipeGauche, toward x + 1.
    /// </summary>
    void SwipeDroite(){
        int x = (int) (player.transform.position.x + 0.5f);
        int z = (int) (player.transform.position.z + 0.5f);

        Transform cubeSwipePrevious = null;
        Transform cubeSwipeNext = null;

        if (transform.Find("Cube_" + x + "_" + z) != null){
            cubeSwipePrevious = transform.Find("Cube_" + x + "_" + z);
        }
        if (transform.Find("Cube_" + (x + 1) + "_" + z)){
            cubeSwipeNext = transform.Find("Cube_" + (x + 1) + "_" + z);
        }

        if (cubeSwipePrevious != null && cubeSwipeNext != null){
            cubeSwipePrevious.position = new Vector3 (x + 1, 0, z);
            cubeSwipeNext.position = new Vector3 (x, 0, z);

            Vector3 previousPos = cubeSwipePrevious.position;
            iTween.MoveFrom(cubeSwipePrevious.gameObject, cubeSwipeNext.position, 1f);
            iTween.MoveFrom(cubeSwipeNext.gameObject, previousPos, 1f);

            cubeSwipePrevious.gameObject.name = "Cube_" + (x + 1) + "_" + z;
            cubeSwipeNext.gameObject.name = "Cube_" + x + "_" + z;

            int swap = matrix[x, z];
            matrix[x, z] = matrix[x + 1, z];
            matrix[x + 1, z] = swap;

            ActualizeWalls(dim);

            swipes = swipes - 1;

        }
    }

    /// <summary>
    /// Same steps as SwipeGauche, toward z - 1.
    /// </summary>
    void SwipeBas(){
        int x = (int) (player.transform.position.x + 0.5f);
        int z = (int) (player.transform.position.z + 0.5f);

        Transform cubeSwipePrevious = null;
        Transform cubeSwipeNext = null;

        if (transform.Find("Cube_" + x + "_" + z)){
            cubeSwipePrevious = transform.Find("Cube_" + x + "_" + z);
        }
        if (transform.Find("Cube_" + x + "_" + (z - 1))){
            cubeSwipeNext = transform.Find("Cube_" + x + "_" + (z - 1));
        }

        if (cubeSwipePrevious != null && cubeSwipeNext != null){
            cubeSwipePrevious.position = new Vector3 (x, 0, z - 1);
            cubeSwipeNext.position = new Vector3 (x, 0, z);

            Vector3 previousPos = cubeSwipePrevious.position;
            iTween.MoveFrom(cubeSwipePrevious.gameObject, cubeSwipeNext.position, 1f);
            iTween.MoveFrom(cubeSwipeNext.gameObject, previousPos, 1f);

            cubeSwipePrevious.gameObject.name = "Cube_" + x + "_" + (z - 1);
            cubeSwipeNext.gameObject.name = "Cube_" + x + "_" + z;

            int swap = matrix[x, z];
            matrix[x, z] = matrix[x, z - 1];
            matrix[x, z - 1] = swap;

            ActualizeWalls(dim);

            swipes = swipes - 1;

        }
    }

    /// <summary>
    /// Same steps as SwipeGauche, toward z + 1.
    /// </summary>
    void SwipeHaut(){
        int x = (int) (player.transform.position.x + 0.5f);
        int z = (int) (player.transform.position.z + 0.5f);

        Transform cubeSwipePrevious = null;
        Transform cubeSwipeNext = null;

        if (transform.Find("Cube_" + x + "_" + z)){
            cubeSwipePrevious = transform.Find("Cube_" + x + "_" + z);
        }
        if (transform.Find("Cube_" + x + "_" + (z + 1))){
            cubeSwipeNext = transform.Find("Cube_" + x + "_" + (z + 1));
        }

        if (cubeSwipePrevious != null && cubeSwipeNext != null){
            cubeSwipePrevious.position = new Vector3 (x, 0, z + 1);
            cubeSwipeNext.position = new Vector3 (x, 0, z);

            Vector3 previousPos = cubeSwipePrevious.position;
            iTween.MoveFrom(cubeSwipePrevious.gameObject, cubeSwipeNext.position, 1f);
            iTween.MoveFrom(cubeSwipeNext.gameObject, previousPos, 1f);

            cubeSwipePrevious.gameObject.name = "Cube_" + x + "_" + (z + 1);
            cubeSwipeNext.gameObject.name = "Cube_" + x + "_" + z;

            int swap = matrix[x, z];
            matrix[x, z] = matrix[x, z + 1];
            matrix[x, z + 1] = swap;

            ActualizeWalls(dim);

            swipes = swipes - 1;

        }
    }

    /// <summary>
    /// Creates one cube per cell, named Cube_i_j at (i, 0, j), and returns the filled matrix; for
    /// size 3 it makes nine cubes and entry [2, 2] is 4.
    /// </summary>
    private int[,] GenerateMatrice(int size){
        int[,] generatedMatrice = new int[size, size];

        for (int i = 0; i < size; ++i){
            for (int j = 0; j < size; ++j){
                generatedMatrice[i, j] = i * j;
                
                GameObject instantiatedCube = Instantiate(cube, new Vector3(i,0,j), Quaternion.identity, transform);
                instantiatedCube.name = "Cube_" + i + "_" + j;
                instantiatedCube.transform.localScale = new Vector3(0.83f, 0.83f, 0.83f);

                // Random.Range with integer bounds leaves out the upper one, so random is 0, 1 or
                // 2 and every cube gets one of the three colours below.
                int random = Random.Range(0, 3);
                Renderer cubeRenderer = instantiatedCube.GetComponent<Renderer>();
                switch (random){
                    case 0 :
                        cubeRenderer.material.color = Color.red;
                        break;
                    case 1 :
                        cubeRenderer.material.color = Color.green;
                        break;
                    case 2 :
                        cubeRenderer.material.color = Color.blue;
                        break;
                }
            }
        }
        return generatedMatrice;
    }

    /// <summary>
    /// Gives each cell a vertical wall on its x - 0.5 side and a horizontal wall on its z - 0.5
    /// side, both at y = -3 under the Walls child. No wall is made at x = dim - 0.5 or z = dim -
    /// 0.5.
    /// </summary>
    private void GenerateWalls(int size){
        for (int i = 0; i < size; ++i){
            for (int j = 0; j < size; ++j){

                GameObject instantiatedWallVertical = Instantiate(wall, new Vector3(i - 0.5f, -3.0f, j), Quaternion.identity, transform.Find("Walls"));
                instantiatedWallVertical.name = "Wall_vertical_" + i + "_" + j;
                instantiatedWallVertical.transform.localScale = new Vector3(0.83f, 0.83f, 0.83f);

                GameObject instantiatedWallHorizontal = Instantiate(wall, new Vector3(i, -3.0f, j- 0.5f), Quaternion.Euler(new Vector3(0f, 90f, 0f)), transform.Find("Walls"));
                instantiatedWallHorizontal.name = "Wall_horizontal_" + i + "_" + j;
                instantiatedWallHorizontal.transform.localScale = new Vector3(0.83f, 0.83f, 0.83f);

                // Walls at x = -0.5 (i = 0) or z = -0.5 (j = 0) lie outside the board and are
                // destroyed, so the west and south edges have none.
                if (instantiatedWallVertical != null) {
                    if (instantiatedWallVertical.transform.position.x < 0){
                        Destroy(instantiatedWallVertical);
                    }
                }

                if (instantiatedWallHorizontal != null) {
                    if (instantiatedWallHorizontal.transform.position.z < 0){
                        Destroy(instantiatedWallHorizontal);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Raises each wall between two neighbouring cubes of different colour, tweening it over three
    /// seconds from y = -3 up to 0.4, and records it in raisedWalls. PickUp calls it once the
    /// pickup is taken.
    /// </summary>
    public void StartWalls(int size){

        // Color.black marks that no neighbour colour has been read; cubes are only red, green or
        // blue, so it never equals a cube colour.
        Color previousCube = Color.black;
        Color leftCube = Color.black;
        Color actualCube = Color.black;

        for (int x = 0; x < size ; ++x){
            for(int z = 0; z < size; ++z){

                // GameObject.Find searches the whole scene by name, so cube and wall names must be
                // unique there.
                if (GameObject.Find("Cube_" + x + "_" + z) != null){
                    actualCube = transform.Find("Cube_" + x + "_" + z).gameObject.GetComponent<Renderer>().material.color;
                    
                    if (GameObject.Find("Cube_" + (x - 1) + "_" + z) != null && (x - 1) >= 0){
                        previousCube = transform.Find("Cube_" + (x-1) + "_" + z).gameObject.GetComponent<Renderer>().material.color;
                    }

                    if (GameObject.Find("Cube_" + x + "_" + (z - 1)) != null && (z - 1) >= 0){
                        leftCube = transform.Find("Cube_" + x + "_" + (z - 1)).gameObject.GetComponent<Renderer>().material.color;
                    }

                    // Example: Cube_2_5 red and Cube_3_5 green raise Wall_vertical_3_5, the wall
                    // at x = 2.5 between them.
                    if (previousCube != Color.black && previousCube != actualCube) {
                        Transform wallToUp1 = GameObject.Find("Wall_vertical_" + x + "_" + z).transform;
                        wallToUp1.position = new Vector3(x - 0.5f, 0.4f, z);
                        Vector3 wallVerticalPos = new Vector3(x - 0.5f, -3f, z);
                        iTween.MoveFrom(wallToUp1.gameObject, wallVerticalPos, 3f);
                        raisedWalls.Add(wallToUp1);
                    }
                    // z != 0 skips the row of horizontal walls at z = -0.5 that GenerateWalls
                    // destroyed.
                    if (leftCube != Color.black && leftCube != actualCube && z != 0) {
                        Transform wallToUp2 = GameObject.Find("Wall_horizontal_" + x + "_" + z).transform;
                        wallToUp2.position = new Vector3(x, 0.4f, z - 0.5f); 
                        Vector3 wallHorizontalPos = new Vector3(x, -3f, z - 0.5f);
                        iTween.MoveFrom(wallToUp2.gameObject, wallHorizontalPos, 3f);
                        raisedWalls.Add(wallToUp2);
                    }
                }
            }
        }        
    }

    /// <summary>
    /// Rescans the whole board after a swap and moves only the walls whose state must change, using
    /// raisedWalls to tell which are already up.
    /// </summary>
    private void ActualizeWalls(int size){
        Color previousCube = Color.black;
        Color leftCube = Color.black;
        Color actualCube = Color.black;

        for (int x = 0; x < size ; ++x){
            for(int z = 0; z < size; ++z){

                // Cells of the removed centre block have no cube and are skipped.
                if (GameObject.Find("Cube_" + x + "_" + z) != null){
                    actualCube = transform.Find("Cube_" + x + "_" + z).gameObject.GetComponent<Renderer>().material.color;
                    
                    if (GameObject.Find("Cube_" + (x - 1) + "_" + z) != null && (x - 1) >= 0){
                        previousCube = transform.Find("Cube_" + (x-1) + "_" + z).gameObject.GetComponent<Renderer>().material.color;
                    }

                    if (GameObject.Find("Cube_" + x + "_" + (z - 1)) != null && (z - 1) >= 0){
                        leftCube = transform.Find("Cube_" + x + "_" + (z - 1)).gameObject.GetComponent<Renderer>().material.color;
                    }

                    if (previousCube != Color.black && previousCube != actualCube) {
                        Transform wallToUp1 = GameObject.Find("Wall_vertical_" + x + "_" + z).transform;
                        // Only a wall that is down or sinking is raised, and only one that stands
                        // or is rising is lowered, even while its last tween still runs.
                        if (raisedWalls.Add(wallToUp1)) {
                            wallToUp1.position = new Vector3(x - 0.5f, 0.4f, z);
                            Vector3 wallVerticalPos = new Vector3(x - 0.5f, -3f, z);
                            iTween.MoveFrom(wallToUp1.gameObject, wallVerticalPos, 3f);
                        }
                    }
                    else if (previousCube != Color.black && previousCube == actualCube) {
                        // Lowering sets the final height -3 and tweens from 0.4; if Cube_3_5 turns
                        // red beside a red Cube_2_5, Wall_vertical_3_5 sinks.
                        Transform wallToDown1 = GameObject.Find("Wall_vertical_" + x + "_" + z).transform;
                        if (raisedWalls.Remove(wallToDown1)) {
                            wallToDown1.position = new Vector3(x - 0.5f, -3f, z);
                            Vector3 wallVerticalPos = new Vector3(x - 0.5f, 0.4f, z);
                            iTween.MoveFrom(wallToDown1.gameObject, wallVerticalPos, 3f);
                        }
                    }
                    // Same rule for the horizontal wall at z - 0.5, between this cube and the one
                    // at z - 1.
                    if (leftCube != Color.black && leftCube != actualCube) {
                        if (z != 0) {
                            Transform wallToUp2 = GameObject.Find("Wall_horizontal_" + x + "_" + z).transform;
                            if (raisedWalls.Add(wallToUp2)) {
                                wallToUp2.position = new Vector3(x, 0.4f, z - 0.5f); 
                                Vector3 wallHorizontalPos = new Vector3(x, -3f, z - 0.5f);
                                iTween.MoveFrom(wallToUp2.gameObject, wallHorizontalPos, 3f);
                            }
                        }
                    }
                    else if (leftCube != Color.black && leftCube == actualCube) {
                        if (z != 0) {
                            Transform wallToDown2 = GameObject.Find("Wall_horizontal_" + x + "_" + z).transform;
                            if (raisedWalls.Remove(wallToDown2)) {                            
                                wallToDown2.position = new Vector3(x, -3f, z - 0.5f);     
                                Vector3 wallHorizontalPos = new Vector3(x, 0.4f, z - 0.5f);
                                iTween.MoveFrom(wallToDown2.gameObject, wallHorizontalPos, 3f);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the win screen and stops the player; on the next frame Update also frees the cursor
    /// because uiWin is active.
    /// </summary>
    public void Win(){
        uiWin.SetActive(true);
        player.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>().enabled = false;
    }
}
