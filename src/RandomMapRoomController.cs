/*
 * Fills a randomly generated map room the first time it is built. Each child of
 * ItemTeleportCreatePoints is dropped onto the ground below it and registered with RandomMapManage
 * as a teleport point. The trophy money is split evenly over the spawn points plus the enemies
 * already in the room. Each spawn point gets a randomly chosen enemy prefab, and the existing
 * non-boss enemies get a share of the money. Every enemy that has a controller is initialised and
 * registered with EnemyManage for save data. Later builds of the same room do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 随机地图房间控制脚本
/// </summary>
public class RandomMapRoomController : MonoBehaviour
{
    /// <summary>
    /// 创建房间预制体
    /// </summary>
    /// <param name="trophyMoneyCount">战利品货币数量</param>
    /// <param name="createEnemyPrefabs">敌人创建预制体</param>
    /// <param name="isFirstCreate">是否第一次创建</param>
    public virtual void CreateRoomPrefab(int trophyMoneyCount, GameObject[] createEnemyPrefabs = null, bool isFirstCreate = true)
    {
        // 如果不是第一次创建，则取消执行
        if (!isFirstCreate)
        {
            // Teleport points and enemies are created only on the first build; a rebuild keeps
            // what already exists.
            return;
        }
        #region 传送点

        // 获取道具传送点创建点列表
        Transform teleportCreatePointListParent = transform.FindTransformByName("ItemTeleportCreatePoints");
        // 如果存在道具传送点列表
        if (teleportCreatePointListParent && teleportCreatePointListParent.childCount > 0)
        {
            // 遍历所有道具传送点
            for (int i = 0; i < teleportCreatePointListParent.childCount; i++)
            {
                // 获取道具传送点坐标
                Vector3 teleportPoint = teleportCreatePointListParent.GetChild(i).position;
                // 射线侦测地面坐标
                if (Physics.Raycast(new Ray(teleportPoint, Vector3.down), out RaycastHit hit, 100, LayerMask.GetMask("SceneObjectLayer")))
                {
                    // 如果侦测到的物体存在
                    if (hit.transform)
                    {
                        // 如果侦测到的物体为地面，则获取精确的Y轴高度
                        if (hit.transform.CompareTag("Ground") || hit.transform.CompareTag("ThroughGround"))
                        {
                            // The ray is cast at most 100 units down on SceneObjectLayer. Only a
                            // Ground or ThroughGround hit moves the point onto that surface;
                            // otherwise the child's own height is kept.
                            teleportPoint.y = hit.point.y;
                        }
                    }
                }
                // 创建房间传送点
                BaseSingleManage<RandomMapManage>.Instance.CreateRoomTeleportPoint(teleportPoint);
            }
        }
        #endregion

        #region 敌人
        // 获取敌人创建点列表
        Transform enemyCreatePointListParent = transform.FindTransformByName("EnemyCreatePoints");
        // 敌人列表
        List<EnemyController> enemyControlList = transform.GetAllComponents<EnemyController>();
        // 平均敌人战利品货币数量
        int averageTrophyMoneyCount = 0;

        // 敌人总数量
        int enemyCount = 0;
        // The divisor counts both the spawn points and the EnemyController components already
        // under this room. That list is taken before spawning, and Instantiate without a parent
        // places new enemies outside the room, so they are not counted twice.
        if (enemyCreatePointListParent)
        {
            enemyCount += enemyCreatePointListParent.childCount;
        }
        if (enemyControlList != null)
        {
            enemyCount += enemyControlList.Count;
        }
        // With no enemies the average stays 0 and no division by zero happens. Example: 100 money
        // over 3 spawn points and 2 placed enemies gives 100 / 5 = 20 each; integer division drops
        // any remainder.
        if (enemyCount > 0)
        {
            // 计算平均敌人战利品货币数量
            averageTrophyMoneyCount = trophyMoneyCount / enemyCount;
        }
        // 如果存在敌人
        if (enemyCreatePointListParent && enemyCreatePointListParent.childCount > 0 && createEnemyPrefabs != null && createEnemyPrefabs.Length > 0)
        {
            // Remembers the previous pick across all spawn points, so neighbouring points get
            // different prefabs whenever more than one prefab exists.
            GameObject createEnemyPrefabsPrevRandomItem = null;
            // 遍历列表
            for (int i = 0; i < enemyCreatePointListParent.childCount; i++)
            {
                int enemyTrophyMoneyCount = 0;
                // Random.Range on ints excludes its upper bound. With an average of 20 the offset
                // falls in -10..10, giving 10..30 money. With an average of 1 the offset range is
                // 0..0, so the enemy gets exactly 1.
                if (averageTrophyMoneyCount > 0)
                {
                    // 每个敌人敌人战利品货币数量
                    enemyTrophyMoneyCount = averageTrophyMoneyCount + Random.Range(-(averageTrophyMoneyCount / 2), (averageTrophyMoneyCount / 2) + 1);
                }
                Transform enemyCreatePoint = enemyCreatePointListParent.GetChild(i);
                GameObject createEnemyPrefabsRandomItem = null;
                while (!createEnemyPrefabsRandomItem)
                {
                    // Draws until a prefab passes both the probability roll and the
                    // not-same-as-previous rule. A prefab with no positive EnemyCreateProbability
                    // is tested against a random chance of 1 to 99.
                    GameObject createEnemyPrefabsPrefab = createEnemyPrefabs[Random.Range(0, createEnemyPrefabs.Length)];
                    EnemyController createEnemyPrefabsComponent = createEnemyPrefabsPrefab.transform.GetChildComponent<EnemyController>();
                    if (ToolExpand.RandomProbability(createEnemyPrefabsComponent && createEnemyPrefabsComponent.EnemyCreateProbability > 0 ? createEnemyPrefabsComponent.EnemyCreateProbability : Random.Range(1, 100)))
                    {
                        // 避免连续选择相同的敌人预制体
                        if (createEnemyPrefabsPrevRandomItem == null || createEnemyPrefabs.Length == 1)
                        {
                            createEnemyPrefabsRandomItem = createEnemyPrefabsPrefab;
                            createEnemyPrefabsPrevRandomItem = createEnemyPrefabsRandomItem;
                        }
                        else if (createEnemyPrefabsPrevRandomItem)
                        {
                            if (!createEnemyPrefabsPrefab.Equals(createEnemyPrefabsPrevRandomItem))
                            {
                                createEnemyPrefabsRandomItem = createEnemyPrefabsPrefab;
                                createEnemyPrefabsPrevRandomItem = createEnemyPrefabsRandomItem;
                            }
                        }
                    }
                }

                // The enemy is placed at its point plus i on Z, so the third point's enemy sits 2
                // units further along Z than its marker.
                GameObject enemy = Instantiate(createEnemyPrefabsRandomItem);
                // 重新设置坐标，防止出现位置偏移
                enemy.transform.position = enemyCreatePoint.position + new Vector3(0, 0, i);
                EnemyController enemyController = enemy.GetComponent<EnemyController>();
                // The probability came from a child EnemyController, but money and save
                // registration use one on the prefab's root; without it the enemy is only shown.
                if (enemyController)
                {
                    enemyController.SetTrophyMoneyCount(enemyTrophyMoneyCount);
                    enemyController.InitCharacterController();
                    // 添加敌人存档数据信息字典项
                    BaseSingleManage<EnemyManage>.Instance.AddEnemySaveFileDataDictionaryItem(enemyController);
                }

                // 控制敌人显示
                enemy.gameObject.SetActive(true);
            }
        }

        // 设置已创建的敌人战利品货币数量
        if (enemyControlList != null && enemyControlList.Count > 0)
        {
            foreach (EnemyController enemyController in enemyControlList)
            {
                if (enemyController)
                {
                    // Boss enemies keep their own trophy money, though they were still counted
                    // when the average was worked out.
                    if (!(enemyController is EnemyBossController))
                    {
                        int enemyTrophyMoneyCount = 0;
                        if (averageTrophyMoneyCount > 0)
                        {
                            // 每个敌人敌人战利品货币数量
                            enemyTrophyMoneyCount = averageTrophyMoneyCount + Random.Range(-(averageTrophyMoneyCount / 2), (averageTrophyMoneyCount / 2) + 1);
                        }
                        enemyController.SetTrophyMoneyCount(enemyTrophyMoneyCount);
                    }
                    // Each placed enemy, boss or not, is initialised and registered for save data.
                    enemyController.InitCharacterController();
                    // 添加敌人存档数据信息字典项
                    BaseSingleManage<EnemyManage>.Instance.AddEnemySaveFileDataDictionaryItem(enemyController);
                }
            }
        }
        #endregion
    }
}
