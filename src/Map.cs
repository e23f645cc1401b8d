/*
 * Runs one board session of a pair-matching game: it builds or restores the board, counts down a
 * timer shown as a star bar, and handles shuffles, hints, scoring, lives, level advance and scene
 * changes. Start fills nodeList from the child nodes, loads or creates the saved data, then either
 * places fresh pairs or rebuilds the saved layout, and hands off to StartGameData.
 * gameLogic.disableEvent is the shared lock: it blocks input and the timer during every animation
 * and popup, and coroutines release it when they finish. Score, stock and layout move between
 * fields, PlayerPrefs and the gameData, scoreData and mapData files.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public partial class Map : MapData<Map> {
  /// <summary>
  /// The score, stock and board are written on quit so Start can restore the same layout. After a
  /// game over the files are already set for the next start, and a cleared board keeps no map.
  /// </summary>
  void OnApplicationQuit () {
    if (gameoverPop.activeInHierarchy) {
      return;
    }
    SaveData ();
    if (!gameend) {
      SaveMap ();
    }
  }

  IEnumerator Start () {
    Debug.Log (Application.persistentDataPath);
    // Input and the countdown stay blocked until StartGameData finishes its intro animation.
    gameLogic.disableEvent = true;
    if (playMode == Mode.Endless) {
      typeLength = PlayerPrefs.GetInt (playMode.ToString () + "TypeLength", typeLength);
    }

    var nodes = GetComponentsInChildren<Node> ();
    nodeList.Clear ();
    nodeList.AddRange (nodes);
    yield return new WaitForSeconds (0.25f);

    // A missing game file means a fresh run, so defaults for the mode are written before LoadData
    // reads them back.
    if (!File.Exists (gameData)) {
      shufflingTimes = playMode == Mode.Classic ? 6 : (int) playMode == 0 ? 3 : 15;
      hintTimes = playMode == Mode.Classic ? 6 : (int) playMode == 0 ? 5 : 50;
      life = playMode == Mode.Endless ? 1 : 5;
      level = 1;
      SaveData ();
    }

    if (!File.Exists (scoreData)) {
      SaveScore ();
    }

    LoadData ();
    LoadScore ();

    // The hint, shuffle and score values stored here are the start-of-board snapshot that
    // RecoveryData restores after a lost life.
    if (!File.Exists (mapData) || LevelDesign) {
      Debug.LogWarning ("SAVE");
      PlayerPrefs.SetInt (playMode.ToString () + "Shuffling", shufflingTimes);
      PlayerPrefs.SetInt (playMode.ToString () + "Hint", hintTimes);
      PlayerPrefs.SetInt (playMode.ToString () + "Score", score);
      timer = startTime;

      // Pairs are built first so every type appears twice; for example 20 visible nodes give 10
      // types, listed as 20 ids.
      var gameSize = Mathf.FloorToInt (nodeVisible.Count / 2f);
      var objectType = new List<int> ();

      for (int i = 0; i < gameSize; i++) {
        var t = Random.Range (0, typeLength);
        if (t == 3 || t == 47) {
          t = 2;
        }
        objectType.Add (t);
        objectType.Add (t);
      }

      // Each object draws a random remaining id and removes it, so the ids are dealt without
      // repeats. The last entry is never removed, so with 21 nodes and 10 pairs the 21st object
      // takes the same id as the 20th.
      for (int i = 0; i < nodeVisible.Count; i++) {
        var obj = Instantiate (Resources.Load ("obj", typeof (Objective)) as Objective
          , nodeList[i].transform.position
          , Quaternion.identity
          , transform) as Objective;
        var position = Random.Range (0, objectType.Count);
        obj.ID = objectType[position];
        objList.Add (obj);
        if (objectType.Count > 1) {
          objectType.RemoveAt (position);
        }
        yield return new WaitForSeconds (0.01f);
      }
      // Saving at once means a restart before quitting restores this exact layout.
      SaveMap ();
    } else {
      Debug.LogWarning ("HAVE MAP FILE , SERIALIZED IT");
      LoadMap ();
      // Objects are rebuilt at their saved positions with their saved ids.
      for (int i = 0; i < serializeData.objData.Count; i++) {
        var original = Resources.Load ("obj", typeof (Objective)) as Objective;
        var objPos = serializeData.objData[i];
        var obj = Instantiate (original, objPos.position.GetVector (), Quaternion.identity, transform) as Objective;
        obj.ID = serializeData.objData[i].id;
        objList.Add (obj);
        yield return new WaitForSeconds (0.01f);
      }
    }
    StartCoroutine (StartGameData ());
  }

  void Update () {
    if (Input.GetMouseButtonDown (0)) {
      gameLogic.clickEvent = true;
    } else if (Input.GetMouseButtonUp (0)) {
      gameLogic.clickEvent = false;
    }

    // Clicks are still tracked while blocked; only the countdown and star checks pause.
    if (gameLogic.disableEvent)
      return;

    if (timer > 0) {
      timer -= Time.deltaTime;
      // Fill is the remaining time fraction, so 30 of 60 seconds left gives 0.5.
      fillStar.fillAmount = (float) System.Math.Round (timer / startTime, 5);

      if (playMode != Mode.Endless) {
        // Stars are told apart by screen x: the rightmost goes grey below threeStar, the middle
        // one below twostar, and the leftmost below oneStar.
        if (fillStar.fillAmount < threeStar && fillStar.fillAmount > twostar
          && star.First (s => s.transform.position.x == star.Max (sm => sm.transform.position.x)).sprite != star_disable)
          star.First (s => s.transform.position.x == star.Max (sm => sm.transform.position.x)).sprite = star_disable;
        else if (fillStar.fillAmount < twostar && fillStar.fillAmount > oneStar
          && star.First (s => s.transform.position.x < star.Max (sm => sm.transform.position.x)
          && s.transform.position.x > star.Min (sm => sm.transform.position.x)).sprite != star_disable)
          star.First (s => s.transform.position.x < star.Max (sm => sm.transform.position.x)
            && s.transform.position.x > star.Min (sm => sm.transform.position.x)).sprite = star_disable;
        else if (fillStar.fillAmount < oneStar
          && star.First (s => s.transform.position.x == star.Min (sm => sm.transform.position.x)).sprite != star_disable)
          star.First (s => s.transform.position.x == star.Min (sm => sm.transform.position.x)).sprite = star_disable;
      }
    } else {
      // The gameend check stops a won board from also counting as a loss once its timer reaches
      // zero.
      if (!gameoverPop.activeInHierarchy && !gameend) {
        GameOver ();
      }
    }
  }

  IEnumerator Shuffling () {
    // While another animation holds the lock, the shuffle retries every half second instead of
    // running alongside it.
    if (gameLogic.disableEvent) {
      yield return new WaitForSeconds (0.5f);
      StartCoroutine (Shuffling ());
      yield break;
    }
    gameLogic.disableEvent = true;
    gameLogic.SetPointer (null, null);
    // The current positions are kept so the objects can later be dealt back onto exactly the same
    // cells.
    var listPosition = objList.Select (obj => obj.transform.position).ToList ();
    yield return new WaitForSeconds (0.25f);
    foreach (var obj in objList) {
      // Random.Range with int bounds excludes the maximum, so each object heads to -1 or 0 on both
      // axes.
      obj.destination = new Vector3 (Random.Range (-1, 1), Random.Range (-1, 1), 0);
    }

    float t = 0;
    while (t < 1) {
      // Each step lerps from the current position with a growing t, so motion eases in. After 67
      // steps t passes 1, Lerp clamps, and every object lands on its destination.
      t += 0.015f;
      foreach (var obj in objList) {
        obj.transform.position = Vector3.Lerp (obj.transform.position, obj.destination, t);
      }
      yield return new WaitForSeconds (0.016f);
    }

    foreach (var obj in objList) {
      obj.destination = new Vector3 (Random.Range (-1, 1), Random.Range (-1, 1), 0);
      // While scattered the objects draw on the GUI layer and return to the Object layer before
      // being dealt.
      obj.GetComponent<SpriteRenderer> ().sortingLayerName = "GUI";
      obj.transform.position = obj.destination;
      yield return new WaitForSeconds (0.025f);
    }

    yield return new WaitForSeconds (0.15f);
    foreach (var obj in objList) {
      obj.GetComponent<SpriteRenderer> ().sortingLayerName = "Object";
      // Each object takes a random saved position, which is then removed, so the result is a
      // permutation of the old cells.
      var randomPosition = Random.Range (0, listPosition.Count);
      obj.destination = listPosition[randomPosition];
      listPosition.RemoveAt (randomPosition);
    }

    t = 0;
    while (t < 1) {
      t += 0.015f;
      foreach (var obj in objList) {
        obj.transform.position = Vector3.Lerp (obj.transform.position, obj.destination, t);
      }
      yield return new WaitForSeconds (0.016f);
    }

    gameLogic.disableEvent = false;
    // Checking the map right after a shuffle can trigger another shuffle if the new layout still
    // has no move.
    UpdateMap ();
  }

  IEnumerator UpdateText (Text scoreText, int oldScore, int newScore, IEnumerator callback = null) {
    // Only one count-up may run on the main score text at once; a second request returns at once,
    // and the follow-up below catches up.
    if (isUpdated && this.scoreText == scoreText) {
      yield break;
    }

    if (this.scoreText == scoreText) {
      isUpdated = true;
    }

    float t = 0;
    // t grows by 0.025 per frame and Lerp clamps at 1, so the text reaches newScore after at most
    // 40 steps and the loop ends.
    while (scoreText.text != newScore.ToString ()) {
      t += 0.025f;
      scoreText.text = Mathf.RoundToInt (Mathf.Lerp (oldScore, newScore, t)).ToString ();
      yield return new WaitForSeconds (0.016f);
    }

    if (this.scoreText == scoreText) {
      isUpdated = false;
    }

    // If the score changed during the animation, another run counts on from newScore to the
    // current score.
    if (newScore != score) {
      StartCoroutine (UpdateText (this.scoreText, newScore, score));
    }

    // The callback lets end-of-board screens chain their animations one after another.
    if (callback != null) {
      StartCoroutine (callback);
    }
  }

  IEnumerator StartGameData () {
    StartCoroutine (UpdateText (lifeText, 10, life));
    StartCoroutine (UpdateText (shufflingText, 0, shufflingTimes));
    StartCoroutine (UpdateText (hintText, 0, hintTimes));
    StartCoroutine (UpdateText (scoreText, 0, score));
    StartCoroutine (UpdateText (levelText, 0, level));

    float t = 0;
    while (t < 1) {
      t += 0.025f;
      // The bar fills from empty to the saved time fraction over 40 steps, lighting stars as it
      // passes each threshold.
      fillStar.fillAmount = Mathf.Lerp (0, timer / startTime, t);

      if (fillStar.fillAmount > threeStar
        && star.First (s => s.transform.position.x == star.Max (sm => sm.transform.position.x)).sprite != star_enable)
        star.First (s => s.transform.position.x == star.Max (sm => sm.transform.position.x)).sprite = star_enable;
      else if (fillStar.fillAmount > twostar
        && star.First (s => s.transform.position.x < star.Max (sm => sm.transform.position.x)
            && s.transform.position.x > star.Min (sm => sm.transform.position.x)).sprite != star_enable)
        star.First (s => s.transform.position.x < star.Max (sm => sm.transform.position.x)
          && s.transform.position.x > star.Min (sm => sm.transform.position.x)).sprite = star_enable;
      else if (fillStar.fillAmount > oneStar
        && star.First (s => s.transform.position.x == star.Min (sm => sm.transform.position.x)).sprite != star_enable)
        star.First (s => s.transform.position.x == star.Min (sm => sm.transform.position.x)).sprite = star_enable;

      yield return new WaitForSeconds (0.016f);
    }
    gameLogic.disableEvent = false;
    UpdateMap ();
  }

  IEnumerator EndGame () {
    // Setting gameend at once stops Update from starting a game over before the popup shows.
    gameend = true;
    yield return new WaitForSeconds (0.3f);
    gameLogic.disableEvent = true;
    gameendPop.SetActive (true);
    UpdateBestScore ();
    goscoreText = gameendPop.transform.Find ("score_text").GetComponent<Text> ();
    gobcoreText = gameendPop.transform.Find ("bestscore_text").GetComponent<Text> ();
    // Chain: the score counts up, then the best score, then UpdateStar awards the stars one at a
    // time.
    StartCoroutine (UpdateText (goscoreText, 0, score, UpdateText (gobcoreText, 0, PlayerPrefs.GetInt (playMode.ToString () + "Bestscore"), UpdateStar ())));
    Singleton<AdsControl, AdsControl>.instance.Show (AdsType.Interstitial, true);
  }

  public void UpdateBestScore () {
    // PlayerPrefs.GetInt returns 0 when the key is missing, so the first finished board always
    // records a best.
    var best = PlayerPrefs.GetInt (playMode.ToString () + "Bestscore");

    if (score > best) {
      PlayerPrefs.SetInt (playMode.ToString () + "Bestscore", score);
    }
  }

  public void RecoveryData () {
    // Deleting the map makes the next Start generate a fresh board using the restored snapshot
    // values.
    File.Delete (mapData);
    hintTimes = PlayerPrefs.GetInt (playMode.ToString () + "Hint");
    shufflingTimes = PlayerPrefs.GetInt (playMode.ToString () + "Shuffling");
    score = PlayerPrefs.GetInt (playMode.ToString () + "Score");
    timer = startTime;
    SaveData ();
  }

  public void Hint (Objective p1, Objective p2) {
    gameLogic.SetPointer (p1, p2);
  }

  public void UpdateNode () {
    foreach (var node in MapData<Map>.instance.nodeList) {
      // A node counts as captured when any object sits at exactly its x and y.
      var notnull = MapData<Map>.instance.objList.Any (o => o.transform.position.x == node.transform.position.x
        && o.transform.position.y == node.transform.position.y);
      node.UpdateState (notnull ? NodeState.Captured : NodeState.Empty);
    }
  }

  public void UpdateObject () {
    MapData<Map>.instance.objValidate.Clear ();
    objList.ForEach (obj => obj.MapRefresh (false));
  }

  public void UpdateGravity () {
    // Each call adds between 0.1 and 1 second to the timer. A roll of 76 to 99, 24 out of 100
    // values, widens the type range by 1 or 2, capped at 96.
    timer += Random.Range (0.1f, 1f);
    var validate = Random.Range (0, 100);
    if (validate > 75) {
      typeLength += Random.Range (1, 3);
    }
    typeLength = typeLength <= 96 ? typeLength : 96;
    StartCoroutine (Gravity ());
  }

  public void ClearObject (Objective obj) {
    objList.Remove (obj);
    Destroy (obj.gameObject);
    // Removing the last object wins the board.
    if (objList.Count == 0) {
      GameEnd ();
    }
  }

  public void UpdateScore (int mul) {
    var oldscore = score;
    // For example scoreBase 10 and mul 2 add 10 + 20 = 30 points.
    score += Mathf.RoundToInt (scoreBase + (scoreBase * mul));
    StartCoroutine (UpdateText (scoreText, oldscore, score));
  }

  public void SubtractLife () {
    life--;
    if (playMode == Mode.Endless) {
      // Losing a life in Endless drops the stored type range, so Start falls back to the field's
      // value.
      PlayerPrefs.DeleteKey (playMode.ToString () + "TypeLength");
    }

    // With no lives left the game and map files go away, so the next Start writes mode defaults
    // from level 1.
    if (life <= 0) {
      File.Delete (gameData);
      File.Delete (mapData);
    } else {
      RecoveryData ();
    }
  }

  public void UpdateLevel () {
    var maxLevel = playMode == Mode.Classic ? 15 : 10;
    // Level 15 in Classic and 10 otherwise is the ceiling; further wins keep that level.
    level = level < maxLevel ? level + 1 : level;
    // A zero timer stops the countdown while the end popup plays.
    timer = 0;
    SaveData ();
    File.Delete (mapData);
  }

  public void SaveAndQuit (bool save) {
    // After a game over the files are set already, and after a win the star tally saves them.
    if (save && !gameend && !gameoverPop.activeInHierarchy) {
      SaveData ();
      SaveMap ();
    }
    // After a win, leaving is held until the star tally sets loadable.
    if (gameend && !loadable) {
      return;
    }
    SceneManager.LoadScene ("Menu");
  }

  public void GameOver () {
    Singleton<AdsControl, AdsControl>.instance.PlaySoundFX (Singleton<AdsControl, AdsControl>.instance.loseFX);
    SaveScore ();
    // The score is captured before SubtractLife, since RecoveryData resets it to the snapshot and
    // the popup must show the lost run.
    var oldscore = score;
    UpdateBestScore ();
    SubtractLife ();
    gameLogic.disableEvent = true;
    gameoverPop.SetActive (true);
    goscoreText = gameoverPop.transform.Find ("score_text").GetComponent<Text> ();
    gobcoreText = gameoverPop.transform.Find ("bestscore_text").GetComponent<Text> ();
    StartCoroutine (UpdateText (goscoreText, 0, oldscore, UpdateText (gobcoreText, 0, PlayerPrefs.GetInt (playMode.ToString () + "Bestscore"))));
    Singleton<AdsControl, AdsControl>.instance.Show (AdsType.Interstitial, true);
  }

  public void GameEnd () {
    Singleton<AdsControl, AdsControl>.instance.PlaySoundFX (Singleton<AdsControl, AdsControl>.instance.winFX);
    UpdateLevel ();
    StartCoroutine (EndGame ());
  }

  public void GetHelper () {
    // A hint needs stock and an unlocked board, so it is ignored during animations and popups.
    if (hintTimes > 0 && !gameLogic.disableEvent) {
      UpdateNode ();
      objValidate.Clear ();
      foreach (var obj in MapData<Map>.instance.objList) {
        // The scan stops at the first object whose refresh sets hintCallback.
        if (hintCallback) {
          break;
        }

        obj.MapRefresh (true);
      }
      UpdateObject ();
      if (hintCallback) {
        hintTimes--;
        hintCallback = false;
        hintText.text = hintTimes.ToString ();
      } else {
        Shuffle ();
      }
    }
  }

  public void ReGeneration () {
    if (gameLogic.disableEvent) {
      return;
    }

    // A manual shuffle spends one charge; with zero left the call does nothing.
    if (shufflingTimes > 0) {
      Shuffle ();
      shufflingTimes--;
      shufflingText.text = shufflingTimes.ToString ();
    }
  }

  public void Shuffle () {
    StartCoroutine (Shuffling ());
  }

  public void UpdateMap () {
    UpdateObject ();
    // With gravity on, the no-move check is skipped and the board is never auto-shuffled here.
    if (useGravity) {
      return;
    }
    // If no entry in objValidate is true, no move remains, so the board is shuffled.
    var stall = MapData<Map>.instance.objValidate.Any (obj => obj.Value);
    if (!stall) {
      MapData<Map>.instance.Shuffle ();
    }
  }

  public void Pause (GameObject pausePop) {
    // The lock doubles as the pause flag, so pausing is refused while an animation holds it.
    if (gameLogic.disableEvent == false) {
      gameLogic.disableEvent = true;
      pausePop.SetActive (true);
      Singleton<AdsControl, AdsControl>.instance.Show (AdsType.Banner, true);
    }
  }

  public void Resume (GameObject pausePop) {
    if (gameLogic.disableEvent == true) {
      gameLogic.disableEvent = false;
      pausePop.SetActive (false);
      Singleton<AdsControl, AdsControl>.instance.Show (AdsType.Banner, false);
    }
  }

  IEnumerator UpdateStar () {
    // End stars are also told apart by screen x; each call awards one star, left to right by
    // threshold, and restarts itself after its score animation.
    var endstar = GameObject.FindGameObjectsWithTag ("endstar").ToList ().Select (es => es.GetComponent<Image> ()).ToArray ();
    yield return new WaitForSeconds (0.15f);
    int oldscore = 0;
    if (fillStar.fillAmount >= oneStar
      && endstar.First (s => s.transform.position.x == endstar.Min (sm => sm.transform.position.x)).sprite != star_reward) {
      Singleton<AdsControl, AdsControl>.instance.PlaySoundFX (Singleton<AdsControl, AdsControl>.instance.starFX);
      endstar.First (s => s.transform.position.x == endstar.Min (sm => sm.transform.position.x)).sprite = star_reward;
      oldscore = score;
      // Each star adds 10 percent, truncated, so 1000 becomes 1100 and then 1210.
      score = (int) (score * 1.1f);
      StartCoroutine (UpdateText (goscoreText, oldscore, score, UpdateStar ()));
    } else if (fillStar.fillAmount >= twostar && endstar.First (s => s.transform.position.x > endstar.Min (sm => sm.transform.position.x) && s.transform.position.x < endstar.Max (sm => sm.transform.position.x)).sprite != star_reward) {
      Singleton<AdsControl, AdsControl>.instance.PlaySoundFX (Singleton<AdsControl, AdsControl>.instance.starFX);
      endstar.First (s => s.transform.position.x > endstar.Min (sm => sm.transform.position.x) && s.transform.position.x < endstar.Max (sm => sm.transform.position.x)).sprite = star_reward;
      oldscore = score;
      score = (int) (score * 1.1f);
      StartCoroutine (UpdateText (goscoreText, oldscore, score, UpdateStar ()));
    } else if (fillStar.fillAmount >= threeStar && endstar.First (s => s.transform.position.x == endstar.Max (sm => sm.transform.position.x)).sprite != star_reward) {
      Singleton<AdsControl, AdsControl>.instance.PlaySoundFX (Singleton<AdsControl, AdsControl>.instance.starFX);
      endstar.First (s => s.transform.position.x == endstar.Max (sm => sm.transform.position.x)).sprite = star_reward;
      oldscore = score;
      score = (int) (score * 1.1f);
      StartCoroutine (UpdateText (goscoreText, oldscore, score, UpdateStar ()));
    } else {
      // No star is left to award, so the final values are saved, the best score text counts up if
      // beaten, and Next is allowed.
      SaveData ();
      SaveScore ();
      if (score > PlayerPrefs.GetInt (playMode.ToString () + "Bestscore")) {
        StartCoroutine (UpdateText (gobcoreText, PlayerPrefs.GetInt (playMode.ToString () + "Bestscore"), score));
        UpdateBestScore ();
      }
      loadable = true;
    }
  }

  public void Next () {
    if (loadable) {
      SceneManager.LoadScene ("Reward");
    }
  }

  /// <summary>
  /// subtract charges a life; otherwise the snapshot is restored with no penalty.
  /// </summary>
  public void Restart (bool subtract = false) {
    if (subtract) {
      SubtractLife ();
    } else {
      RecoveryData ();
    }

    if (playMode == Mode.Endless) {
      SceneManager.LoadScene (SceneManager.GetActiveScene ().name);
    } else {
      // Non-Endless scenes are named by mode and level, for example Classic3, with level 1 when
      // the game file parses to null.
      var game = SerializeGameData.Parse (gameData);
      if (game != null) {
        SceneManager.LoadScene (playMode.ToString () + game.level);
      } else {
        SceneManager.LoadScene (playMode.ToString () + 1);
      }
    }
  }

  public void HorizontalDraw (IEnumerable<Node> position, float offset = 0) {
    foreach (var obj in position) {
      // One line copy is placed per node, with its x shifted by offset through SetIndex.
      Instantiate (gameLogic.lineRenderer,
        obj.transform.position.SetIndex (obj.transform.position.x + offset, Vector.X),
        Quaternion.identity);
    }
  }

  public void VerticalDraw (IEnumerable<Node> position, float offset = 0) {
    foreach (var obj in position) {
      // Vertical lines are rotated 90 degrees and shifted on y instead of x.
      Instantiate (gameLogic.lineRenderer,
        obj.transform.position.SetIndex (obj.transform.position.y + offset, Vector.Y),
        Quaternion.Euler (0, 0, 90));
    }
  }

  public void ObjectiveDraw (Vector3 position, Vector3 rotation) {
    Instantiate (gameLogic.lineRenderer, position, Quaternion.Euler (rotation));
  }
}
