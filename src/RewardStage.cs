/*
 * Runs the reward screen as one Start coroutine: it spawns five cards, flips them and gathers them
 * at the centre, then deals their rewards back out in random order while each card rises in turn,
 * and finally sets AvaiableReward. SetReward applies a chosen reward to the saved game data.
 * FlipAll turns the cards back and loads the next level scene. SetCard fills cardReward and
 * GetDestination empties it, so both must run once per card in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class RewardStage : Singleton<RewardStage, MonoBehaviour>{
    public Sprite[] rewardRender;
    [HideInInspector]
    public string rewardMode;
    [HideInInspector]
    public List<RewardCard> rewardCard;
    public bool AvaiableReward;
    public bool unAvaiableReward;
    private List<IReward> cardReward = new List<IReward>();
    bool moving = false;

    public void Render(Image sprite,IReward reward)
    {
        // The reward's enum value indexes rewardRender, so the sprites must follow IReward order:
        // Nothing, Shuffling, Hint, Score, Life.
        sprite.sprite = rewardRender[(int)reward];
    }
    // Use this for initialization
    IEnumerator Start()
    {
        rewardCard = new List<RewardCard>();
        rewardMode = PlayerPrefs.GetString("PlayMode", "Arcade");
        GameObject _card = Resources.Load("reward") as GameObject;

        //Generate card (object number)
        for (int i = 0; i < 5; i++)
        {
            // Each copy is shifted 2.5 units along x from the prefab, so the five cards sit at
            // offsets 0, 2.5, 5, 7.5 and 10.
            var card = Instantiate(_card, _card.transform.position.SetIndex(_card.transform.position.x + i * 2.5f, Vector.X), Quaternion.identity, GameObject.Find("RewardUI").transform) as GameObject;
            rewardCard.Add(card.GetComponentInChildren<RewardCard>());
        }

        yield return new WaitForSeconds(0.25f);

        rewardCard.ForEach(card => SetCard(card));

        yield return new WaitForSeconds(2f);

        float time = 0;
        // Twenty steps of 0.05 move every card toward its destination at x 0. Lerping from the
        // current position makes the motion slow as it arrives.
        while (time < 1)
        {
            time += 0.05f;
            rewardCard.ForEach(card => card.transform.parent.transform.position = Vector3.Lerp(card.transform.parent.transform.position, card.destination, time));
            yield return new WaitForSeconds(0.016f);
        }

        yield return new WaitForSeconds(0.25f);

        time = 0;
        rewardCard.ForEach(card => GetDestination(card));
        // The moving flag inside MoveUp makes these coroutines take turns, so the cards rise one
        // after another.
        rewardCard.ForEach(card => StartCoroutine(MoveUp(card)));

        yield return new WaitForSeconds(2);
        AvaiableReward = true;
    }

    public void SetReward(IReward reward)
    {
        if (reward == IReward.Nothing) return;
        var dataPath = SerializeGameData.GetPath(rewardMode, FileType.Data);
        var data = SerializeGameData.Parse(dataPath);

        switch (reward)
        {
            case IReward.Hint:
                // The upper bound is exclusive: at level 6 this is Range(1, 5), which gives 1 to 4
                // hints.
                data.hintTimes += UnityEngine.Random.Range(1, 3 + Mathf.RoundToInt(data.level / 3));
                break;
            case IReward.Score:
                // The score reward scales with level; for example, level 2 adds between 200 and
                // 1998.
                data.score += UnityEngine.Random.Range(100, 1000) * data.level;
                break;
            case IReward.Shuffling:
                data.shufflingTimes += UnityEngine.Random.Range(1, 2 + Mathf.RoundToInt(data.level / 5));
                break;
            case IReward.Life:
                data.life++;
                break;
        }
        SerializeGameData.Write(dataPath, data);
    }

    #region Sequence

    IEnumerator MoveUp(RewardCard card)
    {
        while (moving)
            yield return null;
        moving = true;

        float time = 0;
        while (time < 1)
        {
            time += 0.05f;
            card.transform.parent.transform.position = Vector3.Lerp(card.transform.parent.position, card.destination, time);
            yield return new WaitForSeconds(0.016f);
        }
        moving = false;
    }

    void GetDestination(RewardCard card)
    {
        int ran = UnityEngine.Random.Range(0, cardReward.Count);
        card.destination = card.root.SetIndex(card.root.y + 4.5f, Vector.Y);
        // Drawing a random index and then removing it hands out each gathered reward exactly once,
        // which shuffles which card shows which.
        card.reward = cardReward[ran];
        Render(card.GetComponent<Image>(), card.reward);
        cardReward.RemoveAt(ran);
    }

    void SetCard(RewardCard card)
    {
        cardReward.Add(card.reward);
        card.GetComponentInParent<Animator>().SetTrigger("FlipOut");
        // The destination keeps y and z but sets x to 0, which gathers the cards at the centre.
        // Root keeps the start position for the later rise.
        card.destination = card.transform.parent.transform.position.SetIndex(0f, Vector.X);
        card.root = card.transform.parent.transform.position;
    }

    public IEnumerator FlipAll()
    {
        yield return new WaitForSeconds(0.25f);

        this.rewardCard.ForEach(card => card.GetComponentInParent<Animator>().SetTrigger("FlipIn"));

        yield return new WaitForSeconds(1.5f);

        // The scene name is the mode plus the saved level; for example, Arcade at level 3 gives
        // "Arcade3".
        SceneManager.LoadScene(rewardMode + SerializeGameData.GetLevel(rewardMode, FileType.Data));

        yield break;
    }
    #endregion
}
