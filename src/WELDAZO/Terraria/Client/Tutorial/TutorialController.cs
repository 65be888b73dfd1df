/*
 * Runs the in-game tutorial as a fixed queue of steps built in Init, starting one at a time and
 * moving on when the running step raises StepCompleted. Each step is built with a reference to
 * this controller, which exposes the shared description text and button, arrow, hand and
 * protector. Player chunk movement is watched: leaving the area around the world spawn first shows
 * a warning, going further skips the rest, and coming back resumes. Finishing and skipping both
 * clear the world's tutorial flag, notify the spawn manager, raise an event and then tear the
 * controller down through Dispose.
 */
using System;
using System.Collections.Generic;
using System.EnumExtensions;
using System.Linq;
using WELDAZO.Terraria.Client.Analytics;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.ServiceLocator;
using Terraria.Enums;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utilities;

namespace WELDAZO.Terraria.Client.Tutorial
{
    /// <summary>
    /// Expects Init to be called exactly once after Awake; nothing advances before that, and a
    /// second call would enqueue the whole sequence again and subscribe its handlers twice.
    /// </summary>
    public class TutorialController : MonoBehaviour
    {
        public IMainInstance MainInstance { get; private set; }
        public IPlayerClient Player { get; private set; }
        /// <summary>
        /// Set in Init from the x of the world spawn position; it is the origin against which
        /// OnChunkPositionChanged measures distance.
        /// </summary>
        public Vector1i StartChunkPos { get; private set; }

        public TutorialArrow Arrow { get { return _tutorialArrow; } }
        public TutorialHand Hand { get { return _tutorialHand; } }
        public MonkeyProtector Protector { get { return _monkeyProtector; } }
        public Text DescriptionText { get { return _descriptionText; } }

        [SerializeField]
        private Button _descriptionButton;
        [SerializeField]
        private Text _descriptionText;
        [SerializeField]
        private TutorialArrow _tutorialArrow;
        [SerializeField]
        private MonkeyProtector _monkeyProtector;
        [SerializeField]
        private TutorialHand _tutorialHand;

        public int CompletedSteps;
        /// <summary>
        /// Both events start with an empty handler so they can be invoked without a null check even
        /// when nobody has subscribed.
        /// </summary>
        public event Action TutorialCompleted = () => { };
        public event Action TutorialSkiped = () => { };
        /// <summary>
        /// Filled in Init from every UITutorialTarget found in the active scene, inactive ones
        /// included.
        /// </summary>
        public List<UITargetData> UITargetDatas;
        /// <summary>
        /// Radius for the leaving-area checks: beyond this offset a warning shows, beyond it plus
        /// one the tutorial is skipped, and at or below it minus one the player counts as back.
        /// </summary>
        private const int TutorialAreaInChunks = 3;

        private Queue<TutorialStepBase> _tutorialSteps = new Queue<TutorialStepBase>();
        private float _tutorialStarted;
        /// <summary>
        /// The running step, or null while the next step is held back because the player is outside
        /// the area.
        /// </summary>
        private TutorialStepBase _tutorialStep;

        #region UnityMethod

        private void Awake()
        {
            // Clicks are routed through OnDescriptionClicked to whichever step is current; Dispose
            // removes this listener.
            _descriptionButton.onClick.AddListener(OnDescriptionClicked);
        }

        #endregion

        /// <summary>
        /// Player and MainInstance are stored first because the steps built below and the later
        /// handlers read them through this controller.
        /// </summary>
        public void Init(IPlayerClient player, IMainInstance mainInstance)
        {
            Player = player;
            MainInstance = mainInstance;

            _tutorialStarted = Main.Instance.UnityEvents.Time;
            AnalyticsManager.Instance.SendTutorialStarted();
            MainInstance.PrefsManager.TutorialComponent.Set(true);

            List<UITutorialTarget> elems = FindTypeAll();
            UITargetDatas = elems.Select(o => o.UiTargetData).ToList();

            // Steps run in exactly this order; each one's id is its position here, so inserting or
            // removing a step shifts the id of every later step, and with it the ids sent to
            // analytics on completion or skip.
            AddStep(new TapOnDescriptionStep(this, TutorialUITarget.DescriptionButton, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial0)));
            AddStep(new MoveStep(this, TutorialUITarget.LeftJoystick, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial1)));
            AddStep(new JumpStep(this, TutorialUITarget.LeftJoystick, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial2)));
            // Each ComeToPositionStep takes a target Rect and the hand animation to show; the
            // first and third of these use the same rectangle with different animations.
            AddStep(new ComeToPositionStep(this, TutorialUITarget.LeftJoystick, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial36), new Rect(2134, 955, 8, 6), HandAnimationType.SwipeRight));
            AddStep(new ComeToPositionStep(this, TutorialUITarget.LeftJoystick, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial3), new Rect(2134, 951, 8, 4), HandAnimationType.SwipeBottom));
            AddStep(new ComeToPositionStep(this, TutorialUITarget.LeftJoystick, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial4), new Rect(2134, 955, 8, 6), HandAnimationType.SwipeTop));
            AddStep(new AddToBackpackStep(this, TutorialUITarget.None, "", ItemSet.GetItemClone(ItemId.CopperPickaxe)));
            AddStep(new TapOnScreenStep(this, TutorialUITarget.None, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial5)));
            AddStep(new UseActionJoystick(this, TutorialUITarget.RightJoystick, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial6)));
            AddStep(new AddToBackpackStep(this, TutorialUITarget.None, "", ItemSet.GetItemClone(ItemId.WoodenSword)));

            AddStep(new TakeInHandStep(this, TutorialUITarget.None, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial7), ItemSet.GetItem(ItemId.WoodenSword)));
            AddStep(new KillEnemyStep(this, TutorialUITarget.RightJoystick, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial8), EntityId.SlimeForest));
            AddStep(new DropStep(this, TutorialUITarget.None, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial9), ItemSet.GetItemClone(ItemId.Fat), new Vector2(2155, 974)));
            AddStep(new TakeInHandStep(this, TutorialUITarget.None, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial10), ItemSet.GetItem(ItemId.CopperPickaxe)));
            AddStep(new DigStep(this, TutorialUITarget.None, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial11), ItemSet.GetItemClone(ItemId.Wood), new Vector2(2148, 961)));
            AddStep(new DigStep(this, TutorialUITarget.None, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial12), ItemSet.GetItemClone(ItemId.Stone), new Vector2(2146, 951)));

            AddStep(new OpenWindowStep(this, TutorialUITarget.InventoryButton, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial13), typeof (BackpackWindow), true));
            AddStep(new OpenWindowStep(this, TutorialUITarget.CraftTab, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial14), typeof (CraftWindow), true));
            AddStep(new AddToBackpackStep(this, TutorialUITarget.None, "", ItemSet.GetItemClone(ItemId.Wood, 10)));
            AddStep(new CraftStep(this, TutorialUITarget.CraftButton, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial16), ItemSet.GetItemClone(ItemId.WoodenPlatform, 2)));
            AddStep(new OpenWindowStep(this, TutorialUITarget.CloseInventoryButton, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial15), typeof (BackpackWindow), false));

            AddStep(new TakeInHandStep(this, TutorialUITarget.None, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial17), ItemSet.GetItem(ItemId.WoodenPlatform)));
            // The two identical platform BuildSteps are separate queue entries, so the player
            // builds twice and each build has its own id.
            AddStep(new BuildStep(this, new Vector2i(1, 1), mainInstance, TutorialUITarget.None, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial18), new List<Item>() { ItemSet.GetItemClone(ItemId.WoodenPlatform) }));
            AddStep(new BuildStep(this, new Vector2i(1, 1), mainInstance, TutorialUITarget.None, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial18), new List<Item>() { ItemSet.GetItemClone(ItemId.WoodenPlatform) }));

            AddStep(new OpenWindowStep(this, TutorialUITarget.InventoryButton, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial13), typeof (BackpackWindow), true));
            AddStep(new OpenWindowStep(this, TutorialUITarget.CraftTab, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial14), typeof (CraftWindow), true));
            AddStep(new AddToBackpackStep(this, TutorialUITarget.None, "", ItemSet.GetItemClone(ItemId.Wood, 10)));
            AddStep(new CraftStep(this, TutorialUITarget.CraftButton, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial19), ItemSet.GetItemClone(ItemId.Workbench, 1)));
            AddStep(new OpenWindowStep(this, TutorialUITarget.CloseInventoryButton, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial15), typeof (BackpackWindow), false));

            AddStep(new TakeInHandStep(this, TutorialUITarget.None, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial20), ItemSet.GetItem(ItemId.Workbench)));
            AddStep(new BuildStep(this, new Vector2i(2, 1), mainInstance, TutorialUITarget.None, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial21), new List<Item>() { ItemSet.GetItemClone(ItemId.Workbench) }));

            AddStep(new ComeToCraftingStationStep(this, TutorialUITarget.None, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial22), CraftingStation.Workbench));
            AddStep(new OpenWindowStep(this, TutorialUITarget.InventoryButton, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial13), typeof (BackpackWindow), true));
            AddStep(new OpenWindowStep(this, TutorialUITarget.CraftTab, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial14), typeof (CraftWindow), true));

            AddStep(new AddToBackpackStep(this, TutorialUITarget.None, "", ItemSet.GetItemClone(ItemId.Wood, 10)));
            AddStep(new AddToBackpackStep(this, TutorialUITarget.None, "", ItemSet.GetItemClone(ItemId.Fat, 10)));
            AddStep(new AddToBackpackStep(this, TutorialUITarget.None, "", ItemSet.GetItemClone(ItemId.Stone, 100)));
            AddStep(new AddToBackpackStep(this, TutorialUITarget.None, "", ItemSet.GetItemClone(ItemId.Wood, 10)));
            AddStep(new CraftStep(this, TutorialUITarget.CraftButton, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial23), ItemSet.GetItemClone(ItemId.Torch, 3)));
            AddStep(new CraftStep(this, TutorialUITarget.CraftButton, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial24), ItemSet.GetItemClone(ItemId.Furnace, 1)));

            AddStep(new AddToBackpackStep(this, TutorialUITarget.None, "", ItemSet.GetItemClone(ItemId.Wood, 50)));
            AddStep(new SelectCraftTabStep(this, TutorialUITarget.EquipmentCategoryTab, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial25), ItemCategory.Equipment));
            AddStep(new CraftStep(this, TutorialUITarget.CraftButton, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial26), ItemSet.GetItemClone(ItemId.WoodenChestplate, 1)));
            AddStep(new OpenWindowStep(this, TutorialUITarget.InventoryTab, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial27), typeof (BackpackWindow), true));
            AddStep(new EquipArmorStep(this, TutorialUITarget.EquipButton, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial28), ItemSet.GetItemClone(ItemId.WoodenChestplate, 1)));
            AddStep(new OpenWindowStep(this, TutorialUITarget.EquipmentTab, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial29), typeof (EquipmentWindow), true));
            AddStep(new OpenWindowStep(this, TutorialUITarget.CloseInventoryButton, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial15), typeof (BackpackWindow), false));

            AddStep(new TakeInHandStep(this, TutorialUITarget.None, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial10), ItemSet.GetItem(ItemId.CopperPickaxe)));
            AddStep(new DigStep(this, TutorialUITarget.None, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial30), ItemSet.GetItemClone(ItemId.CopperOre), new Vector2(2182, 953)));
            AddStep(new AddToBackpackStep(this, TutorialUITarget.None, "", ItemSet.GetItemClone(ItemId.Furnace)));
            AddStep(new TakeInHandStep(this, TutorialUITarget.None, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial31), ItemSet.GetItem(ItemId.Furnace)));
            AddStep(new BuildStep(this, new Vector2i(3, 2), mainInstance, TutorialUITarget.None, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial32), new List<Item>() { ItemSet.GetItemClone(ItemId.Furnace) }));
            AddStep(new ComeToCraftingStationStep(this, TutorialUITarget.None, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial33), CraftingStation.Furnace));
            AddStep(new OpenWindowStep(this, TutorialUITarget.InventoryButton, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial13), typeof (BackpackWindow), true));
            AddStep(new OpenWindowStep(this, TutorialUITarget.CraftTab, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial14), typeof (CraftWindow), true));
            AddStep(new AddToBackpackStep(this, TutorialUITarget.None, "", ItemSet.GetItemClone(ItemId.CopperOre, 10)));
            AddStep(new CraftStep(this, TutorialUITarget.CraftButton, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial34), ItemSet.GetItemClone(ItemId.CopperBar, 2)));
            AddStep(new OpenWindowStep(this, TutorialUITarget.CloseInventoryButton, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial15), typeof (BackpackWindow), false));
            AddStep(new TapOnDescriptionStep(this, TutorialUITarget.DescriptionButton, Main.Instance.LocalizationController.GetDescription(UIText.Tutorial35)));
            // Starts the first queued step; _farAway is still false here, so it is dequeued at
            // once.
            GetNextStep();

            StartChunkPos = new Vector1i(mainInstance.World.WorldData.WorldSpawnPosition.x);
            // Both subscriptions are undone in Dispose; they are made after StartChunkPos is set,
            // so chunk tracking never measures from an unset origin.
            Player.ChunkPositionChanhged += OnChunkPositionChanged;
            GameUI.Instance.WindowOpened += OnWindowOpened;
        }

        /// <summary>
        /// Set when the player is outside the tutorial area; while set, GetNextStep does not
        /// dequeue, and a further move outward skips the tutorial.
        /// </summary>
        private bool _farAway = false;

        private void OnChunkPositionChanged(Entities.IEntity player, Vector1i oldPos, Vector1i curPos)
        {
            // Integer division of the absolute difference: for example curPos.x - StartChunkPos.x
            // = -130 gives 130 / 32 = 4, which is above 3 and so outside the area.
            var chunksOffset = Mathf.Abs(curPos.x - StartChunkPos.x) / 32;
            if (chunksOffset > TutorialAreaInChunks)
            {
                // A single crossing only warns; skipping needs a later change that finds _farAway
                // already set, even if the first crossing was already far out.
                if (!_farAway)
                {
                    _farAway = true;
                    DescriptionText.text = Main.Instance.LocalizationController.GetDescription(UIText.LeavingZone);
                }
                else if (chunksOffset > TutorialAreaInChunks + 1)
                {
                    // Reached only after the warning and with an offset of 5 or more, for example
                    // a difference of 160 gives 160 / 32 = 5.
                    AnalyticsManager.Instance.SendTutorialSkippedAutomatically();
                    Skip();
                }
            }
            else if (chunksOffset <= TutorialAreaInChunks - 1)
            {
                // Only offsets of 2 or less (a difference under 96) count as returning; an offset
                // of exactly 3 changes nothing in either direction, which keeps the state from
                // flipping at the border.
                if (_farAway)
                {
                    _farAway = false;

                    // A null step means a step finished while the player was away and its
                    // successor was held back, so it is dequeued now; otherwise the warning text
                    // is replaced by the running step's own description.
                    if (_tutorialStep == null)
                        GetNextStep();
                    else
                        DescriptionText.text =  _tutorialStep.Description;
                }
            }
        }

        /// <summary>
        /// Ends the tutorial early: the queue is cleared first so nothing further can start, then
        /// the current step is told to skip and reported with its id, and the starting tools are
        /// ensured.
        /// </summary>
        public void Skip()
        {
            MainInstance.World.WorldData.IsTutorial = false;
            _tutorialSteps.Clear();

            // _tutorialStep is null when skipping happens while a step is held back, so in that
            // case no step is skipped or reported.
            if (_tutorialStep != null)
            {
                _tutorialStep.Skip();
                AnalyticsManager.Instance.SendTutorialSkipped(_tutorialStep.Id);
            }

            CheckBackpackAfterSkip();
            MainInstance.SpawnManager.RaiseTutorialFinished();

            // Listeners run before Dispose, which destroys this game object.
            TutorialSkiped();
            Dispose();
        }

        /// <summary>
        /// Turns the raycastTarget of the button's Image on or off, so the button can be made to
        /// ignore or accept taps without hiding it.
        /// </summary>
        public void SetDecriptionButtonState(bool raycast)
        {
            _descriptionButton.GetComponent<UnityEngine.UI.Image>().raycastTarget = raycast;
        }

        private void AddStep(TutorialStepBase step)
        {
            // The id is the queue length before enqueueing, e.g. 0 for the first step and 1 for
            // the second; it matches the step's position only because every step is added before
            // the first dequeue.
            step.SetId(_tutorialSteps.Count);
            _tutorialSteps.Enqueue(step);
        }

        /// <summary>
        /// Adds each starting tool only when none is present, so a skip after it was handed out
        /// does not give a second one.
        /// </summary>
        private void CheckBackpackAfterSkip()
        {
            if (Player.Backpack.GetItemCount(ItemId.CopperPickaxe) == 0)
                Player.Backpack.AddItem(ItemSet.GetItemClone(ItemId.CopperPickaxe));
            if (Player.Backpack.GetItemCount(ItemId.WoodenSword) == 0)
                Player.Backpack.AddItem(ItemSet.GetItemClone(ItemId.WoodenSword));
        }

        private List<UITutorialTarget> FindTypeAll()
        {
            var results = new List<UITutorialTarget>();

            // GetComponentsInChildren with true includes inactive objects; only the roots of the
            // active scene are searched, so targets in other loaded scenes are not found.
            SceneManager.GetActiveScene().GetRootGameObjects().ToList().ForEach(g => { results.AddRange(g.GetComponentsInChildren<UITutorialTarget>(true)); });

            return results;
        }

        /// <summary>
        /// Called once from Init and again after every completed step.
        /// </summary>
        private void GetNextStep()
        {
            // The empty check comes before the distance check, so finishing the last step
            // completes the tutorial even while the player is outside the area.
            if (_tutorialSteps.Count == 0)
            {
                MainInstance.World.WorldData.IsTutorial = false;
                TutorialCompleted();
                MainInstance.SpawnManager.RaiseTutorialFinished();
                Dispose();
                return;
            }

            if (!_farAway)
            {
                _tutorialStep = _tutorialSteps.Dequeue();
                // Subscribing before Start means a completion raised during Start still reaches
                // OnStepCompleted.
                _tutorialStep.StepCompleted += OnStepCompleted;
                _tutorialStep.Start();
            }
            else
                _tutorialStep = null;
        }

        private void OnStepCompleted()
        {
            // Reads the id from _tutorialStep before GetNextStep replaces it, so the finished step
            // is the one reported.
            AnalyticsManager.Instance.SendTutorialStepCompleted(_tutorialStep.Id);
            // Unsubscribing keeps a finished step from advancing the queue again if it raises
            // StepCompleted once more.
            _tutorialStep.StepCompleted -= OnStepCompleted;
            GetNextStep();
        }

        private void OnDescriptionClicked()
        {
            // Null while a step is held back outside the area, so taps then do nothing.
            if (_tutorialStep != null)
                _tutorialStep.DescriptionClicked();
        }

        private void OnWindowOpened(BaseWindow window, bool opened)
        {
            // Inventory group windows leave the description button as it is; any other window
            // hides it while open and shows it again when closed.
            if (window is InventoryGroupWindow)
                return;

            _descriptionButton.gameObject.SetActive(!opened);
        }

        /// <summary>
        /// Undoes the subscriptions made in Awake and Init so GameUI and the player no longer call
        /// into this object, disposes the arrow and hand, then destroys this game object.
        /// </summary>
        private void Dispose()
        {
            GameUI.Instance.WindowOpened -= OnWindowOpened;
            Player.ChunkPositionChanhged -= OnChunkPositionChanged;
			_descriptionButton.onClick.RemoveAllListeners();
            _tutorialArrow.Dispose();
            _tutorialHand.Dispose();
            Destroy(gameObject);
        }
    }
}
