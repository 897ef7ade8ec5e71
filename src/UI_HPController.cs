/*
 * Drives a health-bar panel bound to one character. Awake subscribes to global event-center events
 * for damage, HP gain, player strengthen changes and toughness, and OnDestroy removes them; every
 * handler ignores events about other characters. UpdateHP sizes the HP bar, the shield bar and,
 * for players, an HP-plus-VirtualHP bar, each as a ratio of MaxHP times originalWidth. Update
 * shrinks that trailing virtual bar toward the HP bar and, unless the panel is fixed, keeps it
 * over the character's TopPosition on screen. UpdataHPStrengthenData widens the whole bar and
 * replaces originalWidth, so all later bar sizes use the new width.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// UICharacterHP面板脚本
/// </summary>
public class UI_HPController : UIController
{
    /// <summary>
    /// 是否使用固定位置（true=使用，false=不使用）
    /// </summary>
    public bool IsFixedPosition = false;
    /// <summary>
    /// Bars are resized along their horizontal axis; HPVirtual_Image is the trailing bar that lags
    /// behind HP_Image.
    /// </summary>
    private RectTransform HP_Image;
    private RectTransform HPVirtual_Image;
    private RectTransform ShieldValue_Image;
    private RectTransform Toughness_Image;
    private Text HP_Text;
    private Text MaxHP_Text;
    /// <summary>
    /// Outer container named PlayerHP whose width grows with the player's strengthen value; its
    /// width at first lookup is kept in changeWidthTransformOriginalWidth as the base.
    /// </summary>
    private RectTransform changeWidthTransform;
    private float changeWidthTransformOriginalWidth;
    /// <summary>
    /// Full-bar width that every ratio is multiplied by; read from HP_Image in Awake and replaced
    /// in UpdataHPStrengthenData.
    /// </summary>
    private float originalWidth;
    /// <summary>
    /// Last HP/MaxHP ratio; it starts at 1, so the virtual bar is full width when it is first
    /// found.
    /// </summary>
    private float percentage = 1f;

    protected override void Awake()
    {
        // Each handler compares the event's character with the bound characterController, so every
        // panel can listen to the same global events.
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener(EventEnum.角色受伤, new UnityEngine.Events.UnityAction<CharacterController>(UpdateHP));
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener(EventEnum.角色HP增加, new UnityEngine.Events.UnityAction<CharacterController>(UpdateHP));
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener(EventEnum.玩家强化值变化, new UnityEngine.Events.UnityAction<CharacterController>(UpdataHPStrengthenData));
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener(EventEnum.角色更新韧性值, new UnityEngine.Events.UnityAction<CharacterController>(UpdateToughness));
        // HP_Image is resolved before originalWidth is read from its width on the next line.
        if (!HP_Image)
        {
            HP_Image = this.GetChildControl<RectTransform>("HP_Image");
        }
        originalWidth = (HP_Image.transform as RectTransform).sizeDelta.x;
    }

    protected override void OnDestroy()
    {
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener<CharacterController>(EventEnum.角色受伤, UpdateHP);
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener<CharacterController>(EventEnum.角色HP增加, UpdateHP);
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener<CharacterController>(EventEnum.玩家强化值变化, UpdataHPStrengthenData);
        BaseSingleManage<EventCenterManage>.Instance.RemoveEventListener<CharacterController>(EventEnum.角色更新韧性值, UpdateToughness);
        base.OnDestroy();
    }

    protected override void OnEnable()
    {
        // Each lookup runs only while its reference is unset, so re-enabling the panel reuses the
        // children already found.
        if (!changeWidthTransform)
        {
            changeWidthTransform = this.GetChildControl<RectTransform>("PlayerHP");
            if (changeWidthTransform)
            {
                changeWidthTransformOriginalWidth = changeWidthTransform.sizeDelta.x;
            }
        }
        if (!HPVirtual_Image)
        {
            HPVirtual_Image = this.GetChildControl<RectTransform>("HPVirtual_Image");
            // The virtual bar is sized once, from the stored percentage; until UpdateHP can run,
            // that is 1 and the bar starts at full width.
            HPVirtual_Image.sizeDelta = new Vector2(originalWidth * percentage, HPVirtual_Image.sizeDelta.y);
        }
        if (!ShieldValue_Image)
        {
            ShieldValue_Image = this.GetChildControl<RectTransform>("ShieldValue_Image");
        }
        if (!HP_Text)
        {
            HP_Text = this.GetChildControl<Text>("HP_Text");
        }
        if (!MaxHP_Text)
        {
            MaxHP_Text = this.GetChildControl<Text>("MaxHP_Text");
        }
        if (!Toughness_Image)
        {
            Toughness_Image = this.GetChildControl<RectTransform>("Toughness_Image");
        }

        // Refreshes the bars for a character that was already bound when the panel is shown.
        if (characterController)
        {
            percentage = characterController.CharacterData.HP / characterController.CharacterData.MaxHP;
            UpdateHP(characterController);
        }
    }

    protected override void Update()
    {
        // Skips the frame only when neither bar has been found.
        if (!HP_Image && !HPVirtual_Image)
        {
            return;
        }

        if (!this.IsFixedPosition && characterController && characterController.TopPosition)
        {
            //让血量面板跟随角色移动
            RectTransform canvasRectTransform = this.transform as RectTransform;
            // The camera's screen point is offset by the canvas size scaled by anchorMax, which
            // turns it into an anchoredPosition. Example: on a 1920x1080 canvas with anchors at
            // (0.5, 0.5), a screen point of (1060, 600) gives an anchoredPosition of (100, 60).
            Rect canvasWholeRect = BaseSingleManage<UIManage>.Instance.Canvas.rect;
            Vector3 newPosition = BaseSingleManage<UIManage>.Instance.CanvasWorldCamera.WorldToScreenPoint(this.CalculateScreenPosition());
            canvasRectTransform.anchoredPosition = newPosition - new Vector3(canvasWholeRect.width * canvasRectTransform.anchorMax.x, canvasWholeRect.height * canvasRectTransform.anchorMax.y);
        }

        if (this.characterController is PlayerController)
        {
            // For players, the virtual bar shrinks by objectTimeScale units per frame but never
            // below the HP bar's width.
            float sign = 1f;
            HPVirtual_Image.sizeDelta = new Vector2(Mathf.Max(HPVirtual_Image.sizeDelta.x - sign * characterController.objectTimeScale, HP_Image.sizeDelta.x), HPVirtual_Image.sizeDelta.y);
            // VirtualHP drains in step with the bar by the share VirtualHP/gap per unit shrunk,
            // using the gap after this frame's shrink. Example: VirtualHP 20, gap 40, scale 1
            // gives 20 - 20/40 = 19.5. A gap of zero sets VirtualHP to 0.
            if (characterController.CharacterData.VirtualHP > 0)
            {
                float newHPVirtual = 0f;
                if ((HPVirtual_Image.sizeDelta.x - HP_Image.sizeDelta.x) > 0f)
                {
                    newHPVirtual = Mathf.Max(characterController.CharacterData.VirtualHP - (characterController.CharacterData.VirtualHP / (HPVirtual_Image.sizeDelta.x - HP_Image.sizeDelta.x) * sign * characterController.objectTimeScale), 0f);
                }
                characterController.CharacterData.VirtualHP = newHPVirtual;
            }
        }
        else
        {
            // For other characters, the trailing bar eases 10% of the remaining distance toward
            // the HP bar each frame; for example, a width of 200 with a target of 100 becomes 190.
            HPVirtual_Image.sizeDelta = Vector2.Lerp(HPVirtual_Image.sizeDelta, new Vector2(HP_Image.sizeDelta.x, HPVirtual_Image.sizeDelta.y), 0.1f);
        }
    }

    public void UpdateHP(CharacterController characterController)
    {
        // Ignores events for other characters and runs only once both bar images have been found.
        if (!HP_Image || !HPVirtual_Image || !characterController || !characterController.Equals(this.characterController) || characterController.CharacterData == null)
        {
            return;
        }

        // A damage or heal event for a hidden panel shows the panel again.
        if (!this.gameObject.activeSelf)
        {
            ShowStatus = true;
            ShowHidePanel(true);
        }

        // Each bar is its ratio to MaxHP times originalWidth; HP 30 of MaxHP 120 with
        // originalWidth 200 gives an HP bar 50 wide.
        percentage = characterController.CharacterData.HP / characterController.CharacterData.MaxHP;
        HP_Image.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, originalWidth * percentage);

        if (ShieldValue_Image)
        {
            // The shield is also measured against MaxHP, so a shield larger than MaxHP gives a bar
            // wider than originalWidth.
            float shieldValuePercentage = characterController.CharacterData.ShieldValue / characterController.CharacterData.MaxHP;
            ShieldValue_Image.sizeDelta = new Vector2(originalWidth * shieldValuePercentage, ShieldValue_Image.sizeDelta.y);
        }
        if (HP_Text && MaxHP_Text)
        {
            HP_Text.text = Mathf.RoundToInt(characterController.CharacterData.HP).ToString();
            MaxHP_Text.text = Mathf.RoundToInt(characterController.CharacterData.MaxHP).ToString();
        }

        // For players, the virtual bar shows HP plus VirtualHP, which Update then drains; other
        // characters get their toughness bar refreshed instead.
        if (characterController is PlayerController)
        {
            //更新虚拟生命显示
            float hpVirtualPercentage = (characterController.CharacterData.HP + characterController.CharacterData.VirtualHP) / characterController.CharacterData.MaxHP;
            HPVirtual_Image.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, originalWidth * hpVirtualPercentage);
        }
        else
        {
            this.UpdateToughness(characterController);
        }
    }

    /// <summary>
    /// 更新角色韧性值
    /// </summary>
    /// <param name="characterController"></param>
    private void UpdateToughness(CharacterController characterController)
    {
        // Players have no toughness bar, and a MaxToughness of zero or less is skipped so that it
        // is never used as a divisor.
        if (!Toughness_Image || characterController is PlayerController || !characterController.Equals(this.characterController) || characterController.CharacterData == null || characterController.CharacterData.MaxToughness <= 0f)
        {
            return;
        }

        // Toughness uses the same originalWidth, so after a width change it is rescaled on its
        // next update.
        float toughnessPercentage = characterController.CharacterData.Toughness / characterController.CharacterData.MaxToughness;
        Toughness_Image.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, originalWidth * toughnessPercentage);
    }

    /// <summary>
    /// 更新角色HP强化值数据
    /// </summary>
    /// <param name="characterController"></param>
    public void UpdataHPStrengthenData(CharacterController characterController)
    {
        // Only the bound player, and only one with PlayerData, can resize the bar.
        if (!changeWidthTransform || !characterController || !characterController.Equals(this.characterController) || !(characterController is PlayerController) || (characterController as PlayerController).PlayerData == null)
        {
            return;
        }

        PlayerDataClass playerData = (characterController as PlayerController).PlayerData;
        // The width grows by HPStrengthenValue times the base width and is capped at half the
        // canvas width. Example: base 300 with strengthen 0.5 gives 450; on a 1920-wide canvas the
        // cap is 960, so 450 is kept.
        float changeWidth = Mathf.Min(changeWidthTransformOriginalWidth + changeWidthTransformOriginalWidth * playerData.HPStrengthenValue, BaseSingleManage<UIManage>.Instance.Canvas.rect.width / 2f);
        changeWidthTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, changeWidth);
        // Inner bars get the container width minus 10, and UpdateHP then resizes them with that
        // new width.
        originalWidth = changeWidth - 10f;
        UpdateHP(characterController);
    }

    /// <summary>
    /// 计算当前脚本的屏幕坐标
    /// </summary>
    /// <returns></returns>
    public override Vector3 CalculateScreenPosition()
    {
        // In fixed mode a negative-infinity vector is returned as a marker; Update calls this
        // method only when the panel is not fixed.
        if (!this.IsFixedPosition)
        {
            return new Vector3(characterController.TopPosition.position.x, characterController.TopPosition.position.y);
        }
        else
        {
            return Vector3.negativeInfinity;
        }
    }
}
