/*
 * Declares the one method through which a config section reports its configuration name.
 */
namespace Core
{
    public interface ITorlafenConfigSection
    {
        string GetConfigName();
    }
}
