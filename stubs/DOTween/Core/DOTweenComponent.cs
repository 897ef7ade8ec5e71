// Replacement for DOTween (small, working): the driver; a hidden object kept across scenes whose Update steps every live tween in scaled time.
using System;
using System.Collections.Generic;
using DG.Tweening.Core.Enums;
using UnityEngine;

namespace DG.Tweening.Core
{
    public class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;

        readonly List<Tween> tweens = new List<Tween>();

        /// <summary>The live tweens; none when the driver is gone.</summary>
        internal static List<Tween> Tweens => instance ? instance.tweens : new List<Tween>();

        /// <summary>Adds a tween, first making the driver if there is none or it was destroyed (its tweens are then dropped).</summary>
        internal static void Add(Tween tween)
        {
            if (!instance)
            {
                GameObject driver = new GameObject("[DOTween]");
                DontDestroyOnLoad(driver);
                instance = driver.AddComponent<DOTweenComponent>();
            }
            instance.tweens.Add(tween);
        }

        void Update()
        {
            float deltaTime = Time.deltaTime;
            // Tweens made or killed by a callback during the loop are handled on the next frame.
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.phase == TweenPhase.Killed)
                {
                    continue;
                }
                // Safe mode: a tween whose target object was destroyed is killed without a word.
                if (tween.target is UnityEngine.Object targetObject && !targetObject)
                {
                    tween.phase = TweenPhase.Killed;
                    continue;
                }
                try
                {
                    tween.Step(deltaTime);
                }
                catch (Exception exception)
                {
                    tween.phase = TweenPhase.Killed;
                    Debug.LogException(exception);
                }
            }
            tweens.RemoveAll(tween => tween.phase == TweenPhase.Killed);
        }
    }
}
