/*
 * A serializable record of one mode's save state, plus static helpers to read and write it with
 * BinaryFormatter, build per-mode save paths and look up the saved level.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SerializeGameData
{
    public int level;
    public int timer;
    public int score;
    public int shufflingTimes; 
    public int hintTimes;
    public int life;

    public List<ObjectData> objData = new List<ObjectData>();
    public SerializeGameData() { }
    /// <summary>
    /// The parameter order (level, score, shufflingTimes, hintTimes, life, timer) differs from the
    /// field order, and SaveData passes its values in this order.
    /// </summary>
    public SerializeGameData(int level,int score,int shufflingTimes, int hintTimes,int life,int timer)
    {
        this.life = life;
        this.level = level;
        this.score = score;
        this.shufflingTimes = shufflingTimes;
        this.hintTimes = hintTimes;
        this.timer = timer;
    }
    /// <summary>
    /// Only a missing file yields null. Other exceptions from opening or deserializing propagate to
    /// the caller.
    /// </summary>
    public static SerializeGameData Parse(string path)
    {
        BinaryFormatter formatter = new BinaryFormatter();

        FileStream stream;
        try
        {
            stream = File.Open(path, FileMode.Open);
        }
        catch (FileNotFoundException)
        {
            return null;
        }

        using (stream)
            return (SerializeGameData)formatter.Deserialize(stream);
    }

    public static void Write(string path,SerializeGameData data)
    {
        BinaryFormatter formatter = new BinaryFormatter();
        if (File.Exists(path)) File.Delete(path);
        FileStream stream = File.Create(path);

        formatter.Serialize(stream,data);
        stream.Close();
    }
    #region find or get methods
    public static string GetPath(string mode,FileType type)
    {
        // For example, ("Classic", FileType.Map) gives persistentDataPath/ClassicMap.dat.
        return Path.Combine(Application.persistentDataPath,mode.ToString() + type.ToString() + ".dat");
    }
    public static int GetLevel(string mode,FileType type = FileType.Data)
    {
        string path = GetPath(mode,type);
        SerializeGameData gameData = Parse(path);
        // With no save file, play starts at level 1.
        if(gameData == null) return 1;
        return gameData.level;
    }
    #endregion
}
