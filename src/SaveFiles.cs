/*
 * Fills a list with one button per .talvano file in the save folder. Clicking a button sets
 * WorldLoader.fileName to that name and opens scene 1.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SaveFiles : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {
        Button button = GetComponentInChildren<Button>();
        try {
            foreach (string file in Directory.GetFiles(DataSave.getSaveDirectory(), "*.talvano")) {
                string filename = Path.GetFileNameWithoutExtension(file);

                GameObject clone = Instantiate(button.gameObject);
                clone.transform.SetParent(transform);
                clone.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = filename;
                clone.GetComponent<Button>().OnAction(() => {
                    WorldLoader.fileName = filename;
                    SceneManager.LoadScene(1);
                });
            }
        } catch (IOException e) {
            // A save folder that does not exist yet throws DirectoryNotFoundException, an
            // IOException, so the list stays empty.
            Debug.Log(e.Message);
        }
        button.gameObject.SetActive(false);
    }

}
