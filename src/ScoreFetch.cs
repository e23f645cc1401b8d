/*
 * Fills the score tables for the three play modes. Every text starts as a dash, and each mode that
 * has a saved score file gets its scores written highest first. Score files are read as a
 * binary-serialized List<int>, and a binder refuses to produce any other type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;

public class ScoreFetch : MonoBehaviour
{
    public GameObject arcade;
    public GameObject classic;
    public GameObject endless;

    public void Fetch()
    {
        var a = arcade.GetComponentsInChildren<Text>();
        var c = classic.GetComponentsInChildren<Text>();
        var e = endless.GetComponentsInChildren<Text>();

        var Ascore = SerializeGameData.GetPath("Arcade", FileType.Score);
        var Cscore = SerializeGameData.GetPath("Classic", FileType.Score);
        var Escore = SerializeGameData.GetPath("Endless", FileType.Score);

        // The dash stays wherever no score exists, including every slot for a mode that has no
        // file.
        a.ToList().ForEach(score => score.text = "-");
        c.ToList().ForEach(score => score.text = "-");
        e.ToList().ForEach(score => score.text = "-");

        if (File.Exists(Ascore))
        {
            GetScore(Ascore, a);
        }
        if (File.Exists(Cscore))
        {
            GetScore(Cscore, c);
        }
        if (File.Exists(Escore))
        {
            GetScore(Escore, e);
        }
    }

    public void GetScore(string path, Text[] scoreText)
    {
        using FileStream fileStream = File.Open(path, FileMode.OpenOrCreate);
        BinaryFormatter bf = new BinaryFormatter();
        bf.Binder = new ScoreListBinder();

        List<int> list = (List<int>)bf.Deserialize(fileStream);
        fileStream.Close();

        // Sort followed by Reverse puts the highest score first, so 40, 90, 10 display as 90, 40,
        // 10.
        list.Sort();
        list.Reverse();

        for (int i = 0; i < list.Count; i++)
        {
            scoreText[i].text = list[i].ToString();
        }
    }

    private sealed class ScoreListBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Only a type name that starts with the generic List of Int32 prefix binds. Anything
            // else throws SerializationException and stops the read.
            if (typeName != null && typeName.StartsWith("System.Collections.Generic.List`1[[System.Int32"))
                return typeof(List<int>);
            throw new SerializationException("Unexpected type in score file: " + typeName);
        }
    }
}
