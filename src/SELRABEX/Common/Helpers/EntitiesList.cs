/*
 * Holds a list of IADSerializable items tagged with one EntityType, and can describe itself as a
 * one-line summary of that type and the item count.
 */
using System;

namespace SELRABEX.Common.Helpers
{
    [Serializable]
    public class EntitiesList : EntityBase
    {
        #region Variables

        #endregion

        #region Properties

        public LinkedListSafe<IADSerializable> ListEntities { get; set; }
        public EntityType EntityType { get; set; }

        #endregion

        #region Constructors

        public EntitiesList()
        {
            // An empty list is created here so ToString can read Count on a new instance.
            ListEntities = new LinkedListSafe<IADSerializable>();

        }

        #endregion

        #region Overrides

        protected void Serialize_(BinaryWriterNullable writer, EntityType typeId)
        {
        }

        protected void Deserialize_(BinaryReaderNullable reader, EntityType typeId)
        {
        }

        public override string ToString()
        {
            var b = new System.Text.StringBuilder(4096);

            // For an EntityType X and three items this yields "Type X (3 records):" and a line
            // break; the items themselves are not printed.
            b.AppendLine(string.Format("Type {0} ({1} records):", EntityType, ListEntities.Count));
            
            return b.ToString();
        }

        #endregion
    }
}
