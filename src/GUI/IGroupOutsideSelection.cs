/*
 * Holds four group keys settable from outside; GroupNumEDocument alone is long.
 */
namespace GUI
{
    public interface IGroupOutsideSelection
    {
        int GroupInstrument { get; set; }

        int GroupObject { get; set; }

        int GroupSubAccount { get; set; }

        long GroupNumEDocument { get; set; }
    }
}
