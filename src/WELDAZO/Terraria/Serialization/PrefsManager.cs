/*
 * Holds the game's persisted settings and counters, each as a typed component stored in Unity's
 * PlayerPrefs under a fixed key. A component keeps its value boxed in a cache, and Get loads it
 * from PlayerPrefs on the first call. Set updates the cache at once, then writes, saves and raises
 * ValueChanged on the main thread. It runs directly when already on the main thread and otherwise
 * queues the work with ThreadProcessor. Bool, int and float components load during construction,
 * while the long component waits for its first Get and stores its value as two int keys.
 */
using System;
using UnityEngine;
using Utilities.ThreadPool;

namespace WELDAZO.Terraria.Serialization
{
    public class PrefsManager
    {
        public PrefsManager()
        {
            FirstTimeComponent = new BoolPrefComponent("FirstTime", true);
            MusicComponent = new FloatPrefComponent("Music", 1f);
            SoundComponent = new FloatPrefComponent("Sound", 1f);
            LanguageComponent = new IntPrefComponent("Language", -1);
            ShowFPSComponent = new BoolPrefComponent("ShowFPS", false);
            TutorialComponent = new BoolPrefComponent("Tutorial", false);
            SocialSignedComponent = new BoolPrefComponent("SocialSigned", false);
            RateUsVoted = new BoolPrefComponent("RateUsVoted", false);
            CameraSizeComponent = new FloatPrefComponent("OCS", 0f);
            LastCreatedWorldComponent = new IntPrefComponent("LastCreatedWorld", -1);
            AllWorldsCreated = new BoolPrefComponent("AllWorldsCreated", false);
            // Key text can differ from the property name, as with "OCS" or "QuestsReplaced".
            // Changing a key makes PlayerPrefs return the default instead of the stored value.
            DifficultyComponent = new IntPrefComponent("DifficultyComponent", 1);

            // Long defaults are passed as boxed ints because LongPrefComponent.Get unboxes them
            // with (int); a boxed long here would fail that cast.
            NextQuest = new LongPrefComponent("NextQuest", 0);
            LastQuestChanged = new LongPrefComponent("LastQuestChanged", 0);
            TotalQuestsReplaced = new IntPrefComponent("QuestsReplaced", 0);
            TotalQuestsRemoved = new IntPrefComponent("QuestsRemoved", 0);
            TotalQuestsCompleted = new IntPrefComponent("QuestsCompleted", 0);
        }

        public BoolPrefComponent FirstTimeComponent { get; }
        public FloatPrefComponent MusicComponent { get; }
        public FloatPrefComponent SoundComponent { get; }
        public IntPrefComponent LanguageComponent { get; }
        public BoolPrefComponent ShowFPSComponent { get; }
        public BoolPrefComponent TutorialComponent { get; }
        public BoolPrefComponent SocialSignedComponent { get; }
        public BoolPrefComponent RateUsVoted { get; }

        public FloatPrefComponent CameraSizeComponent { get; }

        public IntPrefComponent LastCreatedWorldComponent { get; }

        public BoolPrefComponent AllWorldsCreated { get; }

        public IntPrefComponent DifficultyComponent { get; }

        public LongPrefComponent NextQuest { get; }
        public LongPrefComponent LastQuestChanged { get; }
        public IntPrefComponent TotalQuestsReplaced { get; }
        public IntPrefComponent TotalQuestsRemoved { get; }
        public IntPrefComponent TotalQuestsCompleted { get; }
    }

    /// <summary>
    /// Shared state for the typed components. DefaultValue and Cache are boxed, so each subclass
    /// unboxes them as its own type. The default must therefore be boxed as exactly that type:
    /// FloatPrefComponent needs 1f, not 1.
    /// </summary>
    public class PrefComponent
    {
        protected readonly string Key;
        protected readonly object DefaultValue;
        /// <summary>
        /// Starts as the default and holds the latest Set value even before its queued write runs.
        /// </summary>
        protected object Cache;
        /// <summary>
        /// Stays false until the first Get reads PlayerPrefs; after that, Get returns Cache without
        /// touching PlayerPrefs.
        /// </summary>
        protected bool Initialized;

        public PrefComponent(string key, object defaultValue)
        {
            Key = key;
            DefaultValue = defaultValue;
            Cache = defaultValue;
            Initialized = false;
        }
    }

    public class BoolPrefComponent : PrefComponent
    {
        public event Action<bool> ValueChanged = a => { };

        public BoolPrefComponent(string key, object defaultValue) : base(key, defaultValue)
        {
            // Loading here fills Cache before any Set call or ValueChanged subscriber sees it.
            Get();
        }

        public void Set(bool enabled)
        {
            // The cache is updated on the calling thread, so Get returns the new value at once.
            // The write reads Cache only when it runs, so if two Set calls queue before the main
            // thread runs them, both persist the latest value.
            Cache = enabled;
            Action set = () =>
                {
                    PlayerPrefs.SetInt(Key, (bool) Cache ? 1 : 0);
                    PlayerPrefs.Save();
                    ValueChanged((bool) Cache);
                };

            // PlayerPrefs is used only from the main thread, so a call from another thread queues
            // the write with main-thread priority.
            if (global::Terraria.ThreadPool.ThreadProcessor.Instance.IsMainThread)
            {
                set();
                return;
            }
            global::Terraria.ThreadPool.ThreadProcessor.Instance.AddTask(() => set(), Priority.MainThread);
        }

        public bool Get()
        {
            if (!Initialized)
            {
                // Booleans are stored as int 1 or 0; any other stored int reads as false.
                Cache = PlayerPrefs.GetInt(Key, (bool) DefaultValue ? 1 : 0) == 1;
                Initialized = true;
            }

            return (bool) Cache;
        }
    }

    public class IntPrefComponent : PrefComponent
    {
        public event Action<int> ValueChanged = a => { };

        public IntPrefComponent(string key, object defaultValue) : base(key, defaultValue)
        {
            Get();
        }

        public void Set(int val)
        {
            Cache = val;
            Action set = () =>
            {
                PlayerPrefs.SetInt(Key, (int)Cache);
                PlayerPrefs.Save();
                ValueChanged((int)Cache);
            };

            if (global::Terraria.ThreadPool.ThreadProcessor.Instance.IsMainThread)
            {
                set();
                return;
            }
            global::Terraria.ThreadPool.ThreadProcessor.Instance.AddTask(() => set(), Priority.MainThread);
        }

        public int Get()
        {
            if (!Initialized)
            {
                Cache = PlayerPrefs.GetInt(Key, (int)DefaultValue);
                Initialized = true;
            }

            return (int)Cache;
        }

        public void Increment()
        {
            // Adds one to the cached value, which the constructor's Get has already loaded.
            Set(((int)Cache) + 1);
        }
    }

    public class FloatPrefComponent : PrefComponent
    {
        public event Action<float> ValueChanged = a => { };

        public FloatPrefComponent(string key, object defaultValue) : base(key, defaultValue)
        {
            Get();
        }

        public void Set(float val)
        {

            Cache = val;
            Action set = () =>
                {
                    PlayerPrefs.SetFloat(Key, (float) Cache);
                    PlayerPrefs.Save();
                    ValueChanged((float) Cache);
                };

            if (global::Terraria.ThreadPool.ThreadProcessor.Instance.IsMainThread)
            {
                set();
                return;
            }
            global::Terraria.ThreadPool.ThreadProcessor.Instance.AddTask(() => set(), Priority.MainThread);
        }

        public float Get()
        {
            if (!Initialized)
            {
                Cache = PlayerPrefs.GetFloat(Key, (float) DefaultValue);
                Initialized = true;
            }

            return (float) Cache;
        }
    }

    public class LongPrefComponent : PrefComponent
    {
        public event Action<long> ValueChanged = a => { };

        /// <summary>
        /// There is no Get call here, so the value is read from PlayerPrefs on the first Get.
        /// </summary>
        public LongPrefComponent(string key, object defaultValue) : base(key, defaultValue)
        {
        }

        public void Set(long val)
        {
            Cache = val;
            Action set = () =>
            {
                // The value is split into two int keys: Key plus "L" holds the low half and Key
                // plus "R" the high half.
                var vals = Long2doubleInt((long) Cache);
                PlayerPrefs.SetInt($"{Key}L", vals[0]);
                PlayerPrefs.SetInt($"{Key}R", vals[1]);
                PlayerPrefs.Save();
                ValueChanged((long)Cache);
            };

            if (global::Terraria.ThreadPool.ThreadProcessor.Instance.IsMainThread)
            {
                set();
                return;
            }
            global::Terraria.ThreadPool.ThreadProcessor.Instance.AddTask(() => set(), Priority.MainThread);
        }

        public long Get()
        {
            if (!Initialized)
            {
                // With the default of 0 used here, both halves read as 0 and Get returns 0.
                var vals0 = PlayerPrefs.GetInt($"{Key}L", (int)DefaultValue);
                var vals1 = PlayerPrefs.GetInt($"{Key}R", (int)DefaultValue);
                Cache = DoubleInt2long(vals0, vals1);
                Initialized = true;
            }

            return (long)Cache;
        }

        /// <summary>
        /// The low 32 bits go first and the high 32 bits second: 0x0000000500000003 gives {3, 5}.
        /// </summary>
        private int[] Long2doubleInt(long a)
        {
            int left = (int)(a & uint.MaxValue);
            int right = (int)(a >> 32);
            return new int[2] {left, right};
        }

        private long DoubleInt2long(int a1, int a2)
        {
            long a = a2;
            a <<= 32;
            // Casting to uint stops sign extension: a low half of -1 stays 0xFFFFFFFF instead of
            // filling the high half with ones. For {3, 5} the result is (5 << 32) | 3.
            a |= (uint) a1;
            return a;
        }
    }
}
