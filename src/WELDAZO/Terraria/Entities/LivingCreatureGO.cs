/*
 * Unity view component for a living creature. It drives Animator parameters for walking, climbing,
 * attack, ult and animation speeds, flips the sprite to face a direction, and shows a healthbar,
 * buff particles, a hurt sound and arm rotations. Awake collects the sprite meshes, hooks the
 * AnimationForwarder's attack events and sets up materials and sorting. Attack methods store
 * callbacks that those events invoke once and then clear. A static counter shared by all instances
 * gives each creature its own band of sorting orders. Dispose is deferred while walking so idle is
 * played first, and many empty virtual hooks are left for subclasses.
 */
using Anima2D;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WELDAZO.Terraria.Client.Particles;
using Terraria.Client.GUI;
using Terraria.Enums;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using UnityEngine;
using Utilities;
using Random = System.Random;

namespace WELDAZO.Terraria.Entities
{
    [RequireComponent(typeof(AudioSource))]
    [ExecuteInEditMode]
    public class LivingCreatureGO : EntityGO
    {
        #region variables
        [SerializeField]
        protected Animator ModelAnimator;

        [SerializeField]
        private GameObject _spriteRenderer;

        [SerializeField]
        private HealthbarViewer _healthbarViewerPrefab;

        [SerializeField]
        private Transform _healthbarViewerContainer;

        [SerializeField]
        private ArmController _rightArmController;

        [SerializeField]
        private ArmController _leftArmController;

        [SerializeField]
        private Transform _attackPoint;

        /// <summary>
        /// Source of the AttackStarted and AttackFinished animation events that fire the stored
        /// attack callbacks.
        /// </summary>
        [SerializeField]
        private AnimationForwarder _animationForwarder;

        private HealthbarViewer _healthbarViewer;
        protected AudioSource AudioSource;
        protected bool IsWalking;
        protected bool IgnoreFlipping;
        protected bool IsClimbing;
        protected bool IsVerticalClimbing;
        protected bool IsHorizontalClimbing;
        /// <summary>
        /// Filled in Awake, including inactive children. Used for materials, sorting, block light
        /// and the death explosion.
        /// </summary>
        private List<SpriteMeshInstance> _spriteMeshes = new List<SpriteMeshInstance>();
        /// <summary>
        /// At most one particle object per buff id.
        /// </summary>
        private Dictionary<BuffId, ParticlesGO> _buffs = new Dictionary<BuffId, ParticlesGO>();
        /// <summary>
        /// Last facing value; only its sign matters, and it starts at 1, facing right.
        /// </summary>
        private float _xVal = 1;
        /// <summary>
        /// Static and shared by every instance. It grows as creatures are set up in play mode and
        /// is not decreased anywhere here.
        /// </summary>
        private static int _currentOrder = 0;
        #endregion
        public LivingCreatureGO()
        {

        }

        #region Properties
        public virtual Vector3 ItemInHandPosition { get { return Vector3.zero; } }

        /// <summary>
        /// Each event holds at most one callback, because PlayAttack and PlayUltAttack assign with
        /// = instead of +=.
        /// </summary>
        public event Action AttackStartCallback;

        public event Action AttackFinishCallback;

        public Vector2 AttackPoint => _attackPoint.position;

        public bool IsFacingRight => _xVal > 0;
        #endregion

        #region Methods

        protected override void Awake()
        {
            base.Awake();

            // Guaranteed to exist by the RequireComponent attribute.
            AudioSource = GetComponent<AudioSource>();
            _spriteMeshes = GetComponentsInChildren<SpriteMeshInstance>(true).ToList();
            
            if (_animationForwarder != null)
            {
                _animationForwarder.AttackStarted += this.OnAttackStarted;
                _animationForwarder.AttackFinished += this.OnAttackFinished;
            }
            SetupMaterials();
            // ModelAnimator must be assigned, since its transform is read here unconditionally.
            ModelPosition = ModelAnimator.transform;
        }

        public override void UpdatePosition(Vector3 position, Quaternion rotation)
        {
            base.UpdatePosition(position, rotation);
            if (ModelAnimator != null)
            {
                // The model is rotated together with the entity.
                ModelAnimator.transform.rotation = rotation;
            }
        }

        /// <summary>
        /// Runs only in play mode, because ExecuteInEditMode also runs Awake in the editor.
        /// Example: the first creature with 5 meshes adds 0 to their orders, the counter becomes 5,
        /// and its healthbar canvas gets 6. The next creature's meshes are then offset by 6.
        /// </summary>
        protected virtual void SetupMaterials()
        {
            if (Application.isPlaying)
            {
                MakeMaterialsUnique();
                
                foreach (var meshInstance in _spriteMeshes)
                {
                    meshInstance.sortingOrder += _currentOrder;
                }

                _currentOrder += _spriteMeshes.Count;
                
                if (_healthbarViewerPrefab != null)
                {
                    _healthbarViewer = Instantiate(_healthbarViewerPrefab);
                }

                if (_healthbarViewer != null)
                {
                    _healthbarViewer.transform.SetParent(_healthbarViewerContainer, false);
                    _healthbarViewer.transform.localScale = Vector3.one;
                    _currentOrder++;
                    _healthbarViewerContainer.GetComponent<Canvas>().sortingOrder = _currentOrder;
                }
            }
        }

        private void OnDisable()
        {
            // Clearing the flag makes the next PlayWalk after re-enabling set the IsWalking
            // parameter again instead of assuming it is still set.
            IsWalking = false;
        }

        public void UpdateHealth(float current, float max)
        {
            if (_healthbarViewer != null)
            {
                _healthbarViewer.UpdateHealth(current, max);
            }
        }

        public virtual void PlayIdle()
        {
            // The Animator is only touched on a change of state, not every frame.
            if (IsWalking)
            {
                IsWalking = false;
                if (ModelAnimator != null)
                {
                    ModelAnimator.SetBool("IsWalking", false);
                }
            }
        }

        public virtual void PlayWalk(float direction)
        {
            if (!IsWalking)
            {
                IsWalking = true;
                if (ModelAnimator != null)
                {
                    ModelAnimator.SetBool("IsWalking", true);
                }
            }

            if (!IgnoreFlipping)
            {
                SetFaceDirection(direction);
            }
        }

        public void SetFaceDirection(float xValue = 0)
        {
            // Mathf.Sign returns 1 for zero. So 0 returns here when facing right, and when facing
            // left it falls through, keeps the current value and only makes sure the sprite is
            // mirrored to match.
            if (Mathf.Sign(xValue) == Mathf.Sign(_xVal))
            {
                return;
            }

            if(xValue == 0)
            {
                xValue = _xVal;
            }

            if (xValue > 0)
            {
                _xVal = xValue;
                if (_spriteRenderer.transform.localScale.x < 0)
                {
                    // Facing is shown by negating the sprite's x scale; the z scale is set to 1.
                    _spriteRenderer.transform.localScale = new Vector3(_spriteRenderer.transform.localScale.x * -1,
                        _spriteRenderer.transform.localScale.y,
                        1);
                }
                
            }
            else if (xValue < 0)
            {
                _xVal = xValue;

                if (_spriteRenderer.transform.localScale.x > 0)
                {
                    _spriteRenderer.transform.localScale = new Vector3(_spriteRenderer.transform.localScale.x * -1,
                        _spriteRenderer.transform.localScale.y,
                        1);
                }
            }
            
        }

        public virtual void PlayDeath(Vector2 hitDirection)
        {
            // The creature's sprite meshes are handed to a pooled exploding-corpse effect.
            ServiceLocator.Main.Instance.PoolManager.GetExplodingCorpseController()
                .StartExploding(hitDirection, _spriteMeshes);
        }

        public virtual void PlayAttack(Action startAttackCallback = null, Action finishAttackCallback = null)
        {
            if (ModelAnimator != null)
            {
                ModelAnimator.SetTrigger("Attack");
                ModelAnimator.SetBool("IsWalking", false);
                // Any earlier callbacks are replaced, and callbacks are stored only when there is
                // an Animator to raise the events.
                AttackStartCallback = startAttackCallback;
                AttackFinishCallback = finishAttackCallback;
            }
        }

        public void PlayUltAttack(Action callback = null)
        {
            if(ModelAnimator != null)
            {
                ModelAnimator.SetBool("UltAttack", true);
                AttackStartCallback = callback;
                // With a right angle of 0, SetArmsRotations also resets the left arm.
                SetArmsRotations(0, 0);
            }
        }

        public void StopUltAttack()
        {
            if(ModelAnimator != null)
            {
                ModelAnimator.SetBool("UltAttack", false);
            }
        }

        /// <summary>
        /// Horizontal and vertical climbing are exclusive and horizontal input wins. Leaving the
        /// rope clears both, and each Animator bool is set only when it changes.
        /// </summary>
        public virtual void PlayClimb(float directionX, float directionY, bool isClimbing)
        {
            if (IsClimbing != isClimbing)
            {
                IsClimbing = isClimbing;
                if (ModelAnimator != null)
                {
                    ModelAnimator.SetBool("IsClimbing", IsClimbing);
                }
            }

            bool isXDirectionUsed = directionX != 0;
            if (isClimbing)
            {
                if (IsHorizontalClimbing != isXDirectionUsed)
                {
                    IsHorizontalClimbing = isXDirectionUsed;
                    if (ModelAnimator != null)
                    {
                        ModelAnimator.SetBool("IsHorizontalClimbing", IsHorizontalClimbing);
                    }
                    // When horizontal climbing starts or stops, any vertical climbing is cleared
                    // first; the check below may set it again.
                    if (IsVerticalClimbing)
                    {
                        IsVerticalClimbing = false;
                        if (ModelAnimator != null)
                        {
                            ModelAnimator.SetBool("IsVerticalClimbing", IsVerticalClimbing);
                        }
                    }
                }

                if (!IsHorizontalClimbing)
                {
                    var isYDirectionUsed = directionY != 0;
                    if (IsVerticalClimbing != isYDirectionUsed)
                    {
                        IsVerticalClimbing = isYDirectionUsed;
                        if (ModelAnimator != null)
                        {
                            ModelAnimator.SetBool("IsVerticalClimbing", IsVerticalClimbing);
                        }
                    }
                }
            }
            else
            {
                if (IsHorizontalClimbing)
                {
                    IsHorizontalClimbing = false;
                    if (ModelAnimator != null)
                    {
                        ModelAnimator.SetBool("IsHorizontalClimbing", IsHorizontalClimbing);
                    }
                }

                if (IsVerticalClimbing)
                {
                    IsVerticalClimbing = false;
                    if (ModelAnimator != null)
                    {
                        ModelAnimator.SetBool("IsVerticalClimbing", IsVerticalClimbing);
                    }
                }
            }

            // Only horizontal input turns the creature.
            if (!IgnoreFlipping && isXDirectionUsed)
            {
                SetFaceDirection(directionX);
            }
        }

        /// <summary>
        /// For each clip named "attack" in any letter case, the speed is clip length divided by
        /// cooldown, but never below 1. A 1 s clip with a 0.5 s cooldown plays at 2, while a 2 s
        /// cooldown still plays at 1. If several clips match, the last one wins.
        /// </summary>
        public void AdjustAttackSpeed(float cooldown)
        {
            for (int i = 0; i < ModelAnimator.runtimeAnimatorController.animationClips.Length; i++)
            {
                if (ModelAnimator.runtimeAnimatorController.animationClips[i].name.Equals("attack", StringComparison.OrdinalIgnoreCase))
                {
                    var newAnimationSpeed = Mathf.Max(1, ModelAnimator.runtimeAnimatorController.animationClips[i].length /  cooldown);
                    ModelAnimator.SetFloat("AttackSpeed", newAnimationSpeed);
                }
            }
        }
        
        public void ChangeAttackSpeed(float factor)
        {
            // Unlike AdjustAttackSpeed, the factor is applied with no lower bound.
            ModelAnimator.SetFloat("AttackSpeed", factor);
        }

        private void OnAttackStarted()
        {
            AttackStartCallback?.Invoke();
            // Cleared after invoking, so a later animation event without a new PlayAttack does
            // nothing.
            AttackStartCallback = null;
        }

        private void OnAttackFinished()
        {
            AttackFinishCallback?.Invoke();
            AttackFinishCallback = null;
        }

        public void AddBuff(BuffId buffId)
        {
            ParticlesGO particle = null;

            // Only OnFire has a particle effect; any other buff id returns below without being
            // recorded.
            switch (buffId)
            {
                case BuffId.OnFire:
                    {
                        particle = ServiceLocator.Main.Instance.PoolManager.GetParticles(ParticleType.OnFire);
                        break;
                    }
            }

            if (particle == null)
            {
                return;
            }

            // A buff must be removed before it is added again, because Dictionary.Add throws on a
            // duplicate key.
            _buffs.Add(buffId, particle);
            particle.transform.SetParent(transform, false);
            particle.transform.position = ModelAnimator.transform.position;
            particle.SetActive(true);
        }

        public void RemoveBuff(BuffId id)
        {
            ParticlesGO particle = null;
            // Removing an id that has no particle does nothing.
            if (_buffs.TryGetValue(id, out particle))
            {
                particle.Dispose();
                _buffs.Remove(id);
            }
        }

        public virtual void SetArmsRotations(float angleRight, float angleLeft = 0)
        {
            _rightArmController.SetAngle(angleRight);
            // The left arm is set only on a reset (right angle 0) or when a nonzero left angle is
            // given, so SetArmsRotations(30) leaves the left arm where it is.
            if (angleRight == 0 || angleLeft != 0)
            {
                _leftArmController.SetAngle(angleLeft);
            }
        }

        public void VisualizeHit(float soundVal)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            PlayHurtSound(soundVal);
            // The base HitCor only waits 0.5 s; subclasses can override it.
            new Task(HitCor, true);
        }

        protected virtual void PlayHurtSound(float soundVal)
        {
            // Plays only when there is a clip, it is not already playing, and the volume is
            // positive, so hits never overlap the hurt sound.
            if (AudioSource.clip != null && !AudioSource.isPlaying && soundVal > 0)
            {
                AudioSource.volume = soundVal;
                AudioSource.Play();
            }
        }

        protected virtual IEnumerator HitCor()
        {
            yield return new WaitForSeconds(0.5f);
        }

        /// <summary>
        /// Makes one clone of the first mesh's material and gives it to every mesh that has a
        /// material. The creature's meshes then share one material that is separate from other
        /// creatures, even meshes that had a different material before.
        /// </summary>
        private void MakeMaterialsUnique()
        {
            Material materialClone = null;

            if (_spriteMeshes.Count > 0)
            {
                materialClone = new Material(_spriteMeshes[0].sharedMaterial);
            }

            foreach (var meshInstance in _spriteMeshes)
            {
                if (meshInstance != null)
                {
                    var material = meshInstance.sharedMaterial;
                    if (material != null)
                    {
                        meshInstance.sharedMaterial = materialClone;
                    }
                }
            }
        }

        public override void SetBlockLight(Vector4 blockLight)
        {
            foreach (var meshInstance in _spriteMeshes)
            {
                if (meshInstance != null)
                {
                    // After MakeMaterialsUnique this sharedMaterial is the creature's own clone,
                    // so the light value does not reach other creatures.
                    meshInstance.sharedMaterial.SetVector("_BlockLight", blockLight);
                }
            }
        }

        public void UpdateModelSize(Vector2 size)
        {
            // The current facing sign is kept while the new size is applied.
            float localScaleX = Mathf.Sign(_spriteRenderer.transform.localScale.x);
            _spriteRenderer.transform.localScale = new Vector3(size.x * localScaleX, size.y);
        }

        public virtual void SetWalkAnimationSpeed(float speed)
        {
            ModelAnimator.SetFloat("WalkSpeed", speed);
        }

        /// <summary>
        /// This and the following virtual methods do nothing here; subclasses override the ones
        /// they need.
        /// </summary>
        public virtual void PlayFall(bool isFalling)
        {
        }

        public virtual void PlayAttackAnimation(Item item, bool activate)
        {
        }

        public virtual void Resurect()
        {

        }

        public virtual void SetItem(Item itemInHand)
        {
        }

        public virtual void UpdateArmor(Item disarmed, Item equiped)
        {
        }

        public virtual void UpdateVisibility(float intensity)
        {
        }

        public virtual void Shoot(Item weapon, float angle)
        {
        }

        public virtual void RotateArms(float angle)
        {
        }

        public virtual void UpdateItemState(bool showParticles)
        {
        }

        public override void Dispose()
        {
            // While walking, disposal is queued on the main thread and returns at once.
            // DelayedDispose then plays idle, clearing the IsWalking parameter, and waits one
            // frame before the base disposal runs.
            if (IsWalking)
            {
                global::Terraria.ThreadPool.ThreadProcessor.Instance.AddTask(DelayedDispose, global::Utilities.ThreadPool.Priority.MainThread, null);
                return;
            }

            base.Dispose();
        }
        
        private void DelayedDispose()
        {
            PlayIdle();
            Utils.SkipFrames(1, base.Dispose);
        }

        #endregion
    }
}
