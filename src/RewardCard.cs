/*
 * Picks a random reward for a card on start and has RewardStage draw its face.
 */
using UnityEngine;
using UnityEngine.UI;

public enum IReward
{
    Nothing,
    Shuffling,
    Hint,
    Score,
    Life
}



public class RewardCard : MonoBehaviour {
    public IReward reward;
    public Vector3 destination;
    public Vector3 root;

    private void Start()
    {
        // Range(0, 4) yields 0 to 3, which covers Nothing, Shuffling, Hint and Score. Life comes
        // only from the legend roll, which needs 96 to 99 out of 0 to 99.
        int ran = Random.Range(0, 4);

        //Avtivate Legend
        bool legend = Random.Range(0, 100) > 95 ? true : false;
        if(legend)
        {
            reward = IReward.Life;
        }
        else
        {
            reward = (IReward)ran;
        }
        Singleton<RewardStage, MonoBehaviour>.instance.Render(GetComponent<Image>(), reward);

     
    }
}
