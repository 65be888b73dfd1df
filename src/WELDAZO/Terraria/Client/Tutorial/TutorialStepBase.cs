/*
 * Base for one tutorial step. Start finds the UI target for the step's TutorialUITarget, points
 * the controller's arrow at it, protects that rect and shows Description in the controller's text.
 * Subclasses override Start, SetupArrow and Skip to add their own input hooks, and they call
 * RaiseComplete when the player finishes. RaiseComplete and Skip both hide the arrow, protector
 * and hand, but only RaiseComplete fires StepCompleted.
 */
using System;
using System.Linq;
using Terraria.Enums;
using UnityEngine;

namespace WELDAZO.Terraria.Client.Tutorial
{
    public class TutorialStepBase
    {
        /// <summary>
        /// Starting with an empty handler lets StepCompleted() be invoked without a null check.
        /// </summary>
        public event Action StepCompleted = () => { }; 
        protected TutorialUITarget TutorialUiTarget;
        protected UITargetData? UITarget;
        protected TutorialController TutorialController;

        public TutorialStepBase(TutorialController tutorialController, TutorialUITarget tutorialUiTarget, string description)
        {
            TutorialController = tutorialController;
            Description = description;
            TutorialUiTarget = tutorialUiTarget;
        }
        
        public string Description { get; }
        public int Id { get; private set; }
        
        public virtual void Start()
        {
            // Must run before SetupArrow, which reads UITarget.
            GetTarget();
            SetupArrow();
            TutorialController.DescriptionText.text = Description;
        }

        public virtual void DescriptionClicked()
        {
            
        }

        public virtual void RaiseComplete()
        {
            TutorialController.Arrow.Disable();
            TutorialController.Protector.DisableProtection();
            TutorialController.Hand.Disable();
            StepCompleted();
        }
        
        public virtual void Skip()
        {
            TutorialController.Arrow.Disable();
            TutorialController.Protector.DisableProtection();
            TutorialController.Hand.Disable();
        }

        public void SetId(int id)
        {
            Id = id;
        }

        protected virtual void SetupArrow()
        {
            if (UITarget != null)
            {
                // TargetState.None means the pointer ignores the inventory-window rule but is
                // still replayed on banner changes.
                TutorialController.Arrow.SetUITarget(UITarget.Value.Rect, UITarget.Value.Pivot, TargetState.None);
                TutorialController.Arrow.Enable();
                TutorialController.Protector.Protect(UITarget.Value.Rect);
            }
        }
        
        protected void GetTarget()
        {
            if (TutorialUiTarget != TutorialUITarget.None)
            {
                // The Cast to the nullable type makes FirstOrDefault return null when no entry
                // matches, instead of a default struct that would pass SetupArrow's null check.
                UITarget = TutorialController.UITargetDatas
                    .Where(p => p.TutorialUiTarget == TutorialUiTarget).Cast<UITargetData?>().FirstOrDefault();
            }
            else
            {
                UITarget = null;
            }
        }
    }
}
