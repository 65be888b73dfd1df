using NUnit.Framework;
using Utilities;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.ServiceLocator;
using WELDAZO.Terraria.Tiles;

namespace Terraria.Tests
{
    public abstract class GameFixture
    {
        protected GameSession Session;

        protected IPlayerClient Player => Session.Player;

        protected static TileData Tile(Vector2i worldPos)
        {
            return Main.Instance.World.GetTileData(worldPos);
        }
    }

    // A session started at the menu for each test; each test ends without exceptions.
    public abstract class MenuFixture : GameFixture
    {
        [SetUp]
        public void StartMenu()
        {
            Session = GameSession.StartMenu();
        }

        [TearDown]
        public void Close()
        {
            // Disposing in finally frees the session even when the exception check fails.
            try
            {
                Assert.IsEmpty(Session.Exceptions);
            }
            finally
            {
                Session.Dispose();
            }
        }
    }

    // One new world entered with the start kit and shared by the fixture's tests, without spawning and without the Guide
    // unless asked for; each test ends without exceptions.
    public abstract class WorldFixture : GameFixture
    {
        private readonly bool _guide;

        protected WorldFixture(bool guide = false)
        {
            _guide = guide;
        }

        [OneTimeSetUp]
        public void EnterWorld()
        {
            // This hook runs before the session exists.
            BeforeStart();
            Session = GameSession.StartMenu();
            // This is set only after the menu starts, because Close clears Main.Instance and the
            // launch creates a new one.
            Main.Instance.GuideSpawn = _guide;
            Session.EnterNewWorld();
            // Tick spawning is turned off after entering, so tests only see the creatures they
            // spawn themselves.
            Main.Instance.SpawnManager.DisableTickSpawn = true;
            // The start kit may reach the backpack after the world is reported built.
            Session.StepUntil(() => Session.Count(ItemId.WoodenSword) == 1, "start kit in the backpack");
        }

        [TearDown]
        public void NoExceptions()
        {
            // The list is copied and cleared before asserting, so one test's exceptions don't fail
            // the tests after it.
            string[] exceptions = Session.Exceptions.ToArray();
            Session.Exceptions.Clear();
            Assert.IsEmpty(exceptions);
        }

        [OneTimeTearDown]
        public void Leave()
        {
            Session.Dispose();
        }

        protected virtual void BeforeStart()
        {
        }
    }

    // A quiet world; each test ends with only the start kit in the backpack.
    public abstract class BuildFixture : WorldFixture
    {
        [TearDown]
        public void KeepOnlyStartKit()
        {
            // Only the pickaxe and the sword stay in the backpack.
            Session.EmptyBackpack(ItemId.CopperPickaxe, ItemId.WoodenSword);
        }
    }
}
