/*
 * Drives the tutorial hand pointer's Animator: PlayAnimation turns a HandAnimationType into an
 * animator trigger one frame later, and Disable returns the hand to idle and empties its fill
 * images before the base pointer disables it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace WELDAZO.Terraria.Client.Tutorial
{
    [RequireComponent(typeof(RectTransform))]
    public class TutorialHand : TutorialPointer
    {
        [SerializeField] private Animator _animator;
        [SerializeField] private List<Image> _filledImages;

       /// <summary>
       /// Each trigger is set from a callback passed to Utils.SkipFrames with 1 rather than at
       /// once; a HandAnimationType without a case here sets no trigger.
       /// </summary>
       public void PlayAnimation(HandAnimationType handAnimation)
        {
            switch (handAnimation)
            {
                case HandAnimationType.SwipeRight:
                    Utils.SkipFrames(1, () =>
                    {
                        _animator.SetTrigger("PlayHorizontalRight");
                    });
                    break;
                case HandAnimationType.SwipeLeft:
                    Utils.SkipFrames(1, () =>
                    {
                        _animator.SetTrigger("PlayHorizontalLeft");
                    });
                    break;
                case HandAnimationType.SwipeTop:
                    Utils.SkipFrames(1, () =>
                    {
                        _animator.SetTrigger("PlayVerticalTop");
                    });
                    break;
                case HandAnimationType.SwipeBottom:
                    Utils.SkipFrames(1, () =>
                    {
                        _animator.SetTrigger("PlayVerticalBottom");
                    });
                    break;
                case HandAnimationType.Click:
                    Utils.SkipFrames(1, () =>
                    {
                        _animator.SetTrigger("PlayClick");
                    });
                    break;
            }
        }

        public override void Disable()
        {
            // The idle trigger and zeroed fills put the hand back to its starting look before the
            // base class disables it.
            _animator.SetTrigger("PlayIdle");
            ResetFilledImages();
            base.Disable();
        }

        private void ResetFilledImages()
        {
            for (var i = 0; i < _filledImages.Count; i++)
            {
                _filledImages[i].fillAmount = 0;
            }
        }
    }
}
