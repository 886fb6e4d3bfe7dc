/*
 * Runs the game scene's shared state and the end of each run, alongside the player object's
 * script. Each frame it turns the light cube and, during play, tints the walls and light cube from
 * the audio spectrum. The player script sets the static _gameMode to "dead", and Update copies
 * that into gameMode to start a frame-counted death sequence. That sequence saves scores, slides
 * in the retry and exit buttons, and lets either button reload GameScene or go to TitleScreen. The
 * static score and the AwardScore call are also used from the player script.
 */
using UnityEngine;

using System;

[Serializable]
public class MainGameLoopScript : MonoBehaviour {   
    private Ray ray;
    private RaycastHit hit;
    public        AudioClip music1                ;
    [NonSerialized]
    public static int     score        ;
    [NonSerialized]
    public static int     hiScore                ;
    [NonSerialized]
    public static int     totalPlays                ;
    public        int     counter                ;
    public        string  gameMode            ;
    [NonSerialized]
    public static string  _gameMode                ;
    public        int     i                ;
    public        int     ii                ;
    
    public        GameObject  BKGCubePrefab1                ;
    public        GameObject  BKGCubePrefab2                ;
    public        GameObject  BKGCubePrefab3                ;
    public        GameObject  BKGCubePrefab4                ;
    public        Color       color1                ;
    public        Color       color2                ;
    public        int         temp                ;
    public        int         deathcounter                ;
    public        float[]     samples                ;
    [NonSerialized]
    public static float[]     curValues                ;
    public        int         count                ;
    public        float       diff                ;
    public        float       average                ;
    public        int         sampleCount                ;
    public        int         j                ;
    public        string      ss                ;
    public        Texture2D   SampleImg                ;
    public        int         colorCounter                ;
    public        GameObject[]    bkgCube1Array                ;
    public        GameObject[]    bkgCube2Array                ;
    
    public  virtual  void Start (){
        colorCounter = 0;
        counter = 0;
        gameMode = "gameplay";   
        // 1024 matches the size of the spectrum buffer that AudioListener.GetSpectrumData fills
        // each frame.
        samples = new float[1024];
        curValues = new float[9];     
        _gameMode = "";
        audio.PlayOneShot(music1);
        score = 0;
        deathcounter = 0;
        // PlayerPrefs.GetInt gives 0 when the key has never been saved, so the first run starts
        // with hiScore 0 and totalPlays 1.
        hiScore = UnityEngine.PlayerPrefs.GetInt("hiScore");
        totalPlays = UnityEngine.PlayerPrefs.GetInt("totalPlays");
        // The increment is only written back in savePlayerStats, so a run that never reaches the
        // death sequence does not raise the stored count.
        totalPlays++;
        Debug.Log("HiScore : " + hiScore);
    }
    
    public  virtual  void Update (){
        
        GameObject.FindGameObjectWithTag("LightCube").transform.Rotate(0, 0, 0.25f);
        
        // The one-way handoff from the player script; once dead, gameMode stays "dead" until the
        // scene is loaded again.
        if (_gameMode == "dead"){
            gameMode = _gameMode;
        }
        if (gameMode == "gameplay"){
            musicVisualizer();
        }
        if (gameMode == "dead"){
            audio.Stop();            
            // Every step below counts frames, not seconds, so the delays change with frame rate.
            deathcounter++;
            // Equality makes this run once per death, which keeps savePlayerStats from moving the
            // score text more than once.
            if (deathcounter == 25)
            {
                savePlayerStats();
            }
            if (deathcounter == 50)
            {
                GameObject.FindGameObjectWithTag("HUD").animation.Play("RetryExitSlideIn");                
                Debug.Log(deathcounter);
            }
            // From frame 125 on, the camera's x is pinned to 0 on every frame.
            if (deathcounter >= 125)
            {
                Vector3 tempPos = GameObject.FindGameObjectWithTag("MainCamera").transform.position;
                tempPos.x = 0;
                GameObject.FindGameObjectWithTag("MainCamera").transform.position = tempPos;
            }
            if ( Input.GetMouseButtonDown(0) )
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);                
            if (Physics.Raycast(ray, out hit)) 
            {
                if (hit.transform.name == "LeftButtonPlane")
                {
                    // Clicks are ignored until frame 66 of the death sequence, after the buttons
                    // have begun sliding in at frame 50.
                    if (deathcounter > 65)
                    {
                        Debug.Log("START NEW GAME....");
                        Application.LoadLevel("GameScene");
                    }
                } 
                if (hit.transform.name == "RightButtonPlane")
                {
                    if (deathcounter >65)
                    {
                        Debug.Log("START NEW GAME....");
                        Application.LoadLevel("TitleScreen");
                    }
                } 
            }
            }
        }
        
        counter++;
    }
    
    /// <summary>
    /// Only rewrites the score label; the caller must have changed score first.
    /// </summary>
    public static void AwardScore (){
        ((TextMesh)GameObject.FindWithTag("ScoreTxt").GetComponent(typeof(TextMesh))).text = score.ToString();
    }
        
    public  virtual  void GenerateBKGCubes (){
        // Builds a 13 by 18 grid of 234 cubes spaced 3 units apart: x runs from -16 to 20 and y
        // from -16 to 35, all at z 500.
        for (i = 0; (i <= 12); i++)
        {
            for (ii = 0; (ii <= 17); ii++)
            {
                // The integer Range excludes its upper bound, so temp is 1 to 4 and exactly one of
                // the four prefabs is placed per cell.
                temp = UnityEngine.Random.Range(1, 5);                
                if (temp == 1) {Instantiate(BKGCubePrefab1, new Vector3(((i * 3) - 16), ((ii * 3) - 16), 500), Quaternion.Euler(90, 0, 0));}
                if (temp == 2) {Instantiate(BKGCubePrefab2, new Vector3(((i * 3) - 16), ((ii * 3) - 16), 500), Quaternion.Euler(90, 0, 0));}
                if (temp == 3) {Instantiate(BKGCubePrefab3, new Vector3(((i * 3) - 16), ((ii * 3) - 16), 500), Quaternion.Euler(90, 0, 0));}
                if (temp == 4) {Instantiate(BKGCubePrefab4, new Vector3(((i * 3) - 16), ((ii * 3) - 16), 500), Quaternion.Euler(90, 0, 0));}
            }
        }   
        // The tag lookups also return any objects with these tags that existed before this call.
        bkgCube1Array = GameObject.FindGameObjectsWithTag("BKGCube1");
        bkgCube2Array = GameObject.FindGameObjectsWithTag("BKGCube2");
    }
    
    public  virtual  void savePlayerStats (){
        // The score is always shown as "score TOP:hiScore" at death, with hiScore raised first
        // when this run beat it.
        if (score > hiScore)
        {
            hiScore = score;
        }
        ((TextMesh)GameObject.FindWithTag("ScoreTxt").GetComponent(typeof(TextMesh))).text = score + " TOP:" + hiScore;
        // Each axis is read and written back in turn, moving the label by (-2, -0.68, -1.5) so the
        // longer text fits beside the buttons.
        Vector3 tempPos = GameObject.FindWithTag("ScoreTxt").transform.position;
        tempPos.x -= 2;
        GameObject.FindWithTag("ScoreTxt").transform.position = tempPos;        
        tempPos = GameObject.FindWithTag("ScoreTxt").transform.position;
        tempPos.z -= 1.5f;
        GameObject.FindWithTag("ScoreTxt").transform.position = tempPos;
        tempPos = GameObject.FindWithTag("ScoreTxt").transform.position;
        tempPos.y -= 0.68f;
        GameObject.FindWithTag("ScoreTxt").transform.position = tempPos;

        // Saves the high score and the play count, incremented in Start, together.
        PlayerPrefs.SetInt("hiScore", hiScore);
        PlayerPrefs.SetInt("totalPlays", totalPlays);
    }
    
    public  virtual  void musicVisualizer (){
        
        sampleCount = 0;
        count = 0;
        average = 0;
        // Channel 0 with a Blackman-Harris window; the buffer size sets the number of frequency
        // bins.
        AudioListener.GetSpectrumData(samples, 0, FFTWindow.BlackmanHarris);
        for (i = 0; (i < 8); i++)
        {
            // Band i takes sampleCount + 1 bins, because the inner loop includes j == sampleCount:
            // 3, 5, 9, 17, 33, 65, 129 and 257 bins. That makes 518 bins in all, so count never
            // leaves the 1024-entry buffer.
            sampleCount = (int) (Mathf.Pow(2, i) * 2);
            
                for (j = 0; j <= sampleCount; j++)
                {
                  // Each bin is weighted by its index plus one, so higher bins count for more.
                  // average is never reset between bands, so each band's value includes all lower
                  // bands.
                  average += (samples[count] * (((float)count) + 1));
                  count++;
                } 
                // After the inner loop, count already points at the first bin of the next band, so
                // that bin is added to this band as well.
                average += samples[count];  
                diff = Mathf.Clamp((average * 10) - curValues[i], 0, 8);
                // Scaled by 25 and stored for the next frame. For i below 6, the colors below use
                // last frame's curValues[6], and on iteration 6 and 7 they use this frame's value.
                curValues[i] = average * 25;   
                // Picks between the two color schemes once curValues[6] exceeds 600, because 600 /
                // 300 = 2. Above that, color2 uses a divisor of 800 in place of 300 for red and
                // 900 for green.
                if (curValues[6] / 300 <= 2){
                    color2 = new Color((curValues[6]/300), (curValues[6]/900), ((curValues[6])/800));
                    color1 = new Color((curValues[6]/400), (curValues[6]/600), ((curValues[6])/800));
                }
                else{
                    color1 = new Color((curValues[6]/400), (curValues[6]/600), ((curValues[6])/800));
                    color2 = new Color((curValues[6]/800), (curValues[6]/600), ((curValues[6])/800));                   
                }
                // The walls are recolored on all 8 band iterations, so the last assignment, made
                // with this frame's curValues[6], is the one that shows.
                GameObject.FindGameObjectWithTag("wall1").renderer.material.color = color2;
                GameObject.FindGameObjectWithTag("wall2").renderer.material.color = color1;
                GameObject.FindGameObjectWithTag("wall3").renderer.material.color = color1;
                GameObject.FindGameObjectWithTag("wall4").renderer.material.color = color2;
                GameObject.FindGameObjectWithTag("LightCube").renderer.material.color = new Color((curValues[6]/600), (curValues[6]/500), ((curValues[6])/800));
        }       
    }
    
    public  virtual  void Main (){
        
    }
    
    public MainGameLoopScript () {
        ss = "";
    }
}
