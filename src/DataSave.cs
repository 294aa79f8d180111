using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

using System.IO;

public static class DataSave {
    public static void save(object data, string saveName) {
        try {
            Directory.CreateDirectory(getSaveDirectory());

            string savePath = string.Format("{0}/{1}", getSaveDirectory(), saveName);
            FileStream fileStream;

            if (File.Exists(savePath)) {
                //overwrite
                fileStream = File.OpenWrite(savePath);
            } else {
                fileStream = File.Create(savePath);
            }

            BinaryFormatter formater = new BinaryFormatter();
            formater.Serialize(fileStream, data);
            fileStream.Close();
        } catch (IOException e) {
            Debug.LogError(e.StackTrace);
        }
    }

    public static object load(string saveName) {
        object data = null;
        try {
            Directory.CreateDirectory(getSaveDirectory());

            string savePath = string.Format("{0}/{1}", getSaveDirectory(), saveName);
            if (File.Exists(savePath)) {
                FileStream fileStream = File.OpenRead(savePath);

                BinaryFormatter formater = new BinaryFormatter();
                data = formater.Deserialize(fileStream);
                fileStream.Close();
            }

        } catch (IOException e) {
            Debug.LogError(e.StackTrace);
        }
        return data;
    }

    public static string getSaveDirectory() {
        return string.Format("{0}/{1}", Application.dataPath, "saves");
    }

}
