/*
 * Drives the player object through a string state machine. It moves from "gamestartanimation" to
 * "inplay" once the GameStart animation ends. It then cycles "inplay", "lvlclr" and back to
 * "inplay" on each level clear, and ends in "dead" when it hits a wall. During play the player
 * moves diagonally in one of four directions, turned by screen buttons or the Z and X keys, and
 * the camera follows it. Reaching the End object scores 10 points through MainGameLoopScript,
 * pushes the old mazes away and spawns a new maze at a randomly offset spot. Dying hands control
 * to MainGameLoopScript through its static _gameMode and plays a camera shake.
 */
using UnityEngine;
using System.Collections;

using System;

[Serializable]
public class PlayerScript : MonoBehaviour {
    private Ray ray;
    private RaycastHit hit;
    public        GameObject player                ;
    public        GameObject MainCam                ;
    public        GameObject StartPrefab                ;
    public        GameObject EndPrefab                ;
    public        GameObject MazeAreaPrefab1                ;
    public        AudioClip rocketFlyBy                ;
    public        AudioClip smashSound                ;
    public        float moveSpeed                ;
    /// <summary>
    /// 1 to 4, clockwise from up-right: 1 is (+x,+y), 2 is (+x,-y), 3 is (-x,-y) and 4 is (-x,+y),
    /// stepped with wraparound in CheckInput.
    /// </summary>
    public        int direction                ;
    public        int temp                ;
    public        int pX                ;
    public        int pY                ;
    public        int tempX                ;
    public        int tempY                ;
    public        float speed                ;
    /// <summary>
    /// One of "gamestartanimation", "inplay", "lvlclr" or "dead"; Update compares it as a string on
    /// each frame.
    /// </summary>
    public        string mode                ;
    /// <summary>
    /// Set to 1 on a wall hit; Update uses it to start the shake once and to stop the particles at
    /// 25.
    /// </summary>
    public        int deathCounter                ;
    public        bool playerMoveUpLvl                ;
    public        Vector3 lvlUpTarget                ;
    public        GameObject[] MazeAllArray                ;
    
    public  virtual  void Start (){
        moveSpeed = 12;
        direction = 1;
        playerMoveUpLvl = false;
        deathCounter = 0;
        speed = 3;
        lvlUpTarget = new Vector3(0, 0, 100);
        // newLvl fills tempX and tempY from the player's current position, so it must run before
        // the maze is placed there.
        newLvl();
        // The maze is placed at the player's depth and turned 45 degrees about z to line up with
        // the diagonal movement.
        Instantiate(MazeAreaPrefab1, new Vector3(tempX, tempY, player.transform.position.z), Quaternion.Euler(0, 0, 45));
        GameObject.FindGameObjectWithTag("PlayerEmpty").animation.Play("GameStart");
        mode = "gamestartanimation";
    }
    
    public  virtual  void Update (){
        
        if (mode == "gamestartanimation"){
           // Input and movement stay off until the start animation has finished.
           if (!GameObject.FindGameObjectWithTag("PlayerEmpty").animation.IsPlaying("GameStart")){
            mode = "inplay";
           }            
        }
        if (mode == "inplay" || mode == "lvlclr"){
            
            Vector3 tempPos = MainCam.transform.position;
            // The camera keeps 14 units behind the player and matches its height on every frame.
            tempPos.z = player.transform.position.z - 14;
            MainCam.transform.position = tempPos;
            tempPos = MainCam.transform.position;
            tempPos.y = player.transform.position.y;
            MainCam.transform.position = tempPos;
            
            // Horizontal follow stops outside -28 to 39, so near those edges the camera holds its
            // last x while the player moves on.
            if (player.transform.position.x <= -28){
            }
            else{
                if (player.transform.position.x >= 39){
                }
                else{
                    tempPos = MainCam.transform.position;
                    tempPos.x = player.transform.position.x;
                    MainCam.transform.position = tempPos;
                }
            }
        }
        if (mode == "inplay" || mode == "lvlclr"){
            // Movement continues during "lvlclr" so the player keeps going while turns are locked.
            if(mode == "inplay"){
                CheckInput();
            }
            
            UpdatePlayerMovement();  
            
        }
        if (mode == "dead"){
            if (deathCounter == 1)
            {
                // Starts the shake and signals the game loop on the first dead frame only, since
                // deathCounter is incremented just after.
                StartCoroutine(deathSeq());
                MainGameLoopScript._gameMode = "dead";                
            }
            if (deathCounter == 25)
            {
                // Stops the burst of 2000 particles per second, set on impact, after 25 frames.
                GameObject.FindGameObjectWithTag("Player").particleSystem.emissionRate = 0;
            }
            deathCounter++; 
        }
    }
    
    public IEnumerator deathSeq (){
        int temp;
        // The starting camera position is stored so it can be put back after shaking.
        float tempX = Camera.mainCamera.transform.position.x;
        float tempY = Camera.mainCamera.transform.position.y;
        float tempZ = Camera.mainCamera.transform.position.z;
        float shakeX;
        float shakeY;
        float shakeZ;
        // 13 steps 0.04 seconds apart, about 0.52 seconds of shaking in all.
        for (temp = 0; temp <= 12; temp++)
        {
          // Each step offsets from where the camera is now, not from the start, so the shake can
          // drift up to 1 unit per axis per step until the reset below.
          shakeX = Camera.mainCamera.transform.position.x;
          shakeY = Camera.mainCamera.transform.position.y;
          shakeZ = Camera.mainCamera.transform.position.z;  
          yield return new WaitForSeconds(0.04f);
          Vector3 tempPos = Camera.mainCamera.transform.position;
          tempPos.x = UnityEngine.Random.Range(shakeX-1, shakeX+1);
          Camera.mainCamera.transform.position = tempPos;
          tempPos = Camera.mainCamera.transform.position;
          tempPos.y = UnityEngine.Random.Range(shakeY-1, shakeY+1);
          Camera.mainCamera.transform.position = tempPos;
          tempPos = Camera.mainCamera.transform.position;
          tempPos.z = UnityEngine.Random.Range(shakeZ-1, shakeZ+1);
          Camera.mainCamera.transform.position = tempPos;
          new WaitForFixedUpdate();
          new WaitForFixedUpdate();
        }
        // Puts the camera back on each axis. In the dead state Update no longer moves the camera,
        // so nothing else competes with this reset.
        Vector3 resetPos = Camera.mainCamera.transform.position;
        resetPos.x = tempX;
        Camera.mainCamera.transform.position = resetPos;
        resetPos = Camera.mainCamera.transform.position;
        resetPos.y = tempY;
        Camera.mainCamera.transform.position = resetPos;         
        resetPos = Camera.mainCamera.transform.position;
        resetPos.z = tempZ;
        Camera.mainCamera.transform.position = resetPos; 
    }
    
    public  virtual  void UpdatePlayerMovement (){
        // Waits for LvlClear6 to end, then turns the collider back on, picks a new spot and spawns
        // the next maze before play resumes.
        if (mode == "lvlclr"){
            if (!GameObject.FindGameObjectWithTag("PlayerEmpty").animation.IsPlaying("LvlClear6")){
                player.collider.enabled = true;
                newLvl();
                Instantiate(MazeAreaPrefab1, new Vector3(tempX, tempY, player.transform.position.z), Quaternion.Euler(0, 0, 45));
                Debug.Log("LVL : " + temp + " tempX: " + tempX + "tempY: " + tempY);
                Debug.Log("here" + player.transform.position.z);
                mode = "inplay";
            }
        }
        if (direction == 1){
            // The move is taken in the camera's axes at moveSpeed units per second on each axis;
            // at 12 that is about 17 units per second along the diagonal.
            player.transform.Translate(new Vector3(1, 1, 0) * (Time.deltaTime * moveSpeed), Camera.main.transform);            
        }
        if (direction == 2){
            player.transform.Translate(new Vector3(1, -1, 0) * (Time.deltaTime * moveSpeed), Camera.main.transform);
        }
        if (direction == 3){
            player.transform.Translate(new Vector3(-1, -1, 0) * (Time.deltaTime * moveSpeed), Camera.main.transform);
        }
        if (direction == 4){
            player.transform.Translate(new Vector3(-1, 1, 0) * (Time.deltaTime * moveSpeed), Camera.main.transform);            
        }
    }
    
    public  virtual  void newLvl (){
        // The integer Range gives 1 to 4, one for each of the four fixed offsets below.
        temp = UnityEngine.Random.Range(1, 5);
        // The cast truncates toward zero, so -3.7 becomes -3.
        pX = ((int) player.transform.position.x);
        pY = ((int) player.transform.position.y);
        int choice = (temp);
        if (choice == 1) {
            tempX = pX - 7;
            tempY = pY - 3;
        }
        else if (choice == 2) {
            tempX = pX + 3;
            tempY = pY + 16;
        }
        else if (choice == 3) {
            tempX = pX + 6;
            tempY = pY + 2;
        }
        else if (choice == 4) {
            tempX = pX - 1;
            tempY = pY - 5;
        }
        // Any result outside x -10 to 22 or y -11 to 15 calls newLvl again to draw a new offset
        // from the same player position. For example, with the player at x 20, choice 3 gives x 26
        // and another draw is made.
        if (tempY < -11){
            newLvl();
            Debug.Log("Recalced y-11");
        }
        if (tempY > 15){
            newLvl();
            Debug.Log("Recalced y+15");
        }
        if (tempX < -10){
            newLvl();
            Debug.Log("Recalced x -10");
        }
        if (tempX > 22){
            newLvl();
            Debug.Log("Recalced x +22");
        }
    }
    
    public  virtual  void CheckInput (){
        if ( Input.GetMouseButtonDown(0) )
            {
            // Clicks are matched by the name of the object the ray hits. Left turns
            // counterclockwise and right turns clockwise.
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit)) 
            {
                Debug.Log(hit.transform.tag);
                if (hit.transform.name == "LeftButtonPlane")
                {
                    direction--;
                    if(direction <= 0){
                        direction = 4;
                    }
                    Debug.Log("LEFT...." + direction);
                }   
                if (hit.transform.name == "RightButtonPlane")
                {
                    direction++;
                    if(direction >= 5){
                        direction = 1;
                    }
                    Debug.Log("Right...." + direction);                
                }                 
            }
            }
        // Z and X repeat the left and right turns, with the same wraparound between 1 and 4.
        if (Input.GetKeyDown(KeyCode.Z ))
        {
            direction--;
            if(direction <= 0){
                direction = 4;
            }
        }
        if (Input.GetKeyDown(KeyCode.X ))
        {
            direction++;
            if(direction >= 5){
                direction = 1;
            }
        }
    }
    
    public  virtual  void OnCollisionEnter ( Collision collision   ){
        Debug.Log("HIT : " + collision.transform.tag);
        // The mode check makes the first contact with End count only once, even if more contacts
        // follow.
        if (collision.transform.tag == "End" && mode == "inplay"){
            mode = "lvlclr";
            audio.PlayOneShot(rocketFlyBy);
            // The shared score is raised before AwardScore, which reads it to update the label.
            MainGameLoopScript.score += 10;
            MainGameLoopScript.AwardScore();
            // While the collider is off, no collisions are reported, so nothing can kill or
            // re-score the player during the clear animation.
            player.collider.enabled = false;
            // Every existing maze is pushed 150 units deeper in z, and the next maze is spawned
            // later at the player's depth.
            MazeAllArray = GameObject.FindGameObjectsWithTag("MazeAreaPrefab1");
            foreach (GameObject maze in MazeAllArray) {
                Vector3 tempPos = maze.transform.position;
                tempPos.z += 150;
                maze.transform.position = tempPos;
            }
            GameObject.FindGameObjectWithTag("PlayerEmpty").animation.Play("LvlClear6");
            // Removes the reached End object. The FindGameObjectWithTag lookup in Update finds the
            // next maze's End.
            Destroy(GameObject.FindGameObjectWithTag("End"));
        }   
        // && binds tighter than ||, so the mode check applies only to the "cube" tag, and the four
        // wall tags kill in any mode.
        if(collision.transform.tag == "wall1" || collision.transform.tag == "wall2" || collision.transform.tag == "wall3" || collision.transform.tag == "wall4" || collision.transform.tag == "cube" && mode == "inplay"){
            audio.Stop();
            // A world-space burst stays where the player was while its renderer is hidden, which
            // shows the smash.
            GameObject.FindGameObjectWithTag("Player").particleSystem.emissionRate = 2000;
            GameObject.FindGameObjectWithTag("Player").particleSystem.simulationSpace = ParticleSystemSimulationSpace.World;
            GameObject.FindGameObjectWithTag("Player").renderer.enabled = false;
            audio.PlayOneShot(smashSound);
            mode = "dead";
            // Update acts on this value on the next frame to start the shake and signal the game
            // loop.
            deathCounter = 1;
        }
    }
    
    public  virtual  void Main (){
        
    }
    
    public PlayerScript () {
    }
}
