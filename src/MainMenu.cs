using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour {
    public Button generateMap;



    // Start is called before the first frame update
    void Start() {
        generateMap.OnAction(() => {
            WorldLoader.fileName = "";
            // Scene 1 is the world scene; it reads fileName to pick the save and fills its save
            // field.
            SceneManager.LoadScene(1);
        });
    }
}
