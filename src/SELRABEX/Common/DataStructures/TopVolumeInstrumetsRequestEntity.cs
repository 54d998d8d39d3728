/*
 * Pairs a request and a response for a paged list of instruments ranked by volume. The request
 * carries an id, object group, name pattern, count and offset. The response echoes RequestId and
 * returns instrument ids with a remaining count. Neither class is marked Serializable, and
 * Instruments and RemainingInstruments are public fields.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    [DataContract]
    public sealed class TopVolumeInstrumetsRequestEntity : EntityBase
    {
        [DataMember]
        public int RequestId { get; set; }

        [DataMember]
        public ObjectGroup ObjectGroup { get; set; }
        /// <summary>
        /// pattern for names search.
        /// </summary>
        [DataMember]
        public string NamePattern { get; set; }

        /// <summary>
        /// Typed as short, so at most 32767 instruments can be requested in one page.
        /// </summary>
        [DataMember]
        public short NumberOfInstruments { get; set; }

        [DataMember]
        public int Offset { get; set; }
    }

    [DataContract]
    public sealed class TopVolumeInstrumetsResponseEntity : EntityBase
    {
        [DataMember]
        public int RequestId { get; set; }
        [DataMember]
        public List<int> Instruments;
        [DataMember]
        public int RemainingInstruments;
    }
}
