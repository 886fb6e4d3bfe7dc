/*
 * Shows the how-to-play screen and loads the GameScene scene on the first left mouse button press.
 */
using UnityEngine;
using System;

[Serializable]
public class HowToPlayScript : MonoBehaviour {   
    public  virtual  void Start (){
        
    }
    
    public  virtual  void Update (){
        if (Input.GetMouseButtonDown(0)){
            Application.LoadLevel("GameScene");
        }
    }
    
    public  virtual  void Main (){
        
    }
    
    public HowToPlayScript () {
    }
}
