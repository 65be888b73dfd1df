/*
 * Saves the list of quests to one binary file and rebuilds quest objects from it. Serialize first
 * adds up each quest's size through GetQuestSize to size a pooled buffer. It then writes a version
 * byte, the quest count and, for each quest, its id, type byte, rewards and a type-specific tail,
 * and passes the bytes to Utils.DoubleBufferSerialization. Deserialize reads the same layout in
 * the same order and picks the quest class from the type byte. Because of this, the writer, the
 * reader and GetQuestSize must change together.
 */
using System.Collections.Generic;
using System.IO;
using WELDAZO.Terraria.Items;
using WELDAZO.Terraria.Quests;
using WELDAZO.Utilities;
using WELDAZO.Utilities.Buffers;
using UnityEngine;
using Utilities;

namespace WELDAZO.Terraria.Serialization
{
    public class QuestSerializer
    {
        public static void Serialize(IReadOnlyList<IQuest> quests)
        {
            // 4 bytes for the int quest count and 1 for the version byte.
            int bufferSize = 4 + 1;
            foreach (IQuest quest in quests)
            {
                bufferSize += GetQuestSize(quest);
            }

            byte[] array = BufferPool.GetByteBuffer(bufferSize);
            int index = 0;
            array[index] = (byte) 6;
            ++index;

            index += ByteConverter.CopyToByteArray(quests.Count, array, index);
            foreach (IQuest quest in quests)
            {
                index += ByteConverter.CopyToByteArray(quest.Id, array, index);
                array[index] = (byte) quest.QuestType;
                ++index;
                index += ByteConverter.CopyToByteArray(quest.Reward.Count, array, index);
                for (int i = 0; i < quest.Reward.Count; i++)
                {
                    ItemSerializer.Serialize(quest.Reward[i], ref array, ref index);
                }
                // Only Kill and Collect quests add a tail; other types end after their rewards.
                switch (quest.QuestType)
                {
                    case QuestType.Kill:
                        KillQuest killQuest = (KillQuest) quest;
                        // The needed pair comes first, then the killed pair, each as a short
                        // entity id and an int count.
                        index += ByteConverter.CopyToByteArray((short) killQuest.NecessaryEntity.Key, array, index);
                        index += ByteConverter.CopyToByteArray(killQuest.NecessaryEntity.Value, array, index);
                        index += ByteConverter.CopyToByteArray((short) killQuest.KilledEntity.Key, array, index);
                        index += ByteConverter.CopyToByteArray(killQuest.KilledEntity.Value, array, index);
                        break;
                    case QuestType.Collect:
                        CollectQuest collectQuest = (CollectQuest) quest;
                        // A Collect quest stores an int item count followed by the items.
                        index += ByteConverter.CopyToByteArray(collectQuest.NecessaryItems.Count, array, index);
                        foreach (Item item in collectQuest.NecessaryItems)
                        {
                            ItemSerializer.Serialize(item, ref array, ref index);
                        }
                        break;
                }
            }

            var path = $"{PathHelper.QuestsSavePath()}/questsData";
            Utils.DoubleBufferSerialization(path, array, index);
        }

        public static List<IQuest> Deserialize()
        {
            List<IQuest> quests = new List<IQuest>();
            var path = $"{PathHelper.QuestsSavePath()}/questsData";
            // A missing file gives an empty list, not an error.
            if (!File.Exists(path))
            {
                return quests;
            }
            byte[] bytes = Utils.DoubleBufferDeserialization(path);


            int index = 0;

            // The version is read only to step past it; no field depends on it here.
            byte version = bytes[index];
            index += sizeof(byte);
            int length = 0;
            index += ByteConverter.ByteArrayToInt(bytes, index, ref length);
            for (int i = 0; i < length; i++)
            {
                int id = 0;
                index += ByteConverter.ByteArrayToInt(bytes, index, ref id);
                QuestType type = (QuestType) bytes[index];
                ++index;
                int rewardCount = 0;
                index += ByteConverter.ByteArrayToInt(bytes, index, ref rewardCount);
                List<Item> rewards = new List<Item>();
                for (int j = 0; j < rewardCount; j++)
                {
                    Item item = ItemSerializer.Deserialize(bytes, ref index);
                    rewards.Add(item);
                   
                }
                // Types not matched below add no quest. Since Serialize wrote no tail for them,
                // the next record still lines up.
                switch (type)
                {
                    case QuestType.Kill:
                        short entityId = 0;
                        int count = 0;
                        KeyValuePair<global::Terraria.Enums.EntityId, int> necessary;
                        index += ByteConverter.ByteArrayToShort(bytes, index, ref entityId);
                        index += ByteConverter.ByteArrayToInt(bytes, index, ref count);
                        necessary = new KeyValuePair<global::Terraria.Enums.EntityId, int>((global::Terraria.Enums.EntityId)entityId, count);

                        entityId = 0;
                        count = 0;
                        KeyValuePair<global::Terraria.Enums.EntityId, int> killed;
                        index += ByteConverter.ByteArrayToShort(bytes, index, ref entityId);
                        index += ByteConverter.ByteArrayToInt(bytes, index, ref count);
                        killed = new KeyValuePair<global::Terraria.Enums.EntityId, int>((global::Terraria.Enums.EntityId)entityId, count);
                        // The type byte is passed to the constructor along with both pairs and the
                        // rewards.
                        quests.Add(new KillQuest(id, type,necessary,killed, rewards));
                        break;
                    case QuestType.Collect:
                        int necessaryCount = 0;
                        index += ByteConverter.ByteArrayToInt(bytes, index, ref necessaryCount);
                        List<Item> necessaryItems = new List<Item>();
                        for (int j = 0; j < necessaryCount; j++)
                        {
                            necessaryItems.Add(ItemSerializer.Deserialize(bytes, ref index));
                        }
                        quests.Add(new CollectQuest(id, type, necessaryItems, rewards));
                        break;
                    case QuestType.None:
                        // None quests have no tail and are rebuilt as a plain Quest with only
                        // their rewards.
                        quests.Add(new Quest(id, type, rewards));
                        break;
                }
            }
            return quests;
        }

        private static int GetQuestSize(IQuest quest)
        {
            // 9 bytes cover the int id, the type byte and the int reward count.
            int questSize = 9 + ItemSerializer.Size*quest.Reward.Count;
            switch (quest.QuestType)
            {
                case QuestType.Kill:
                    // Two entity and count pairs of a short plus an int: 2 * (2 + 4) = 12.
                    questSize +=12;                  
                    break;
                case QuestType.Collect:
                    // 4 bytes for the item count plus the items. A Collect quest with 2 rewards
                    // and 3 needed items takes 9 + 4 + 5 * ItemSerializer.Size.
                    questSize += 4 + ItemSerializer.Size * ((CollectQuest) quest).NecessaryItems.Count;
                    break;
            }
            return questSize;
        }
    }
}
