/*
 * An empty manager class whose behaviour all comes from BaseSingleManage<SceneObjectManage>.
 */
using UnityEngine;

public class SceneObjectManage : BaseSingleManage<SceneObjectManage>
{
    
}
