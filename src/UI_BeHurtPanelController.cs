/*
 * Flashes a full-screen hurt overlay whenever one of two character events fires for the character
 * this panel is bound to. It also keeps a looping low-health pulse running once health falls to
 * 35% or below. Awake subscribes the handler and Start looks up the two images. Until Start has
 * run, the handler returns early because the hurt image is still unset.
 */
using UnityEngine;
using System;
using DG.Tweening;
using UnityEngine.UI;
public class UI_BeHurtPanelController : UIController
{
    Image beHurt_Image, lowHP_Image;
    Tween lowHP_Tween;
    protected override void Awake()
    {
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<CharacterController>(EventEnum.角色受伤, FlashingBeHurtImage);
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener<CharacterController>(EventEnum.角色HP增加, FlashingBeHurtImage);
    }
    protected override void Start()
    {
        beHurt_Image = this.GetChildControl<Image>("BeHurt_Image");
        lowHP_Image = this.GetChildControl<Image>("LowHP_Image");
    }
    public void FlashingBeHurtImage(CharacterController characterController)
    {
        // Events arrive for every character, so anything other than the inherited
        // characterController this panel tracks is ignored.
        if (!beHurt_Image || !characterController || !characterController.Equals(this.characterController) || characterController.CharacterData == null)
        {
            return;
        }
        float hpProportion = characterController.CharacterData.HP / characterController.CharacterData.MaxHP;
        Color beHurt_color = beHurt_Image.color;
        beHurt_Image.DORestart(true);
        // Peak alpha shrinks as health rises: at full health 0.2 - 1 * 0.15 = 0.05, at half health
        // 0.125, near zero 0.2. The yoyo rises and falls in 0.15 s each way, then alpha is forced
        // to 0.
        beHurt_Image.DOColor(new Color(beHurt_color.r, beHurt_color.g, beHurt_color.b, 0.2f - hpProportion * 0.15f), 0.15f).SetLoops(2, LoopType.Yoyo).OnComplete(() => {
            beHurt_Image.color = new Color(beHurt_color.r, beHurt_color.g, beHurt_color.b, 0f);
        });
        lowHP_Image.enabled = hpProportion <= 0.35f;
        Color lowHP_color = lowHP_Image.color;
        if (hpProportion <= 0.35f)
        {
            // The pulse tween is created once and loops forever between the image's current alpha
            // and 0.05. Later calls only toggle the image, and above the threshold its alpha is
            // zeroed and it is disabled.
            if (lowHP_Tween == null)
            {
                lowHP_Tween = lowHP_Image.DOColor(new Color(lowHP_color.r, lowHP_color.g, lowHP_color.b, 0.05f), 0.5f).SetLoops(-1, LoopType.Yoyo);
                lowHP_Tween.Play();
            }
        }
        else
        {
            lowHP_Image.color = new Color(lowHP_color.r, lowHP_color.g, lowHP_color.b, 0f);
        }
    }

}
