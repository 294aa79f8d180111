/*
 * Writes and reads whole objects with BinaryFormatter in a saves folder under
 * Application.persistentDataPath, creating that folder on every call. save reports success as a
 * bool, and load returns null for a missing or unreadable file. Reading goes through SaveBinder,
 * which limits which types a file may create.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

using System.IO;

public static class DataSave {
    public static bool save(object data, string saveName) {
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
            using (fileStream) formater.Serialize(fileStream, data);
            return true;
        } catch (IOException e) {
            // Only IOException becomes false; any other exception from creating the file or
            // serializing reaches the caller.
            Debug.LogError(e.StackTrace);
            return false;
        }
    }

    public static object load(string saveName) {
        object data = null;
        try {
            Directory.CreateDirectory(getSaveDirectory());

            string savePath = string.Format("{0}/{1}", getSaveDirectory(), saveName);
            // A missing file is not an error. data stays null, as it also does after a caught IO
            // or serialization failure, so callers must test the result for null.
            if (File.Exists(savePath)) {
                using (FileStream fileStream = File.OpenRead(savePath)) {
                    BinaryFormatter formater = new BinaryFormatter();
                    formater.Binder = new SaveBinder();
                    data = formater.Deserialize(fileStream);
                }
            }

        } catch (Exception e) when (e is IOException || e is SerializationException) {
            Debug.LogError(e.StackTrace);
        }
        return data;
    }

    public static string getSaveDirectory() {
        return string.Format("{0}/{1}", Application.persistentDataPath, "saves");
    }

    /// <summary>
    /// Lets a save file make only the game's own types, the lists of them that GameData and Chunk
    /// hold, and the Type of a noise; any other type is refused.
    /// </summary>
    private class SaveBinder : SerializationBinder {
        private static readonly Type[] frameworkTypes = { typeof(List<NoiseData>), typeof(List<Placeable>), Type.GetType("System.UnitySerializationHolder") };

        public override Type BindToType(string assemblyName, string typeName) {
            // A type from the game's own assembly is looked up there by full name. From any other
            // assembly, only a listed type whose full name matches is accepted.
            Type type = assemblyName == typeof(DataSave).Assembly.FullName ? typeof(DataSave).Assembly.GetType(typeName)
                : Array.Find(frameworkTypes, t => t.FullName == typeName);
            if (type == null) throw new SerializationException("A save may not hold " + typeName);
            return type;
        }
    }

}
