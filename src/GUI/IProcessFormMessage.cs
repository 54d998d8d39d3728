/*
 * Lets a class handle one message type T, which must derive from FormMessageBase.
 */
namespace GUI
{
    using SELRABEX.Common.DataStructures;

    public interface IProcessFormMessage<T>
        where T : FormMessageBase
    {
        void ProcessFormMessage(T message);
    }
}
