/*
 * Runs the title screen: each frame it tints two walls from the audio spectrum and loads HowToPlay
 * on a left mouse click. The spectrum pass matches MainGameLoopScript's but keeps its own static
 * curValues, and only wall3 and wall4 are colored.
 */
using UnityEngine;

using System;

[Serializable]
public class TitleScript : MonoBehaviour {
    private Ray ray;
    private RaycastHit hit;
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
    public        Color       color1                ;
    public        Color       color2                ;
    public        int         colorCounter                ;
    public        int         i                ;
    public        int         ii                ;
    
    public  virtual  void Start (){
        samples = new float[1024];
        // curValues is static and is rebuilt here each time this scene starts, so earlier values
        // are discarded.
        curValues = new float[9];
    }
    
    public  virtual  void Update (){
        musicVisualizer();
        
        if ( Input.GetMouseButtonDown(0) )
        {
            Application.LoadLevel("HowToPlay");
        }
    }
    
    public  virtual  void musicVisualizer (){
        
        sampleCount = 0;
        count = 0;
        average = 0;
        AudioListener.GetSpectrumData(samples, 0, FFTWindow.BlackmanHarris);
        // Same banding as the game scene: eight bands of 3, 5, 9 and so on up to 257 bins, 518
        // bins in all, with a running weighted total.
        for (i = 0; (i < 8); i++)
        {
            sampleCount = (int) (Mathf.Pow(2, i) * 2);
            
                for (j = 0; j <= sampleCount; j++)
                {
                  average += (samples[count] * (((float)count) + 1));
                  count++;
                } 
                average += samples[count];  
                diff = Mathf.Clamp((average * 10) - curValues[i], 0, 8);
                curValues[i] = average * 25;   
                
                // Blue is fixed at 2 and only red and green follow curValues[6]; the last of the 8
                // iterations sets the color that shows.
                color1 = new Color((curValues[6]/3800), (curValues[6]/1200), (2));
                color2 = new Color((curValues[6]/1200), (curValues[6]/3900), (2));
                GameObject.FindGameObjectWithTag("wall3").renderer.material.color = color1;
                GameObject.FindGameObjectWithTag("wall4").renderer.material.color = color2;
                
                
        }  
    }
    
    public  virtual  void Main (){
        
    }
    
    public TitleScript () {
        ss = "";
    }
}
