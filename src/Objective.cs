/*
 * A tile whose sprite is chosen by its ID, which forwards mouse clicks to the game logic and
 * checks, by path search, whether any other tile with the same ID can still be matched. Results
 * are cached per ID in objValidate, so later tiles with that ID skip the search.
 */
using System.Linq;
using UnityEngine;

public class Objective : MonoBehaviour
{
    //目標位置
    public Vector3 destination;
    public int ID;

    /// <summary>
    /// 目標的外观替代图片
    /// </summary>
    SpriteRenderer objRenderer;

    /// <summary>
    /// 根据分配的ID更改目标素材
    /// </summary>
    private void Start()
    {
        objRenderer = GetComponent<SpriteRenderer>();
        // The sprite key is "objective_" plus the ID, so ID 3 loads "objective_3".
        objRenderer.sprite = MapData<Map>.instance.spriteList["objective_" + ID];
    }

    /// <summary>
    /// 鼠标效果：当目标接受到玩家鼠标点击时，返回点击事件给GameManager
    /// ，设定为目标所调用
    /// </summary>
    private void OnMouseOver()
    {
        if (MapData<Map>.instance.gameLogic.clickEvent)
        {
            MapData<Map>.instance.gameLogic.OnClickedCallback(this);
        }
    }

    public void MapRefresh(bool hint = false)
    {
        // The search is skipped when this ID already has a recorded result.
        if (!MapData<Map>.instance.objValidate.ContainsKey(ID))
        {
            //挑选 ID相同且并非本身的目标
            var targets = MapData<Map>.instance.objList.Where(obj => obj.ID == ID && !(obj.GetInstanceID() == this.GetInstanceID()));
            bool found = false;
            foreach (var o in targets)
            {
                //利用之前的寻路算法，让待检测目标成为节点（传入this）向目标搜寻
                Matrix matrix = new Matrix();
                matrix.BFSearch(ref found, this, o, false);
                if (found)
                {
                    if (hint)
                    {
                        MapData<Map>.instance.hintCallback = true;
                        // When hint is set, the first matchable pair is flagged and highlighted.
                        MapData<Map>.instance.Hint(this, o);
                    }
                    break;
                }

            }

            //结果登记。若检测目标无重则，则此目标无法与其他目标消除，结果反馈False。
            MapData<Map>.instance.objValidate.Add(ID,found);
        }
    }
}
