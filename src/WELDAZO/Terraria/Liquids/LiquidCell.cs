/*
 * Represents one liquid-grid cell at a fixed position. It holds integer water and lava amounts
 * plus ground, obsidian and brick-style state, and derives emptiness and fullness from these.
 * TryUpdate copies another cell's content only when Equals finds a difference, and reports whether
 * it changed anything. Turning a cell into obsidian or ground always drops its liquid.
 */
using System;
using Terraria.Tiles;

namespace WELDAZO.Terraria.Liquids
{
    public class LiquidCell
    {
        private bool _isGround;
        private bool _isObsidian;
        public bool IsDirty;

        /// <summary>
        /// Starts as a non-ground cell with no liquid, and BrickStyle keeps its default.
        /// </summary>
        public LiquidCell(int x, int y)
        {
            X = x;
            Y = y;
            Clear();
        }

        public LiquidCell(int x, int y, int water, int lava,
            bool isGround, bool isObsidian, BrickStyle brickStyle)
        {
            X = x;
            Y = y;
            Water = water;
            Lava = lava;
            _isGround = isGround;
            _isObsidian = isObsidian;
            BrickStyle = brickStyle;
        }

        public int X { get; }
        public int Y { get; }
        public int Water { get; set; }
        public int Lava { get; set; }

        public bool IsGround
        {
            // Obsidian always counts as ground, even when the ground flag itself is false.
            get { return _isGround || _isObsidian; }
        }

        public bool IsObsidian
        {
            get { return _isObsidian; }
        }

        public BrickStyle BrickStyle { get; private set; }

        public bool IsEmptyWater
        {
            // The amounts are integers, so "below 1" means exactly 0.
            get { return Math.Abs(Water) < 1f; }
        }

        public bool IsEmptyLava
        {
            get { return Math.Abs(Lava) < 1f; }
        }

        public bool IsEmpty
        {
            get { return IsEmptyWater && IsEmptyLava; }
        }

        public bool IsFullWater
        {
            // A cell counts as full at 10000 or more.
            get { return Water >= 10000; }
        }

        public bool IsFullLava
        {
            get { return Lava >= 10000; }
        }

        public void SetObsidian()
        {
            Water = Lava = 0;
            _isGround = _isObsidian = true;
        }

        public void Clear()
        {
            Water = Lava = 0;
            _isObsidian = _isGround = false;
        }

        /// <summary>
        /// Returns false when the content matches, so callers can tell whether anything changed.
        /// When the copied state is ground, the liquid is zeroed rather than copied.
        /// </summary>
        public bool TryUpdate(LiquidCell cell)
        {
            if (Equals(cell))
                return false;

            _isGround = cell._isGround;
            _isObsidian = cell._isObsidian;
            BrickStyle = cell.BrickStyle;

            if (IsGround)
            {
                Water = 0;
                Lava = 0;
            }
            else
            {
                Water = cell.Water;
                Lava = cell.Lava;
            }

            return true;
        }

        /// <summary>
        /// X and Y are not compared, so cells at different positions with the same content count as
        /// equal.
        /// </summary>
        public bool Equals(LiquidCell other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            return Math.Abs(Water - other.Water) < 1f &&
                   Math.Abs(Lava - other.Lava) < 1f &&
                   IsGround == other.IsGround &&
                   IsObsidian == other.IsObsidian &&
                   BrickStyle == other.BrickStyle;
        }

        public override string ToString()
        {
            return $"[({X},{Y})=(W={Water},L={Lava},G={IsGround},O={IsObsidian})]";
        }
    }
}
