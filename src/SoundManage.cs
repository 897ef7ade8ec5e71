/*
 * Plays and tracks audio. Each sound is an AudioSource placed on a GameObject and stored in a
 * dictionary that records the object and its sound type. Each source gets the mute flag and volume
 * that SettingManage holds for that type. CreateSound is the core path: it finds or adds the
 * AudioSource, registers it, then loads the clip through PoolManage and sets up the source in the
 * load callback. PlayBackGroundMusic and CreateCommonGameObjectSoundAsync build on it and start
 * playback. SetSoundData writes new settings and pushes them to the registered sources of that
 * type, and the scene-load-start event runs StopSound, which stops all registered sources and
 * empties the dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 声音管理器
/// </summary>
public class SoundManage : BaseSingleManage<SoundManage>
{
    /// <summary>
    /// Prefix added to every clip path and to the common sound prefab path, so callers pass paths
    /// relative to it; for example "UI/Confirm" loads "Prefabs/Sounds/UI/Confirm".
    /// </summary>
    private string loadResourcesPrefabsPath { get; } = "Prefabs/Sounds/";
    private GameObject go_MusicManage;
    private AudioSource BGMaudioSource;
    /// <summary>
    /// Registry of the sources this manager has set up. Keys are plain reference objects with no
    /// custom equality, so lookups go through GetAudioSourceDictionaryItemKey, which scans for a
    /// key with a matching GameObject. CreateSound updates an existing entry instead of adding one,
    /// which keeps at most one entry per GameObject.
    /// </summary>
    private Dictionary<AudioSourceDictionaryDataClass, AudioSource> audioSourceDictionary = new Dictionary<AudioSourceDictionaryDataClass, AudioSource>();
    /// <summary>
    /// Registered at construction so that each scene load stops and forgets the previous scene's
    /// sources before new objects attach sounds.
    /// </summary>
    public SoundManage()
    {
        //添加退出场景时才重置声音的事件监听
        BaseSingleManage<EventCenterManage>.Instance.AddEventListener(EventEnum.场景加载开始, StopSound);
    }
    /// <summary>
    /// 播放背景音乐
    /// </summary>
    public void PlayBackGroundMusic(GameSceneEnum gameScene = GameSceneEnum.空, GameObject attachGameObject = null, UnityAction<AudioSource> callBack = null)
    {
        // The default 空 scene plays nothing.
        if (gameScene == GameSceneEnum.空)
        {
            return;
        }
        string soundPath = string.Empty;
        switch (gameScene)
        {
            case GameSceneEnum.初始:
                soundPath = "BackGroundMusic/Index";
                break;
            case GameSceneEnum.中转营地:
                soundPath = "BackGroundMusic/TransferStation";
                break;
            case GameSceneEnum.森林:
                soundPath = "BackGroundMusic/Forest";
                break;
            case GameSceneEnum.城堡:
                soundPath = "BackGroundMusic/Castle";
                break;
            case GameSceneEnum.峭壁:
                soundPath = "BackGroundMusic/Cliff";
                break;
            case GameSceneEnum.火山:
                soundPath = "BackGroundMusic/Volcanic";
                break;
            case GameSceneEnum.冰原:
                soundPath = "BackGroundMusic/IceField";
                break;
            case GameSceneEnum.赛博:
                soundPath = "BackGroundMusic/Cyber";
                break;
            case GameSceneEnum.最终:
                soundPath = "BackGroundMusic/AFinal";
                break;
            case GameSceneEnum.Boss场景_森林_朽木巨人:
                soundPath = "BackGroundMusic/BossFight/Forest_TreeGiant";
                break;
            case GameSceneEnum.Boss场景_峭壁_女剑士:
                soundPath = "BackGroundMusic/BossFight/Cliff_FamaleSwordsman";
                break;
            case GameSceneEnum.Boss场景_峭壁_和尚:
                soundPath = "BackGroundMusic/BossFight/Cliff_Monk";
                break;
            case GameSceneEnum.Boss场景_城堡_女战士:
                soundPath = "BackGroundMusic/BossFight/Castle_FemaleWarrior";
                break;
            case GameSceneEnum.Boss场景_城堡_教皇:
                soundPath = "BackGroundMusic/BossFight/Castle_Pope";
                break;
            case GameSceneEnum.Boss场景_火山_恶魔:
                soundPath = "BackGroundMusic/BossFight/Volcanic_Devil";
                break;
            case GameSceneEnum.Boss场景_火山_野兽:
                soundPath = "BackGroundMusic/BossFight/Volcanic_Orangutan";
                break;
            case GameSceneEnum.Boss场景_冰原_铁铳骑士:
                soundPath = "BackGroundMusic/BossFight/IceField_GunShieldKnight";
                break;
            case GameSceneEnum.Boss场景_冰原_冰龙骑士:
                soundPath = "BackGroundMusic/BossFight/IceField_IceDragonRider";
                break;
            case GameSceneEnum.Boss场景_赛博_泰坦:
                soundPath = "BackGroundMusic/BossFight/Cyber_Titan";
                break;
            case GameSceneEnum.Boss场景_赛博_赛博枪手:
                soundPath = "BackGroundMusic/BossFight/Cyber_Gunman";
                break;
            case GameSceneEnum.Boss场景_最终:
                soundPath = "BackGroundMusic/BossFight/AFinalBoss";
                break;
            default:
                break;
        }
        // Scenes without a case in the switch leave the path empty and also play nothing.
        if (string.IsNullOrEmpty(soundPath))
        {
            return;
        }
        // Without an explicit host, the music goes on CameraManage's camera object, the same
        // object SetMainCameraAudioSourceMute looks up.
        if (!attachGameObject)
        {
            attachGameObject = BaseSingleManage<CameraManage>.Instance.CameraTransform.gameObject;
        }
        // CreateSound has already applied the background-music settings and set loop to false.
        // This callback runs after that, so it applies the settings again, turns loop on, starts
        // playback and only then hands the source to the caller.
        CreateSound(SoundTypeEnum.背景音乐, attachGameObject, soundPath, (AudioSource audioSource) =>
        {
            if (!audioSource)
            {
                return;
            }
            //设置播放参数
            audioSource.mute = BaseSingleManage<SettingManage>.Instance.SettingSoundData.IsBackGroundMusicMute;
            audioSource.volume = BaseSingleManage<SettingManage>.Instance.SettingSoundData.BackGroundMusicVolume;
            audioSource.loop = true;
            //播放声音
            audioSource.Play();
            callBack?.Invoke(audioSource);
        });
    }
    /// <summary>
    /// 创建声音
    /// </summary>
    /// <param name="soundType">声音类型</param>
    /// <param name="attachGameObject">附着的物体</param>
    /// <param name="soundPath">声音路径（相对于Prefabs/Sounds/，以/分割）</param>
    public void CreateSound(SoundTypeEnum soundType, GameObject attachGameObject, string soundPath, UnityAction<AudioSource> callBack = null, bool isAsync = true)
    {
        // Nothing is registered or loaded without a host object and a path.
        if (!attachGameObject || string.IsNullOrEmpty(soundPath))
        {
            return;
        }
        // Settings are read here, before the clip load starts, and captured by the load callback.
        // An unlisted sound type keeps false and 0, so its source would be unmuted but silent.
        bool isSoundMute = default;
        float soundVolume = default;
        switch (soundType)
        {
            case SoundTypeEnum.背景音乐:
                isSoundMute = BaseSingleManage<SettingManage>.Instance.SettingSoundData.IsBackGroundMusicMute;
                soundVolume = BaseSingleManage<SettingManage>.Instance.SettingSoundData.BackGroundMusicVolume;
                break;
            case SoundTypeEnum.特效音效:
                isSoundMute = BaseSingleManage<SettingManage>.Instance.SettingSoundData.IsEffectSoundMute;
                soundVolume = BaseSingleManage<SettingManage>.Instance.SettingSoundData.EffectSoundVolume;
                break;
            case SoundTypeEnum.UI音效:
                isSoundMute = BaseSingleManage<SettingManage>.Instance.SettingSoundData.IsUISoundMute;
                soundVolume = BaseSingleManage<SettingManage>.Instance.SettingSoundData.UISoundVolume;
                break;
            default:
                break;
        }
        //获取绑定的声源组件
        AudioSource audioSource = null;
        ///查看字典中是否存储了声源组件
        AudioSourceDictionaryDataClass key = GetAudioSourceDictionaryItemKey(attachGameObject);
        if (key != null && audioSourceDictionary.ContainsKey(key))
        {
            audioSource = audioSourceDictionary[key];
        }
        // A registered component that has been destroyed tests false in Unity, so it is replaced
        // by the object's current AudioSource or by a newly added one.
        if (!audioSource)
        {
            audioSource = attachGameObject.GetComponent<AudioSource>();
        }
        if (!audioSource)
        {
            audioSource = attachGameObject.AddComponent<AudioSource>();
        }
        //添加或者更新声源组件到字典中
        if (key != null && audioSourceDictionary.ContainsKey(key))
        {
            audioSourceDictionary[key] = audioSource;
        }
        else
        {
            audioSourceDictionary.Add(new AudioSourceDictionaryDataClass() { AudioSourceGameObject = attachGameObject, AudioSourceSoundType = soundType }, audioSource);
        }
        // The clip comes from PoolManage using the prefixed path, with isAsync passed through. The
        // callback sets up the source and hands it over only if both the clip and the source still
        // exist when it runs.
        BaseSingleManage<PoolManage>.Instance.Get<AudioClip>(loadResourcesPrefabsPath + soundPath, Vector3.negativeInfinity, (AudioClip audioClip) =>
        {
            if (!audioClip || !audioSource)
            {
                return;
            }
            //设置声源参数
            audioSource.clip = audioClip;
            // playOnAwake and loop are reset on every reuse, so a source that once played looping
            // music does not keep looping. Callers that need looping, such as PlayBackGroundMusic,
            // set it in their own callback.
            audioSource.playOnAwake = false;
            audioSource.loop = false;
            audioSource.mute = isSoundMute;
            audioSource.volume = soundVolume;
            callBack?.Invoke(audioSource);
        }, isAsync);
    }
    /// <summary>
    /// 创建附着在通用声音物体上的声音（异步）
    /// </summary>
    /// <param name="soundType">声音类型</param>
    /// <param name="createPosition">放置位置</param>
    /// <param name="soundPath">声音路径</param>
    /// <param name="ownerController">声音持有者（可为null）</param>
    /// <param name="callBack">异步回调</param>
    public void CreateCommonGameObjectSoundAsync(SoundTypeEnum soundType, Vector3 createPosition, string soundPath, CharacterController ownerController = null, UnityAction<AudioSource> callBack = null)
    {
        // Spawns the shared sound prefab at the given position through ToolExpand.CreateEffect,
        // then attaches the sound to the spawned object. The sound therefore plays at that
        // position rather than on a caller's object, and the spawned object is registered like any
        // other host.
        ToolExpand.CreateEffect(loadResourcesPrefabsPath + "Sound_CommonGameObject", ownerController, createPosition, Quaternion.identity, (EffectController effectController) =>
        {
            CreateSound(soundType, effectController.gameObject, soundPath, (AudioSource audioSource) =>
            {
                if (!audioSource)
                {
                    return;
                }
                audioSource.Play();
                callBack?.Invoke(audioSource);
            });
        } );
    }
    /// <summary>
    /// 获取某游戏物体的声源组件
    /// </summary>
    public AudioSource GetGameObjectAudioSource(GameObject attachGameObject)
    {
        if (!attachGameObject)
        {
            return null;
        }
        // Only the registry is consulted. An object whose AudioSource was never registered, or was
        // forgotten by StopSound, returns null even if it has the component.
        if (audioSourceDictionary == null || audioSourceDictionary.Count <= 0)
        {
            return null;
        }
        AudioSourceDictionaryDataClass key = GetAudioSourceDictionaryItemKey(attachGameObject);
        if (key != null && audioSourceDictionary.ContainsKey(key))
        {
            return audioSourceDictionary[key];
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// 静默主相机的声源组件
    /// </summary>
    public void SetMainCameraAudioSourceMute(bool mute)
    {
        // This changes only the live source, not SettingManage, so a later SetSoundData or
        // PlayBackGroundMusic call applies the stored mute flag again.
        AudioSource audioSource = GetGameObjectAudioSource(BaseSingleManage<CameraManage>.Instance.CameraTransform.gameObject);
        if (audioSource)
        {
            audioSource.mute = mute;
        }
    }
    /// <summary>
    /// 摧毁音源声明
    /// </summary>
    public void DestroyAudioSource(AudioSource audioSource)
    {
        if (!audioSource)
        {
            return;
        }
        if (audioSource.gameObject)
        {
            //判断是否存在字典中
            AudioSourceDictionaryDataClass key = GetAudioSourceDictionaryItemKey(audioSource.gameObject);
            //在字典中则移除掉
            if (key != null && audioSourceDictionary.ContainsKey(key))
            {
                // The entry is removed first so the registry keeps no key for a source that is
                // about to disappear.
                audioSourceDictionary.Remove(key);
            }
        }
        // Only the AudioSource component is destroyed; its GameObject stays.
        UnityEngine.Object.Destroy(audioSource);
    }
    /// <summary>
    /// Stores the mute flag and volume for one sound type, then applies them to each live
    /// registered source recorded with that type. For example, SetSoundData(UI音效, true, 0.3f) mutes
    /// UI sources and sets their volume to 0.3, while background and effect sources are left alone.
    /// An unlisted type returns before touching any source.
    /// </summary>
    public void SetSoundData(SoundTypeEnum soundType, bool isMute, float volume)
    {
        switch (soundType)
        {
            case SoundTypeEnum.背景音乐:
                BaseSingleManage<SettingManage>.Instance.SettingSoundData.IsBackGroundMusicMute = isMute;
                BaseSingleManage<SettingManage>.Instance.SettingSoundData.BackGroundMusicVolume = volume;
                break;
            case SoundTypeEnum.特效音效:
                BaseSingleManage<SettingManage>.Instance.SettingSoundData.IsEffectSoundMute = isMute;
                BaseSingleManage<SettingManage>.Instance.SettingSoundData.EffectSoundVolume = volume;
                break;
            case SoundTypeEnum.UI音效:
                BaseSingleManage<SettingManage>.Instance.SettingSoundData.IsUISoundMute = isMute;
                BaseSingleManage<SettingManage>.Instance.SettingSoundData.UISoundVolume = volume;
                break;
            default:
                return;
        }
        if (audioSourceDictionary != null && audioSourceDictionary.Count > 0)
        {
            foreach (var item in audioSourceDictionary)
            {
                if (item.Key == null)
                {
                    continue;
                }
                // Destroyed sources test false and are skipped.
                if (item.Key.AudioSourceSoundType == soundType && item.Value)
                {
                    item.Value.mute = isMute;
                    item.Value.volume = volume;
                }
            }
        }
    }
    /// <summary>
    /// 停止声音
    /// </summary>
    public void StopSound()
    {
        if (audioSourceDictionary == null || audioSourceDictionary.Count <= 0)
        {
            return;
        }
        foreach (var item in audioSourceDictionary)
        {
            if (item.Value)
            {
                item.Value.Stop();
            }
        }
        // The registry is cleared after the loop, so the dictionary is not modified while it is
        // being enumerated. The components stay on their objects, where CreateSound later finds
        // them through GetComponent and registers them again.
        audioSourceDictionary.Clear();
    }
    /// <summary>
    /// 设置游戏物体的声音播放时间缩放（影响音高）
    /// </summary>
    public void SetGameObjectAudioSourceTimeScale(GameObject attachGameObject, float objectTimeScale, bool isIncludeChild = false)
    {
        if (!attachGameObject)
        {
            return;
        }
        List<AudioSource> audioSources = null;
        if (isIncludeChild)
        {
            // With children included, every AudioSource that ToolExpand.GetAllComponents returns
            // for the hierarchy is changed, registered or not.
            audioSources = ToolExpand.GetAllComponents<AudioSource>(attachGameObject.transform);
        }
        else
        {
            AudioSource audioSource = null;
            ///查看字典中是否存储了声源组件
            AudioSourceDictionaryDataClass key = GetAudioSourceDictionaryItemKey(attachGameObject);
            // Without children, the registered source is preferred and the object's own
            // AudioSource is the fallback.
            if (key != null && audioSourceDictionary != null && audioSourceDictionary.Count > 0 && audioSourceDictionary.ContainsKey(key))
            {
                audioSource = audioSourceDictionary[key];
            }
            else
            {
                audioSource = attachGameObject.GetComponent<AudioSource>();
            }
            if (audioSource)
            {
                audioSources = new List<AudioSource>() { audioSource };
            }
        }
        if (audioSources != null && audioSources.Count > 0)
        {
            foreach (var item in audioSources)
            {
                // In Unity, pitch changes both playback speed and tone, so 0.5 plays at half speed
                // and an octave lower. The value is assigned unchanged, with no clamping.
                item.pitch = objectTimeScale;
            }
        }
    }
    /// <summary>
    /// 获取声源字典中的Key值
    /// </summary>
    /// <param name="attachGameObject"></param>
    /// <returns></returns>
    private AudioSourceDictionaryDataClass GetAudioSourceDictionaryItemKey(GameObject attachGameObject)
    {
        // Linear scan that returns the first key whose GameObject equals the given one, or null
        // when there is none.
        if (audioSourceDictionary != null && audioSourceDictionary.Count > 0)
        {
            foreach (var item in audioSourceDictionary)
            {
                if (item.Key == null)
                {
                    continue;
                }
                if (item.Key.AudioSourceGameObject.Equals(attachGameObject))
                {
                    return item.Key;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// 声源数据字典类
    /// </summary>
    private class AudioSourceDictionaryDataClass
    {
        /// <summary>
        /// Host object of the source; this is the only field used to look entries up.
        /// </summary>
        public GameObject AudioSourceGameObject { get; set; }
        /// <summary>
        /// Type recorded when the entry was first added; SetSoundData uses it to choose which
        /// sources receive new settings.
        /// </summary>
        public SoundTypeEnum AudioSourceSoundType { get; set; }
    }
}
