/*
 * Drives the game object of a Drop. Once the object is loaded, it sets the item sprite and any
 * projectile particle. Fly launches the item on a ballistic arc in a random open direction.
 * Position updates stop the flight when it collides or enters lava that the item does not ignore.
 * MovementFinished then reports the end of the flight, with true when the item is in lava; Drop
 * uses this to decide whether to fall or finish. IsFlying stays true while a flight task is held.
 */
using System;
using System.Collections.Generic;
using WELDAZO.Terraria.Helpers;
using Terraria.Enums;
using WELDAZO.Terraria.Tiles;
using Utilities;
using Random = Utilities.RandomManager;
using UnityEngine;

namespace WELDAZO.Terraria.Entities.Controllers
{
    public class ItemController : EntityController<ItemGO>
    {
        private Task _flyTask;

        public event Action<bool> MovementFinished = delegate { }; 

        public ItemController(IEntity entity, ServiceLocator.IMainInstance mainInstance) : base(entity, mainInstance)
        {
        }

        public bool IsFlying => _flyTask != null;

        protected override void OnGOLoaded()
        {
            base.OnGOLoaded();
            Drop itemEntity = Entity as Drop;
            
            // A drop disposed before its object finished loading disposes the controller instead
            // of setting it up.
            if (Entity.Disposed)
            {
                Dispose();
                return;
            }
            
            if (EntityGO != null)
            {
                EntityGO.Init(itemEntity.Item.ItemId);
                
                if (itemEntity.Item.Properties.Projectile.ProjectileType != ProjectileType.None)
                {
                    EntityGO.AttachParticle(itemEntity.Item.Properties.Projectile.ParticleType);
                }
            }
        }

        public void Fly()
        {
            // Collects the offsets of the eight neighbouring tiles whose main-layer tile is not a
            // collider.
            List<Vector2i> arr = new List<Vector2i>();
            for (int x = -1; x <= 1; x++)
            {
                for (int y = -1; y <= 1; y++)
                {
                    if (x == 0 && y == 0)
                    {
                        continue;
                    }
                    
                    if (!MainInstance.World.GetTileData(new Vector2i(Entity.CurrentPosWorld.x + x, Entity.CurrentPosWorld.y + y)).TileSettings(global::Terraria.Enums.ChunkletLayer.Main).IsCollider)
                    {
                        arr.Add(new Vector2i(x, y));
                    }
                }
            }

            // A diagonal is kept only when both adjoining straight neighbours are open too, so the
            // item cannot pass through a corner; for example, (1,1) needs (1,0) and (0,1).
            // Iterating backwards keeps removals from shifting entries not yet visited.
            for (int i = arr.Count - 1; i >= 0; i--)
            {
                int x = arr[i].x;
                int y = arr[i].y;
                if (x == 0 || y == 0)
                {
                    continue;
                }

                if (!(arr.Contains(new Vector2i(x, 0)) && arr.Contains(new Vector2i(0, y))))
                {
                    arr.Remove(arr[i]);
                }
            }
            
            // With no open neighbour, no flight task is started and MovementFinished is not
            // raised.
            if (arr.Count > 0)
            {
                // Straight directions map to fixed angles in degrees, counter-clockwise from
                // right. A diagonal picks a random angle inside its quadrant; for example, (-1,1)
                // gets an angle between 90 and 180.
                int angle = 90;
                int idx = Random.Next(arr.Count);
                Vector2i direction = arr[idx];
               
                if (direction == Vector2i.Right)
                {
                    angle = 0;
                }
                else if (direction == Vector2i.Up)
                {
                    angle = 90;
                }
                else if (direction == Vector2i.Left)
                {
                    angle = 180;
                }
                else if (direction == Vector2i.Down)
                {
                    angle = 270;
                }
                else if (direction == new Vector2i(1, 1))
                {
                    angle = Random.Next(0, 90);
                }
                else if (direction == new Vector2i(-1, 1))
                {
                    angle = Random.Next(90, 180);
                }
                else if (direction == new Vector2i(-1, -1))
                {
                    angle = Random.Next(180, 270);
                }
                else if (direction == new Vector2i(1, -1))
                {
                    angle = Random.Next(270, 360);
                }
               
                _flyTask = new Task(FlyCor(angle), true);
            }
        }

        private System.Collections.IEnumerator FlyCor(int angle)
        {
            float t = 0;
            // Gravity is three times the standard 9.81.
            float g = 9.81f * 3;
            Vector2 start = Entity.TrPosition;
            // Launches within 45 degrees of straight up get speed 8 and the rest get 3. For
            // example, angle 100 gives |10| < 45, so 8; angle 0 gives |−90|, so 3.
            int speed = Math.Abs(angle - 90) < 45 ? 8 : 3;

            // Runs until the item's y reaches 0 or the task is stopped, as StopFlying does when a
            // collision or lava is reported.
            while (Entity.TrPosition.y > 0)
            {
                while (ServiceLocator.Main.Instance.UnityEvents.Paused)
                {
                    yield return null;
                }
                    
                yield return null;
                    
                t += Time.deltaTime;
                    
                // The position is computed from the elapsed time t as projectile motion relative
                // to the start point: x = v·cos·t and y = v·sin·t − g·t²/2.
                float dx = speed * Mathf.Cos(angle * Mathf.Deg2Rad) * t;
                float dy = speed * Mathf.Sin(angle * Mathf.Deg2Rad) * t - g * Mathf.Pow(t, 2) / 2f;
 
                Vector2 dv = new Vector2(dx, dy);
                Vector2 delta = (start + dv) - Entity.TrPosition;
                // Move takes a velocity, so the gap between the wanted and the current position is
                // divided by the frame time. Jump is set only while the arc is rising.
                MovementController.Move(Entity.TrPosition, delta / Time.deltaTime, true, collide:false, jump:(delta.y > 0));
            }
        }

        public void StopFlying()
        {
            if (_flyTask != null)
            {
                _flyTask.Stop();
                _flyTask = null;
            }
        }
        
        protected override void OnPositionChanged(Vector2 position, bool collided, Vector2i collissionPos)
        {
            base.OnPositionChanged(position, collided, collissionPos);
            // The flight ends on a collision, or in lava unless the item's tile settings ignore
            // lava. Listeners are told whether lava was the cause.
            if (collided || (SurroundingController.IsInLava && !TileSettingsSet.GetTileSettings(((Drop) Entity).Item.ItemId).IsIgnoreLava))
            {
                StopFlying();
                MovementFinished(SurroundingController.IsInLava);
            }
        }
    }
}
