/*
 * Tracks live enemy controllers so their save data can be gathered, and respawns enemies from
 * saved records. LoadEnemyListData takes each saved enemy's prefab from the pool, initializes its
 * controller with the record and registers it. The EnemySaveFileDataList getter reads current data
 * back from every registered controller. Registration skips destroyed or repeated controllers, and
 * the scene-load-start event empties the list.
 */
using System.Collections.Generic;

using UnityEngine;



public class EnemyManage : BaseSingleManage<EnemyManage>

{



    //敌人保存数据控制器列表(拿出来使用的重要列表)

    private List<EnemyController> enemySaveFileDataControllerList = new List<EnemyController>();



    /// <summary>
    /// Registering here means every scene load clears the list, so controllers from the previous
    /// scene are not saved again.
    /// </summary>
    public EnemyManage()

    {

        //添加事件监听

        //场景加载开始

        EventCenterManage.Instance.AddEventListener(EventEnum.场景加载开始, ClearEnemySaveFileDataDictionary);



    }



    //敌人保存数据列表

    public List<EnemySaveFileDataClass> EnemySaveFileDataList

    {

        get

        {

            // A new list is built on each read, so callers get a snapshot of the registered
            // controllers at call time.
            List<EnemySaveFileDataClass> enemySaveFileDataList = new List<EnemySaveFileDataClass>();

            foreach (EnemyController enemyController in enemySaveFileDataControllerList)

            {

                enemySaveFileDataList.Add(enemyController.EnemySaveFileData);

            }



            return enemySaveFileDataList;

        }

    }



    //加载敌人列表数据

    public void LoadEnemyListData(List<EnemySaveFileDataClass> enemySaveFileDataList)

    {

        // Null input loads nothing and leaves the registered list unchanged.
        if (enemySaveFileDataList is null)

        {

            return;

        }



        foreach (EnemySaveFileDataClass enemySaveFileData in enemySaveFileDataList)

        {

            // Records without a prefab path are skipped.
            if (!string.IsNullOrEmpty(enemySaveFileData.ResourcePrefabPath))

            {

                PoolManage.Instance.Get<GameObject>(enemySaveFileData.ResourcePrefabPath, Vector3.negativeInfinity, (enemyGameObject) =>

                {

                    if (!enemyGameObject)

                    {

                        return;

                    }



                    EnemyController enemyController = enemyGameObject.GetComponent<EnemyController>();

                    if (enemyController)

                    {

                        // Initialization runs before registration, so the getter never reads an
                        // enemy that has not been set up from its record.
                        enemyController.InitCharacterController(enemySaveFileData);//初始化敌人信息

                        AddEnemySaveFileDataDictionaryItem(enemyController);//加入该鍵值對集到序列化数据列表

                    }



                    // The object is activated even when it has no EnemyController; it is then
                    // shown but not registered.
                    enemyGameObject.SetActive(true);

                }, false);

            }

        }



    }



    //添加序列化数据集鍵值對

    public void AddEnemySaveFileDataDictionaryItem(EnemyController enemyController)

    {

        // Unity's bool check also rejects destroyed controllers, and the Contains test keeps each
        // controller in the list only once.
        if (!enemyController || enemySaveFileDataControllerList.Contains(enemyController))

        {

            return;

        }



        enemySaveFileDataControllerList.Add(enemyController);

    }



    //移除序列化数据集中对应的鍵值對

    public void RemoveEnemySaveFileDataDictionaryItem(EnemyController enemyController)

    {

        if (!enemyController)

        {

            return;

        }



        if (enemySaveFileDataControllerList.Contains(enemyController))

        {

            enemySaveFileDataControllerList.Remove(enemyController);

        }

    }



    //清空序列化数据集中的鍵值對

    public void ClearEnemySaveFileDataDictionary()

    {

        enemySaveFileDataControllerList?.Clear();

    }



}
