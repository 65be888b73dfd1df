/*
 * Completes once every armor slot holds an item and all of those items belong to the same armor
 * set other than None. It listens to ArmorEquiped from construction and checks every slot on each
 * event. It detaches either on success, just before raising the status change, or when SetState
 * turns it off.
 */
using Terraria.Enums;
using WELDAZO.Terraria.Entities;
using WELDAZO.Terraria.Items;

namespace WELDAZO.Terraria.Client.Social
{
    public class EquipArmorSetAchievement : Achievement
    {
        private IPlayerClient _playerClient;

        public EquipArmorSetAchievement(string consoleId, IPlayerClient playerClient)
            : base(consoleId)
        {
            _playerClient = playerClient;
            _playerClient.Armor.ArmorEquiped += OnArmorEquiped;
        }

        public override void SetState(bool active)
        {
            base.SetState(active);
            if (!active)
            {
                _playerClient.Armor.ArmorEquiped -= OnArmorEquiped;
            }
        }

        private void OnArmorEquiped(Item disarmed, Item equiped, bool arg3)
        {
            ArmorSet setId = ArmorSet.None;
            foreach (var armorItem in _playerClient.Armor.ArmorItems)
            {
                if (armorItem == null)
                {
                    return;
                }

                // If the first item's set is None, the next item's set becomes the reference
                // instead.
                if (setId == ArmorSet.None)
                {
                    setId = armorItem.Properties.Armor.ArmorSet;
                }

                if (setId != armorItem.Properties.Armor.ArmorSet)
                {
                    return;
                }
            }

            if (setId == ArmorSet.None)
            {
                return;
            }

            _playerClient.Armor.ArmorEquiped -= OnArmorEquiped;
            RaiseStatusChanged();
        }
    }
}
