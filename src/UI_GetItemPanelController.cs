/*
 * Shows an item-acquired popup. Enabling it brings it to the front, pauses the game through
 * GameManage and plays a pickup sound, and a confirm press resumes the game and hides it.
 * InitGetItemPanel fills the title, frame, icon and description. It translates the text through
 * LanguageManage and loads the two sprites from the pool, applying each in the pool's callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_GetItemPanelController : UIController
{
    protected override void OnEnable()
    {
        base.OnEnable();

        //将窗口设置为最后一个子物体以呈现出在所有UI最上层的效果
        transform.SetAsLastSibling();

        // Without GameManage, neither the pause nor the sound happens.
        if (!BaseSingleManage<GameManage>.IsExistInstance)
        {
            return;
        }

        //暂停游戏
        BaseSingleManage<GameManage>.Instance.PauseGame(false);
        //播放获得物品音效
        BaseSingleManage<SoundManage>.Instance.CreateCommonGameObjectSoundAsync(SoundTypeEnum.UI音效, BaseSingleManage<CameraManage>.Instance.CameraTransform.position, "UI/GetItem", null, (AudioSource audioSource) =>
        {
            if (audioSource == null)
            {
                return;
            }
            audioSource.Play();
        });
    }

    /// <summary>
    /// There is no frontmost-sibling check here: any confirm press while the panel is enabled
    /// closes it. ResumeGame(true) pairs with PauseGame(false) in OnEnable.
    /// </summary>
    protected override void Update()
    {
        //获取确认按键，按下确认按钮关闭窗口继续游戏
        BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.抬起键, GameControlEnum.确认);//获取按键抬起状态
        if (BaseSingleManage<SettingManage>.Instance.GetGameControlInput(GetKeyStatusEnum.按下键, GameControlEnum.确认))
        {
            PlayButtonClickSound();//播放按钮点击音效

            BaseSingleManage<GameManage>.Instance.ResumeGame(true);

            ShowHidePanel(false);
        }
    }

    /// <summary>
    /// 初始化获得道具面板
    /// </summary>
    public void InitGetItemPanel(string title, string iconFrameResourcePath, string iconResourcePath, string description)
    {
        var text_Title = GetChildControl<Text>("Text_Title");
        var image_ItemIconPanel = GetChildControl<Image>("Image_ItemIconPanel");
        var image_ItemIcon = GetChildControl<Image>("Image_ItemIcon");
        var text_ItemDescription = GetChildControl<Text>("Text_ItemDescription");

        if (text_Title != null)
        {
            string titleString = title;
            // A title containing 蓝图 is rebuilt from the translated text before its first '-' plus
            // the translated 蓝图. For example, "Sword - 蓝图" becomes Translate("Sword") + " - " +
            // Translate("蓝图"). Other titles are translated whole.
            if (title.Contains("蓝图"))//如果存在蓝图关键字
            {
                titleString = $"{BaseSingleManage<LanguageManage>.Instance.Translate(title.Remove(title.IndexOf('-')).Trim())} - {BaseSingleManage<LanguageManage>.Instance.Translate("蓝图")}";
            }
            else
            {
                titleString = BaseSingleManage<LanguageManage>.Instance.Translate(title);
            }
            text_Title.text = titleString;
        }
        if (image_ItemIconPanel != null)
        {
            // An empty path hides the frame and clears its sprite, so no sprite from an earlier
            // popup remains.
            if (!string.IsNullOrEmpty(iconFrameResourcePath))
            {
                BaseSingleManage<PoolManage>.Instance.Get<Sprite>(iconFrameResourcePath, Vector3.negativeInfinity, (sprite) =>
                {
                    image_ItemIconPanel.sprite = sprite;//道具Icon边框
                    // The frame keeps the sprite's native size and is centred.
                    image_ItemIconPanel.SetNativeSize();
                    image_ItemIconPanel.rectTransform.anchoredPosition = Vector2.zero;

                    image_ItemIconPanel.gameObject.SetActive(true);
                }, false);
            }
            else
            {
                image_ItemIconPanel.gameObject.SetActive(false);
                image_ItemIconPanel.sprite = null;
            }
        }

        if (image_ItemIcon != null)
        {
            if (!string.IsNullOrEmpty(iconResourcePath))
            {
                BaseSingleManage<PoolManage>.Instance.Get<Sprite>(iconResourcePath, Vector3.negativeInfinity, (sprite) =>
                {
                    // Fits the sprite inside the image's current rect while keeping its aspect
                    // ratio. In a 100x100 rect, a 200x100 sprite becomes 100x50 and a 50x100
                    // sprite becomes 50x100. Square sprites keep the full height with an equal
                    // width.
                    float width = (image_ItemIcon.transform as RectTransform).rect.width;
                    float height = (image_ItemIcon.transform as RectTransform).rect.height;
                    if (sprite.rect.width > sprite.rect.height)
                    {
                        height = width / (sprite.rect.width / sprite.rect.height);
                    }
                    else
                    {
                        width = height * (sprite.rect.width / sprite.rect.height);
                    }

                    image_ItemIcon.sprite = sprite;//道具Icon
                    image_ItemIcon.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
                    image_ItemIcon.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
                    image_ItemIcon.rectTransform.anchoredPosition = Vector2.zero;

                    image_ItemIcon.gameObject.SetActive(true);
                }, false);
            }
            else
            {
                // An empty path hides the icon and clears its sprite.
                image_ItemIcon.gameObject.SetActive(false);
                image_ItemIcon.sprite = null;
            }
        }

        if (text_ItemDescription != null)
        {
            text_ItemDescription.text = BaseSingleManage<LanguageManage>.Instance.Translate(description);//Icon信息
        }
    }
}
