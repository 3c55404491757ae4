/*
 * Handles the Escape key, which is also the Android back button: Quit exits the app, while Defult
 * and the default Title both load the Title scene.
 */
using UnityEngine;


public class QuitApp : MonoBehaviour
{
    public enum BackType
    {
        Defult = 0,
        Quit = 1,
        Title = 2
    }
    [SerializeField]
    private BackType _BackType = BackType.Title;
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (_BackType == BackType.Quit)
            {
                Application.Quit();
            }
            else
            {
                App.MgrLevel.Load("Title",0);
            }
        }
    }
}
