/*
 * Lays out a chain of pooled jump platforms under this object. Start adds ten of them. The first
 * call also places a random starting block at (-1.4, 0, 0). Each new block is placed relative to
 * currentBlock, and AddCreatBlock then moves currentBlock to the block it just placed.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
 
public class BlockFactory : MonoBehaviour
{
    List<GameObject> blockArray = new List<GameObject>();
    int direction = 1;
    float minDistance = 2.0f, maxDistance = 4.0f;
    float tanAngle = 0.56f;
    GameObject currentBlock;
    #region Unity周期方法
    void Start()
    {
        for (int i = 1; i <= 10; i++)
        {
            AddCreatBlock();
        }
    }
    #endregion
    #region 创建平台
    GameObject CreatBlock()
    {
        // Integer Random.Range excludes the maximum, so the type is 2, 3 or 4.
        int blockType = Random.Range(2, 5);
        
        GameObject go = ObjectPool.GetInstance().GetObj("block" + blockType.ToString(), "Jump",transform);
        if (currentBlock == null)
        {
            int startBlockType = Random.Range(2, 5);
            GameObject startBlock = ObjectPool.GetInstance().GetObj("block" + startBlockType.ToString(), "Jump", transform);
            startBlock.transform.position = new Vector3(-1.4f, 0, 0);
            blockArray.Add(startBlock);
            currentBlock = startBlock;
        }
        go.transform.SetParent(transform);
        blockArray.Add(go);//创建一个平台就添加到平台记录器中
        return go;
    }
    /// <summary>
    /// 添加并摆放下一个平台
    /// </summary>
    void AddCreatBlock()
    {
        GameObject block = CreatBlock();
        Vector2 posi;
        //下一个平台的方向 y = ax
        float distance = Random.Range(minDistance, maxDistance);//直线的距离
        // Distances over 3 step left and shorter ones step right; both rise by distance times
        // 0.56, e.g. 3.5 from (-1.4, 0) gives (-4.9, 1.96).
        if (distance > 3)
        {
            posi.x = currentBlock.transform.position.x - distance;
            posi.y = currentBlock.transform.position.y + distance * tanAngle;
        }
        else
        {
            posi.x = currentBlock.transform.position.x + distance;
            posi.y = currentBlock.transform.position.y + distance * tanAngle;
        }
        // The Vector2 converts to a position with z set to 0.
        block.transform.position = posi;
        currentBlock = block;
    }
    #endregion
}
