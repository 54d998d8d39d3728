/*
 * Declares a callback signature that receives one Index value per invocation.
 */
namespace Core
{
    public delegate void OnIndexHandler(Index index);
}
