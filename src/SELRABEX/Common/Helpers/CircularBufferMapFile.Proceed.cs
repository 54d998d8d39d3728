using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;

namespace SELRABEX.Common.Helpers
{
    public partial class CircularBufferMapFile
    {
        /// <summary>
        /// Handles one packet read from the map file (the single output thread of QueueToUse):
        /// SDK answers are gathered in listAnswers until the final part and then raised as one list
        /// with their collection type and request id; other entities are raised as they come.
        /// </summary>
        private QueueOperationResult EntityProceed_ToRunInSeparatedThread(byte[] packet)
        {
            var entities = new List<IADSerializable>();
            Packer.UnpackEntityList<IADSerializable>(entity =>
                {
                    entities.Add(entity);
                    return true;
                }, packet);

            var others = new List<IADSerializable>();
            foreach (var entity in entities)
            {
                var answer = entity as ClientSdkAnswerEntity;
                if (answer == null)
                {
                    others.Add(entity);
                    continue;
                }
                if (answer.Data != null)
                    listAnswers.AddRange(answer.Data);
                if (!answer.IsFinal)
                    continue;
                var list = listAnswers.ToList();
                listAnswers.Clear();
                var onDataListReceived = OnDataListReceived;
                if (onDataListReceived != null)
                    onDataListReceived(list, answer.CollectionType, answer.RequestId);
            }

            var onDataReceived = OnDataReceived;
            if (others.Count > 0 && onDataReceived != null)
                onDataReceived(others);
            return QueueOperationResult.Success;
        }
    }
}
