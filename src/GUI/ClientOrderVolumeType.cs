/*
 * Whether an order's size is given as a quantity or a volume.
 */
namespace GUI
{
    public enum ClientOrderVolumeType
    {
        Quantity,
        Volume
    }
}
