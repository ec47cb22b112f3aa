/*
 * On start, plays the "GameBackground" music track through AudioController and sets music volume
 * to 0.2.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour
{    
    string BackMusic = "GameBackground";    

    private void Start()
    {        
        AudioController.PlayMusic(BackMusic, null);
        AudioController.SetMusicVolume(0.2f);
    }

    private void Update()
    {
    }    
}
