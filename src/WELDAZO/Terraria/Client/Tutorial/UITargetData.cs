/*
 * Serializable entry tying a tutorial UI target to its RectTransform and a pivot.
 */
using System;
using Terraria.Enums;
using UnityEngine;

namespace WELDAZO.Terraria.Client.Tutorial
{
    [Serializable]
    public struct UITargetData
    {
        public TutorialUITarget TutorialUiTarget;
        public RectTransform Rect;
        public Pivot Pivot;
    }
}
