/*
 * Turns the animation's attack start and finish callbacks into C# events; each event starts with
 * an empty handler, so raising it needs no null check.
 */
using System;
using UnityEngine;

namespace WELDAZO.Terraria.Entities
{
    public class AnimationForwarder : MonoBehaviour
    {
        public event Action AttackStarted = () => { };
        public event Action AttackFinished = () => { };

        public void OnAttackStarted()
        {
            AttackStarted();
        }

        public void OnAttackFinished()
        {
            AttackFinished();
        }
    }
}
