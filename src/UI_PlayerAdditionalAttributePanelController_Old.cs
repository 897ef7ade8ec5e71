/*
 * Declares an empty panel controller whose behavior comes entirely from UIController.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using static ToolExpand;

public class UI_PlayerAdditionalAttributePanelController_Old : UIController
{
}
