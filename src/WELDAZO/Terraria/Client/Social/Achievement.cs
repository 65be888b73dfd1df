/*
 * Base type for platform achievements: it holds the achievement's id, progress and goal, writes
 * and reads its id as a length-prefixed record, and raises StatusChanged only while the
 * achievement is active.
 */
using System;

namespace WELDAZO.Terraria.Client.Social
{ 
    [Serializable]
    public class Achievement
    {
        public string Id { get; }
        public int Progress { get; protected set; }
        public int SerializationSize { get; protected set; }

        /// <summary>
        /// Starts with an empty handler, so Invoke never runs on a null delegate.
        /// </summary>
        public event Action<Achievement> StatusChanged = a => { };
        protected bool Active;

        public int Goal { get; protected set; }

        public Achievement(string consoleId)
        {
            Id = consoleId;
        }

        public virtual void SetState(bool active)
        {
            Active = active;
        }

        public virtual bool Serialize(ref byte[] buffer, ref int offset)
        {
            // Only types that set a positive SerializationSize take part in saving. The record is
            // a 4-byte id length followed by the id bytes; the id is copied first because its byte
            // count is known only after the copy.
            if (SerializationSize > 0)
            {
                var idSize = Utilities.ByteConverter.CopyToByteArray(Id, buffer, offset + 4);
                offset += Utilities.ByteConverter.CopyToByteArray(idSize, buffer, offset);
                offset += idSize;
                return true;
            }

            return false;
        }

        public virtual bool Deserialize(byte[] buffer, ref int offset)
        {
            var sizeOfId = 0;
            Utilities.ByteConverter.ByteArrayToInt(buffer, offset, ref sizeOfId);
            var id = string.Empty;
            Utilities.ByteConverter.ByteArrayToString(buffer, offset + 4, sizeOfId, ref id);
            // On a mismatch the offset is left unchanged, so the caller can try another
            // achievement at the same position.
            if (id.Equals(Id))
            {
                offset += sizeOfId + 4;
            }

            return id.Equals(Id);
        }

        protected void RaiseStatusChanged()
        {
            if (Active)
            {
                StatusChanged.Invoke(this);
            }
        }
    }
}
