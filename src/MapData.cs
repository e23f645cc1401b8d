/*
 * A generic base component for a play scene's board, holding game state, HUD references and save
 * files for one mode. Awake registers the static instance, loads the objective sprites keyed by
 * name, finds HUD objects, reads the "PlayMode" preference and resolves three per-mode save paths.
 * Subclasses call the protected Load and Save methods: the data file holds level, score, counters,
 * life and timer; the map file holds object positions and IDs; the score file holds up to five
 * best scores. SaveData replaces serializeData, while SaveMap and LoadMap write into whichever
 * serializeData object currently exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;

public class MapData<T> : MonoBehaviour where T:Map
{
    /// <summary>
    /// The Range attribute only limits the Inspector slider; code can still store any int.
    /// </summary>
    [Range(0f,96f)]
    public int typeLength;
    public int scoreBase = 5000;
    public int startTime = 300;
    public float oneStar = 0.275f;
    public float twostar = 0.5f;
    public float threeStar = 0.825f;
    public Gravity gravity;
    [HideInInspector]
    public int shufflingTimes;
    [HideInInspector]
    public int hintTimes;
    [HideInInspector]
    public bool hintCallback;

    [HideInInspector]
    public float timer;
    /// <summary>
    /// bool value if true the game with be using gravity
    /// </summary>
    [HideInInspector]
    public bool useGravity;
    public bool LevelDesign;
    protected string gameData;
    protected string mapData;
    protected string scoreData;
    protected bool isUpdated;
    protected bool loadable;
    protected bool gameend;
    
    [HideInInspector]
    public int score;
    [HideInInspector]
    public int life;
    [HideInInspector]
    public int level;
    [HideInInspector]
    public Text scoreText;
    [HideInInspector]
    public Text shufflingText;
    [HideInInspector]
    public Text hintText;
    [HideInInspector]
    public Text goscoreText;
    [HideInInspector]
    public Text gobcoreText;
    [HideInInspector]
    public Text lifeText;
    [HideInInspector]
    public Text levelText;
    protected Image fillStar;
    protected Image[] star;
    public Sprite star_disable;
    public Sprite star_enable;
    public Sprite star_reward;
    [HideInInspector]
    public List<Node> nodeVisible = new List<Node>();
    [HideInInspector]
    public List<Node> nodeList = new List<Node>();
    [HideInInspector]
    public List<Objective> objList = new List<Objective>();
    [HideInInspector]
    public List<int> scoreList = new List<int>();
    public Dictionary<int,bool> objValidate = new Dictionary<int, bool>();
    public Dictionary<int,Objective[]> objMoveable = new Dictionary<int, Objective[]>();

    public Dictionary<string,Sprite> spriteList = new Dictionary<string, Sprite>();

    public GameObject gameoverPop;
    public GameObject gameendPop;


    [HideInInspector]
    public Vector3 SPointer;
    [HideInInspector]
    public Vector3 EPointer;

    [HideInInspector]
    public SerializeGameData serializeData;
    [HideInInspector]
    public Mode playMode;

    public GameLogic gameLogic = new GameLogic();

    public static T instance;

    void Awake()
    {

        // Only the first instance is stored. A later copy still runs the rest of Awake but is not
        // registered.
        if(instance == null)
        {
            // GetComponent<T> fetches the subclass component on this same object.
            instance = GetComponent<T>();
        }
        Sprite[] sprites = Resources.LoadAll<Sprite>("objective");
        sprites.ToList().ForEach(sprite =>
        {
            // Sprite names under Resources/objective must be unique, since Dictionary.Add throws
            // on a duplicate key.
            spriteList.Add(sprite.name,sprite);
        });

        gameLogic.clickedEffect = GameObject.FindGameObjectsWithTag("effect");
        gameLogic.lineRenderer = Resources.Load("line",typeof(GameObject)) as GameObject;
        gameLogic.explosion = GameObject.FindGameObjectsWithTag("explosion");

        // These objects must be active in the scene when Awake runs, because GameObject.Find
        // returns null for inactive ones and the GetComponent call would then throw.
        scoreText = GameObject.Find("score_text").GetComponent<Text>();
        shufflingText = GameObject.Find("shuffling_text").GetComponent<Text>();
        hintText = GameObject.Find("hint_text").GetComponent<Text>();
        levelText = GameObject.Find("level_text").GetComponent<Text>();
        lifeText = GameObject.Find("life_text").GetComponent<Text>();
        fillStar = GameObject.Find("fill_star").GetComponent<Image>();
        string mode = PlayerPrefs.GetString("PlayMode");
        // Any other value, including an empty or missing preference, falls back to Endless.
        playMode = mode == "Arcade" ? Mode.Arcade : mode == "Classic" ? Mode.Classic : Mode.Endless;
        star = GameObject.FindGameObjectsWithTag("star").ToList().Select(s => s.GetComponent<Image>()).ToArray();
        // Endless hides the stars; the other modes reset them to the disabled sprite.
        if(playMode != Mode.Endless)
        star.ToList().ForEach(s => s.sprite = star_disable);
        else star.ToList().ForEach(s => s.gameObject.SetActive(false));
        // The dashes stay until a subclass loads or starts a game and fills the HUD.
        scoreText.text = "-";
        shufflingText.text = "-";
        levelText.text = "-";
        hintText.text = "-";
        lifeText.text = "-";
        fillStar.fillAmount = 0;

        // For Classic, these resolve to ClassicData.dat, ClassicMap.dat and ClassicScore.dat under
        // persistentDataPath.
        gameData = SerializeGameData.GetPath(playMode.ToString(),FileType.Data);
        mapData = SerializeGameData.GetPath(playMode.ToString(),FileType.Map);
        scoreData = SerializeGameData.GetPath(playMode.ToString(),FileType.Score);
        // Outside level-design scenes, AdsControl.instance must exist here to supply the mode's
        // background.
        if(!LevelDesign)
        GameObject.Find("BG0").GetComponent<SpriteRenderer>().sprite = (int)playMode == (int)Mode.Arcade ? AdsControl.instance.backgroundArcade : 
                                                            playMode == Mode.Classic ? AdsControl.instance.backgroundClassic : AdsControl.instance.backgroundEndless;
        // Any non-zero Gravity value enables gravity.
        useGravity = (int)gravity != 0 ? true : false;
    }
    protected void LoadMap()
    {
        using FileStream stream = File.Open(mapData,FileMode.OpenOrCreate);
        BinaryFormatter formatter = new BinaryFormatter();

        // Only the object list is taken from the map file; its other fields are ignored.
        SerializeGameData data = (SerializeGameData)formatter.Deserialize(stream);
        serializeData.objData = data.objData;
        stream.Close();
    }

    protected void LoadData()
    {
        using FileStream stream = File.Open(gameData,FileMode.OpenOrCreate);
        BinaryFormatter formatter = new BinaryFormatter();
        SerializeGameData data = (SerializeGameData)formatter.Deserialize(stream);
        stream.Close();

        level = data.level;
        // A stored timer of 0 means no time was saved, so play restarts at startTime (300 by
        // default).
        timer = data.timer != 0 ? data.timer : startTime;
        life = data.life;
        score = data.score;
        hintTimes = data.hintTimes;
        shufflingTimes = data.shufflingTimes;
    }
    
    protected void LoadScore()
    {
        using FileStream stream = File.Open(scoreData,FileMode.OpenOrCreate);
        BinaryFormatter formatter = new BinaryFormatter();
        // The whole scoreList is replaced with the stored list.
        scoreList = (List<int>)formatter.Deserialize(stream);
        stream.Close();
    }
    public void SaveScore()
    {
        FileStream stream;
        BinaryFormatter formatter = new BinaryFormatter();
        stream = File.Open(scoreData,FileMode.OpenOrCreate);

        // The list keeps up to five distinct positive scores, unsorted. For example, with
        // [100,200,300,400,500] a score of 250 replaces 100. A score already in the list changes
        // nothing, and 0 is never added.
        int curScore = score;
            if(!scoreList.Contains(curScore))
            {
                if(scoreList.Count < 5)
                {
                    if(curScore > 0)
                        scoreList.Add(curScore);
                }
                else
                {
                    Debug.Log("FETCHING NEW");
                    int lowest = scoreList.Min();
                    if(curScore > lowest)
                        scoreList[scoreList.IndexOf(lowest)] = curScore;
                }
            }

        formatter.Serialize(stream,scoreList);
        stream.Close();
    }
    protected void SaveMap()
    {
        // The object list is rebuilt from objList, and then the whole serializeData object,
        // counters included, is written to the map file.
        serializeData.objData = new List<ObjectData>();
        FileStream stream = File.Open(mapData,FileMode.OpenOrCreate);
        BinaryFormatter formatter = new BinaryFormatter();

        objList.ForEach(obj =>
        {
            serializeData.objData.Add(new ObjectData(obj.transform.position,obj.ID));
        });
        formatter.Serialize(stream,serializeData);
        stream.Close();
    }
    protected void SaveData()
    {
        
        if(playMode == Mode.Endless)
        {
            // The Endless type count is kept in the "EndlessTypeLength" preference, which a
            // restart from the selection panel deletes.
            PlayerPrefs.SetInt(playMode.ToString() + "TypeLength",typeLength);
        }

        // The timer is rounded to whole seconds, so 123.6 is stored as 124. The new object starts
        // with an empty objData list.
        serializeData = new SerializeGameData(level,score,shufflingTimes,hintTimes,life,Mathf.RoundToInt(timer));

        // Deleting first means File.Create starts from an empty file.
        if(File.Exists(gameData)) File.Delete(gameData);
        FileStream stream = File.Create(gameData);
        BinaryFormatter formatter = new BinaryFormatter();
        
        //Start Saving data
        formatter.Serialize(stream, serializeData);
        stream.Close();
    }
}
