/*
 * File picker: picks a path by filter, gives its length, shows errors.
 */
namespace LordaRex.Infrastructure
{
    public interface IOpenFileDialogHost
    {
        string GetFilePath(string filter);

        long GetFileLength(string path);

        void ShowError(string message);
    }
}
